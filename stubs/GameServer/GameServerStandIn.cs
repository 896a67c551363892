// Stand-in for the game's server: an HTTP server on 127.0.0.1 (a free port chosen at Start) that keeps
// users, teams, members, scores, matches, chat messages, remote config, ad configs and push
// subscriptions in memory and answers the addresses the game's services post to (/user/*, /team/*,
// /chat/*, /config/getAll, the ad-config /getTeam, push /subscribe) from what was posted to them, and
// the geolocation lookup /geo with the territory of this machine's locale. It
// also serves the profile pictures of its users' Facebook ids (GET /picture/{fbId}) for the Facebook
// stand-in. Errors are answered with status 400 and {"error": CODE}.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class GameServerStandIn
    {
        public const int MaxMembers = 30;
        public const int MaxStars = 3;
        /// <summary>League ids count down: new teams start in the lowest league and 1 is the top.</summary>
        public const int LowestLeague = 10;

        class ServerError : Exception
        {
            public ServerError(string code) : base(code) { }
        }

        class UserRec
        {
            public long Id, TeamId, TotalScore;
            public string Token, Name, FacebookId, Platform, Device;
            public int HighScore, LastStage, Accuracy, PerfectRatio;
            public DateTime LastLoginAt;
            public List<string> Purchases = new List<string>();
        }

        class MemberRec
        {
            public long UserId;
            public string Role;
            public int Score;
            public DateTime UpdateTime;
        }

        class TeamRec
        {
            public long Id, AdminId, CurrentMatchId = -1, LastMatchId = -1;
            public string Name, Country;
            public bool IsPrivate;
            public int LeagueId = LowestLeague, Stars, Won, Lost, WinningStrike;
            public List<MemberRec> Members = new List<MemberRec>();
        }

        class MatchRec
        {
            public long Id;
            public long[] TeamIds;
            public string[] TeamNames;
            public int[] Scores;
            public DateTime End;
            public JObject Archive;
            public List<long> Players = new List<long>();
        }

        class MessageRec
        {
            public long ChannelId, UserId;
            public string Body, UserName, Type;
            public DateTime SentAt;
        }

        static readonly byte[] Picture = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg==");

        readonly object _sync = new object();
        readonly Dictionary<long, UserRec> _users = new Dictionary<long, UserRec>();
        readonly Dictionary<long, TeamRec> _teams = new Dictionary<long, TeamRec>();
        readonly Dictionary<long, MatchRec> _matches = new Dictionary<long, MatchRec>();
        readonly List<MessageRec> _messages = new List<MessageRec>();
        readonly Dictionary<string, bool> _config = new Dictionary<string, bool>();
        readonly Dictionary<string, JObject> _adConfigs = new Dictionary<string, JObject>();
        readonly List<JToken> _subscriptions = new List<JToken>();
        readonly Dictionary<string, Func<JObject, JToken>> _routes;
        long _nextUser, _nextTeam, _nextMatch;
        HttpListener _listener;

        /// <summary>The last server started and not stopped (the Facebook stand-in's default).</summary>
        public static GameServerStandIn Current { get; private set; }

        /// <summary>"http://127.0.0.1:PORT" while running; the game's addresses are this plus the path.</summary>
        public string BaseAddress { get; private set; }

        /// <summary>The country the geolocation lookup ("/geo") answers: the territory of this machine's
        /// locale (LANG), "US" when the locale names none.</summary>
        public string GeoCountry { get; set; } = TerritoryOfThisMachine();

        /// <summary>How long a match between two teams lasts.</summary>
        public TimeSpan MatchDuration { get; set; } = TimeSpan.FromHours(1);

        static string TerritoryOfThisMachine()
        {
            var culture = CultureInfo.CurrentCulture;
            return culture.IsNeutralCulture || string.IsNullOrEmpty(culture.Name) ? "US" : new RegionInfo(culture.Name).TwoLetterISORegionName;
        }

        public GameServerStandIn()
        {
            // The /geo route answers only geoplugin_countryCode, taken from this machine's locale.
            // The public geoPlugin service answers many more fields, such as region and currency,
            // found from the caller's IP address.
            _routes = new Dictionary<string, Func<JObject, JToken>>
            {
                { "/user/logIn", LogIn }, { "/user/setUsername", SetUsername }, { "/user/setFacebookId", SetFacebookId },
                { "/user/setKickStats", SetKickStats }, { "/user/setLastStage", SetLastStage },
                { "/user/logInappPurchase", LogInappPurchase }, { "/user/getFacebookFriends", GetFacebookFriends },
                { "/user/getUserStats", GetUserStats },
                { "/team", CreateTeam }, { "/team/getTeam", GetTeam }, { "/team/getTeamsById", GetTeamsById },
                { "/team/getTeamProposals", GetTeamProposals }, { "/team/getTeamRanking", GetTeamRanking },
                { "/team/join", JoinTeam }, { "/team/leave", LeaveTeam }, { "/team/kick", Kick },
                { "/team/addScore", AddScore }, { "/team/getArchivedMatch", GetArchivedMatch },
                { "/team/getUserMatches", GetUserMatches }, { "/team/getMatchResults", GetMatchResults },
                { "/team/setIsPrivate", SetIsPrivate }, { "/team/promoteUser", PromoteUser },
                { "/team/demoteUser", DemoteUser }, { "/team/findTeams", FindTeams },
                { "/chat/getMessagesByDays", GetMessagesByDays }, { "/chat/getMessagesByCount", GetMessagesByCount },
                { "/chat/sendMessage", SendMessage },
                { "/config/getAll", b => new JArray(_config.Select(c => new JObject { { "Key", c.Key }, { "Value", c.Value } })) },
                { "/getTeam", GetAdConfig }, { "/subscribe", Subscribe }, { "/ad-config", GetAdConfig },
                { "/geo", b => new JObject { { "geoplugin_countryCode", GeoCountry } } },
            };
        }

        #region Start, stop and the test's calls

        public void Start()
        {
            for (int attempt = 0; _listener == null; attempt++)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                var listener = new HttpListener();
                listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                try
                {
                    listener.Start();
                    _listener = listener;
                    BaseAddress = "http://127.0.0.1:" + port;
                }
                catch (HttpListenerException)
                {
                    if (attempt > 10) throw;
                }
            }
            Current = this;
            var running = _listener;
            Task.Run(() => Listen(running));
        }

        public void Stop()
        {
            if (_listener == null) return;
            _listener.Close();
            _listener = null;
            if (Current == this) Current = null;
        }

        public void SetConfig(string key, bool value) { lock (_sync) _config[key] = value; }

        /// <summary>The ad config answered for a country code (any JSON object).</summary>
        public void SetAdConfig(string countryCode, string json) { lock (_sync) _adConfigs[countryCode ?? ""] = JObject.Parse(json); }

        /// <summary>Ends every running match now, as if its time were up.</summary>
        public void EndMatches()
        {
            lock (_sync)
            {
                foreach (var m in _matches.Values.Where(m => m.Archive == null)) m.End = DateTime.UtcNow;
                Tick();
            }
        }

        /// <summary>Everything the server holds, as JSON: users, teams, matches, messages, subscriptions.</summary>
        public JObject Snapshot()
        {
            lock (_sync)
            {
                Tick();
                return new JObject
                {
                    { "users", new JArray(_users.Values.Select(u => { var j = UserJson(u); j["Token"] = u.Token; j["Accuracy"] = u.Accuracy;
                        j["PerfectRatio"] = u.PerfectRatio; j["TotalScore"] = u.TotalScore; j["Purchases"] = new JArray(u.Purchases); return j; })) },
                    { "teams", new JArray(_teams.Values.Select(TeamJson)) },
                    { "matches", new JArray(_matches.Values.Select(m => m.Archive ?? MatchResultJson(m))) },
                    { "messages", new JArray(_messages.Select(MessageJson)) },
                    { "subscriptions", new JArray(_subscriptions) },
                };
            }
        }

        /// <summary>(Facebook id, name) of every user linked to Facebook.</summary>
        public List<KeyValuePair<string, string>> FacebookUsers()
        {
            lock (_sync)
                return _users.Values.Where(u => !string.IsNullOrEmpty(u.FacebookId))
                    .Select(u => new KeyValuePair<string, string>(u.FacebookId, u.Name ?? "Player " + u.Id)).ToList();
        }

        #endregion

        #region HTTP

        async Task Listen(HttpListener listener)
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                int frame = UnityEngine.Time.frameCount;
                _ = Task.Run(() =>
                {
                    try { Handle(context, frame); }
                    catch (Exception) { }
                });
            }
        }

        void Handle(HttpListenerContext context, int frame)
        {
            // As over a network, an answer is not back before the frame after the one it was asked in
            // (a second at most, when no frame is played meanwhile).
            for (var until = DateTime.Now.AddSeconds(1); UnityEngine.Time.frameCount == frame && DateTime.Now < until;)
                System.Threading.Thread.Sleep(1);
            string path = context.Request.Url.AbsolutePath.TrimEnd('/');
            int status = 200;
            byte[] answer;
            string type = "application/json";
            if (path.StartsWith("/picture/"))
            {
                bool known;
                lock (_sync) known = _users.Values.Any(u => u.FacebookId == path.Substring(9));
                status = known ? 200 : 404;
                answer = known ? Picture : new byte[0];
                type = "image/png";
            }
            else
            {
                string text;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) text = reader.ReadToEnd();
                answer = Encoding.UTF8.GetBytes(Call(path, text, out status));
            }
            context.Response.StatusCode = status;
            context.Response.ContentType = type;
            context.Response.ContentLength64 = answer.Length;
            context.Response.OutputStream.Write(answer, 0, answer.Length);
            context.Response.Close();
        }

        /// <summary>Answers one posted request: the JSON answer, status 200, or {"error": CODE} with 400/404.</summary>
        public string Call(string path, string body, out int status)
        {
            Func<JObject, JToken> route;
            if (!_routes.TryGetValue(path.TrimEnd('/'), out route))
            {
                status = 404;
                return new JObject { { "error", "NOT_FOUND" } }.ToString(Formatting.None);
            }
            try
            {
                JObject posted = null;
                try { posted = string.IsNullOrWhiteSpace(body) ? null : JToken.Parse(body) as JObject; }
                catch (JsonReaderException) { throw new ServerError("WRONG_PARAMETERS"); }
                lock (_sync)
                {
                    Tick();
                    status = 200;
                    return route(posted ?? new JObject()).ToString(Formatting.None);
                }
            }
            catch (ServerError e)
            {
                status = 400;
                return new JObject { { "error", e.Message } }.ToString(Formatting.None);
            }
            catch (Exception)
            {
                status = 500;
                return new JObject { { "error", "SERVER_ERROR" } }.ToString(Formatting.None);
            }
        }

        static string Str(JObject b, string name) { var t = b[name]; return t == null || t.Type == JTokenType.Null ? null : t.ToString(); }

        static long Long(JObject b, string name, long missing = -1)
        {
            long value;
            return long.TryParse(Str(b, name), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : missing;
        }

        static bool Bool(JObject b, string name) { var t = b[name]; return t != null && t.Type == JTokenType.Boolean && (bool)t; }

        static string Iso(DateTime time) { return time.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss.fffZ", CultureInfo.InvariantCulture); }

        #endregion

        #region Lookups and answers

        UserRec Auth(JObject b)
        {
            var token = Str(b, "token");
            var user = string.IsNullOrEmpty(token) ? null : _users.Values.FirstOrDefault(u => u.Token == token);
            if (user == null) throw new ServerError("INVALID_TOKEN");
            return user;
        }

        UserRec UserById(long id)
        {
            UserRec user;
            if (!_users.TryGetValue(id, out user)) throw new ServerError("ENTITY_NOT_EXISTS");
            return user;
        }

        TeamRec TeamById(long id)
        {
            TeamRec team;
            if (!_teams.TryGetValue(id, out team)) throw new ServerError("ENTITY_NOT_EXISTS");
            return team;
        }

        TeamRec TeamOf(UserRec user)
        {
            TeamRec team;
            return _teams.TryGetValue(user.TeamId, out team) ? team : null;
        }

        static MemberRec Member(TeamRec team, long userId) { return team.Members.FirstOrDefault(m => m.UserId == userId); }

        List<TeamRec> Ranking()
        {
            return _teams.Values.OrderBy(t => t.LeagueId).ThenByDescending(t => t.Stars).ThenByDescending(t => t.Won).ThenBy(t => t.Id).ToList();
        }

        JObject UserJson(UserRec u)
        {
            var team = TeamOf(u);
            return new JObject
            {
                { "UserId", u.Id }, { "Name", u.Name }, { "FacebookId", u.FacebookId }, { "TeamId", team != null ? team.Id : 0 },
                { "TeamName", team != null ? team.Name : null }, { "HighScore", u.HighScore }, { "LastStage", u.LastStage },
                { "LastLoginAt", Iso(u.LastLoginAt) },
            };
        }

        JObject TeamJson(TeamRec t)
        {
            return new JObject
            {
                { "TeamId", t.Id }, { "Name", t.Name }, { "Country", t.Country }, { "IsPrivate", t.IsPrivate },
                { "MemCount", t.Members.Count }, { "MaxMemCount", MaxMembers }, { "LeagueId", t.LeagueId },
                { "LeagueName", "League " + t.LeagueId }, { "Position", Ranking().IndexOf(t) + 1 }, { "Stars", t.Stars },
                { "MaxStars", MaxStars }, { "Won", t.Won }, { "Lost", t.Lost }, { "CurrentMatchId", t.CurrentMatchId },
                { "LastMatchId", t.LastMatchId }, { "Admin", t.AdminId },
                { "Scores", new JArray(t.Members.Select(m => new JObject
                    {
                        { "UserId", m.UserId }, { "UserName", _users[m.UserId].Name }, { "Score", m.Score }, { "Place", 0 },
                        { "Role", m.Role }, { "UpdateTime", Iso(m.UpdateTime) },
                    })) },
                { "Message", null },
            };
        }

        JObject MatchResultJson(MatchRec m)
        {
            var results = new JArray();
            if (m != null)
                for (int i = 0; i < 2; i++)
                {
                    TeamRec team;
                    _teams.TryGetValue(m.TeamIds[i], out team);
                    results.Add(new JObject
                    {
                        { "TeamId", m.TeamIds[i] }, { "TeamName", m.TeamNames[i] }, { "Score", m.Scores[i] },
                        { "Stars", team != null ? team.Stars : 0 }, { "MaxStars", MaxStars }, { "LeagueId", team != null ? team.LeagueId : 0 },
                    });
                }
            return new JObject
            {
                { "MatchId", m != null ? m.Id : -1 }, { "Results", results }, { "ServerTime", Iso(DateTime.UtcNow) },
                { "MatchEndTime", m != null ? Iso(m.End) : null }, { "Message", null },
            };
        }

        static JObject MessageJson(MessageRec m)
        {
            return new JObject
            {
                { "ChannelId", m.ChannelId }, { "Body", m.Body }, { "UserName", m.UserName }, { "SentAt", Iso(m.SentAt) },
                { "UserId", m.UserId }, { "Type", m.Type },
            };
        }

        #endregion

        #region Matches

        /// <summary>Archives the matches whose time is up and pairs the teams without a match (same league first).</summary>
        void Tick()
        {
            var now = DateTime.UtcNow;
            foreach (var m in _matches.Values.Where(m => m.Archive == null && m.End <= now).ToList()) Archive(m);
            var free = _teams.Values.Where(t => t.CurrentMatchId < 0 && t.Members.Count > 0)
                .OrderBy(t => t.LeagueId).ThenBy(t => t.Id).ToList();
            for (int i = 0; i + 1 < free.Count; i += 2)
            {
                var m = new MatchRec
                {
                    Id = ++_nextMatch, TeamIds = new[] { free[i].Id, free[i + 1].Id },
                    TeamNames = new[] { free[i].Name, free[i + 1].Name }, Scores = new int[2], End = now + MatchDuration,
                };
                _matches[m.Id] = m;
                foreach (var team in new[] { free[i], free[i + 1] })
                {
                    team.CurrentMatchId = m.Id;
                    foreach (var member in team.Members) member.Score = 0;
                }
            }
        }

        /// <summary>A win gives a star (two from the third win in a row on), a loss takes one; a full
        /// row of stars goes up a league, losing below none goes down one. A draw changes nothing.</summary>
        void Archive(MatchRec m)
        {
            int winner = m.Scores[0] == m.Scores[1] ? -1 : m.Scores[0] > m.Scores[1] ? 0 : 1;
            var records = new JArray();
            for (int i = 0; i < 2; i++)
            {
                TeamRec team;
                _teams.TryGetValue(m.TeamIds[i], out team);
                var record = new JObject { { "TeamId", m.TeamIds[i] }, { "TeamName", m.TeamNames[i] }, { "Score", m.Scores[i] } };
                if (team != null)
                {
                    record["OldRank"] = team.LeagueId;
                    record["OldStars"] = team.Stars;
                    record["OldMaxStars"] = MaxStars;
                    if (winner == i)
                    {
                        team.Won++;
                        team.WinningStrike++;
                        team.Stars += team.WinningStrike >= 3 ? 2 : 1;
                        if (team.Stars >= MaxStars && team.LeagueId > 1) { team.LeagueId--; team.Stars = 0; }
                        team.Stars = Math.Min(team.Stars, MaxStars);
                    }
                    else if (winner >= 0)
                    {
                        team.Lost++;
                        team.WinningStrike = 0;
                        if (--team.Stars < 0)
                        {
                            if (team.LeagueId < LowestLeague) { team.LeagueId++; team.Stars = MaxStars - 1; }
                            else team.Stars = 0;
                        }
                    }
                    record["NewRank"] = team.LeagueId;
                    record["NewStars"] = team.Stars;
                    record["NewMaxStars"] = MaxStars;
                    record["WinningStrike"] = team.WinningStrike;
                    team.CurrentMatchId = -1;
                    team.LastMatchId = m.Id;
                    m.Players.AddRange(team.Members.Select(x => x.UserId));
                    bool won = winner == i || winner < 0 && m.Scores[i] != 0;
                    _messages.Add(new MessageRec
                    {
                        ChannelId = team.Id, Body = won ? "Match_MatchWon" : "Match_MatchLost", Type = "SystemMessage", SentAt = DateTime.UtcNow,
                    });
                }
                records.Add(record);
            }
            m.Archive = new JObject
            {
                { "MatchId", m.Id }, { "WinnerName", winner < 0 ? "" : m.TeamNames[winner] }, { "Teams", records }, { "Message", null },
            };
        }

        #endregion

        #region /user

        JToken LogIn(JObject b)
        {
            var token = Str(b, "token");
            if (string.IsNullOrEmpty(token)) throw new ServerError("WRONG_PARAMETERS");
            var user = _users.Values.FirstOrDefault(u => u.Token == token);
            if (user == null)
            {
                user = new UserRec { Id = ++_nextUser, Token = token };
                _users[user.Id] = user;
            }
            user.Platform = Str(b, "platform");
            user.Device = Str(b, "device");
            user.LastLoginAt = DateTime.UtcNow;
            return UserJson(user);
        }

        JToken SetUsername(JObject b)
        {
            var user = Auth(b);
            var name = (Str(b, "username") ?? "").Trim();
            if (name.Length == 0) throw new ServerError("USERNAME_EMPTY");
            if (_users.Values.Any(u => u != user && string.Equals(u.Name, name, StringComparison.OrdinalIgnoreCase)))
                throw new ServerError("USERNAME_TAKEN");
            user.Name = name;
            return UserJson(user);
        }

        /// <summary>Links the Facebook id to this user; another user holding it loses it.</summary>
        JToken SetFacebookId(JObject b)
        {
            var user = Auth(b);
            var fbId = Str(b, "fbId");
            if (string.IsNullOrEmpty(fbId)) throw new ServerError("WRONG_PARAMETERS");
            foreach (var other in _users.Values.Where(u => u.FacebookId == fbId)) other.FacebookId = null;
            user.FacebookId = fbId;
            return UserJson(user);
        }

        JToken SetKickStats(JObject b)
        {
            var user = Auth(b);
            user.Accuracy = (int)Long(b, "accuracy", user.Accuracy);
            user.PerfectRatio = (int)Long(b, "perfectRatio", user.PerfectRatio);
            return UserJson(user);
        }

        JToken SetLastStage(JObject b)
        {
            var user = Auth(b);
            user.LastStage = (int)Long(b, "stage", user.LastStage);
            return UserJson(user);
        }

        JToken LogInappPurchase(JObject b)
        {
            var user = Auth(b);
            user.Purchases.Add(Str(b, "inappType"));
            return UserJson(user);
        }

        JToken GetFacebookFriends(JObject b)
        {
            var ids = (b["fbIds"] as JArray ?? new JArray()).Select(t => t.ToString()).ToList();
            return new JArray(_users.Values.Where(u => u.FacebookId != null && ids.Contains(u.FacebookId)).Select(u =>
            {
                var j = UserJson(u);
                var team = TeamOf(u);
                j["LeagueName"] = team != null ? "League " + team.LeagueId : "";
                j["Team"] = team != null ? TeamJson(team) : null;
                return j;
            }));
        }

        JToken GetUserStats(JObject b)
        {
            var user = UserById(Long(b, "userId"));
            var team = TeamOf(user);
            var member = team != null ? Member(team, user.Id) : null;
            return new JObject
            {
                { "Name", user.Name }, { "UserId", user.Id }, { "TotalScore", user.TotalScore }, { "TeamScore", member != null ? member.Score : 0 },
                { "HighScore", user.HighScore }, { "LastStage", user.LastStage }, { "Accuracy", user.Accuracy },
                { "PerfectRatio", user.PerfectRatio }, { "LastLoginAt", Iso(user.LastLoginAt) },
            };
        }

        #endregion

        #region /team

        JToken GetTeam(JObject b) { return TeamJson(TeamById(Long(b, "teamId"))); }

        JToken GetTeamsById(JObject b)
        {
            var ids = (b["teamIds"] as JArray ?? new JArray()).Select(t => (long)t);
            return new JArray(ids.Where(_teams.ContainsKey).Select(id => TeamJson(_teams[id])));
        }

        JToken GetTeamProposals(JObject b)
        {
            return new JArray(_teams.Values.Where(t => !t.IsPrivate && t.Members.Count < MaxMembers)
                .OrderByDescending(t => t.Members.Count).ThenBy(t => t.Id).Take((int)Long(b, "count", 10)).Select(TeamJson));
        }

        /// <summary>The top teams, plus the asked team when it is not among them.</summary>
        JToken GetTeamRanking(JObject b)
        {
            var ranking = Ranking();
            var top = ranking.Take((int)Long(b, "topCount", 10)).ToList();
            TeamRec own;
            if (_teams.TryGetValue(Long(b, "teamId"), out own) && !top.Contains(own)) top.Add(own);
            return new JObject { { "TopTeams", new JArray(top.Select(TeamJson)) }, { "Message", null } };
        }

        JToken CreateTeam(JObject b)
        {
            var user = Auth(b);
            if (TeamOf(user) != null) throw new ServerError("ALREADY_IN_TEAM");
            var name = (Str(b, "teamName") ?? "").Trim();
            if (name.Length == 0) throw new ServerError("TEAM_NAME_EMPTY");
            if (_teams.Values.Any(t => string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase))) throw new ServerError("TEAM_NAME_TAKEN");
            var team = new TeamRec { Id = ++_nextTeam, Name = name, Country = Str(b, "country"), IsPrivate = Bool(b, "isPrivate"), AdminId = user.Id };
            team.Members.Add(new MemberRec { UserId = user.Id, Role = "Leader", UpdateTime = DateTime.UtcNow });
            _teams[team.Id] = team;
            user.TeamId = team.Id;
            Tick();
            return TeamJson(team);
        }

        JToken JoinTeam(JObject b)
        {
            var user = Auth(b);
            var team = TeamById(Long(b, "teamId"));
            if (TeamOf(user) == team) return UserJson(user);
            if (TeamOf(user) != null) throw new ServerError("ALREADY_IN_TEAM");
            if (team.IsPrivate) throw new ServerError("TEAM_IS_PRIVATE");
            if (team.Members.Count >= MaxMembers) throw new ServerError("TEAM_IS_FULL");
            team.Members.Add(new MemberRec { UserId = user.Id, Role = "Member", UpdateTime = DateTime.UtcNow });
            user.TeamId = team.Id;
            return UserJson(user);
        }

        /// <summary>A leaving leader hands over to an elder (else the best scorer); an empty team is removed.</summary>
        void RemoveMember(TeamRec team, UserRec user)
        {
            var member = Member(team, user.Id);
            team.Members.Remove(member);
            user.TeamId = 0;
            if (team.Members.Count == 0)
            {
                _teams.Remove(team.Id);
                return;
            }
            if (member.Role == "Leader")
            {
                var next = team.Members.OrderByDescending(m => m.Role == "Elder").ThenByDescending(m => m.Score).First();
                next.Role = "Leader";
                team.AdminId = next.UserId;
            }
        }

        JToken LeaveTeam(JObject b)
        {
            var user = Auth(b);
            var team = TeamOf(user);
            if (team == null || team.Id != Long(b, "teamId")) throw new ServerError("NOT_IN_TEAM");
            RemoveMember(team, user);
            return UserJson(user);
        }

        /// <summary>The leader may remove anyone else, an elder only members.</summary>
        JToken Kick(JObject b)
        {
            var user = Auth(b);
            var team = TeamById(Long(b, "teamId"));
            var actor = Member(team, user.Id);
            var target = Member(team, Long(b, "userId"));
            if (target == null) throw new ServerError("ENTITY_NOT_EXISTS");
            if (actor == null || actor == target || !(actor.Role == "Leader" || actor.Role == "Elder" && target.Role == "Member"))
                throw new ServerError("NOT_ALLOWED");
            RemoveMember(team, _users[target.UserId]);
            return TeamJson(team);
        }

        /// <summary>Adds to the user's totals and high score, to the member's score and to the team's
        /// running match; answers the team's current match.</summary>
        JToken AddScore(JObject b)
        {
            var user = Auth(b);
            int score = Math.Max(0, (int)Long(b, "score", 0));
            user.TotalScore += score;
            user.HighScore = Math.Max(user.HighScore, (int)Long(b, "highscore", 0));
            var team = TeamOf(user);
            MatchRec match = null;
            if (team != null)
            {
                var member = Member(team, user.Id);
                member.Score += score;
                member.UpdateTime = DateTime.UtcNow;
                if (_matches.TryGetValue(team.CurrentMatchId, out match))
                {
                    match.Scores[Array.IndexOf(match.TeamIds, team.Id)] += score;
                    if (!match.Players.Contains(user.Id)) match.Players.Add(user.Id);
                }
            }
            return MatchResultJson(match);
        }

        JToken GetArchivedMatch(JObject b)
        {
            MatchRec match;
            if (!_matches.TryGetValue(Long(b, "matchId"), out match) || match.Archive == null) throw new ServerError("ENTITY_NOT_EXISTS");
            return match.Archive;
        }

        JToken GetUserMatches(JObject b)
        {
            var user = UserById(Long(b, "userId"));
            return new JArray(_matches.Values.Where(m => m.Archive != null && m.Players.Contains(user.Id))
                .OrderByDescending(m => m.Id).Take((int)Long(b, "count", 1)).Select(m => m.Archive));
        }

        JToken GetMatchResults(JObject b)
        {
            MatchRec match;
            _matches.TryGetValue(Long(b, "matchId"), out match);
            return MatchResultJson(match);
        }

        JToken SetIsPrivate(JObject b)
        {
            var user = Auth(b);
            var team = TeamById(Long(b, "teamId"));
            var actor = Member(team, user.Id);
            if (actor == null || actor.Role != "Leader") throw new ServerError("NOT_ALLOWED");
            team.IsPrivate = Bool(b, "isPrivate");
            return TeamJson(team);
        }

        /// <summary>The leader makes a member an elder, or an elder the leader (stepping down to elder).</summary>
        JToken PromoteUser(JObject b)
        {
            var user = Auth(b);
            var team = TeamOf(user);
            var actor = team != null ? Member(team, user.Id) : null;
            var target = team != null ? Member(team, Long(b, "userId")) : null;
            if (target == null) throw new ServerError("ENTITY_NOT_EXISTS");
            if (actor.Role != "Leader" || target == actor) throw new ServerError("NOT_ALLOWED");
            if (target.Role == "Elder")
            {
                target.Role = "Leader";
                actor.Role = "Elder";
                team.AdminId = target.UserId;
            }
            else target.Role = "Elder";
            return TeamJson(team);
        }

        JToken DemoteUser(JObject b)
        {
            var user = Auth(b);
            var team = TeamOf(user);
            var actor = team != null ? Member(team, user.Id) : null;
            var target = team != null ? Member(team, Long(b, "userId")) : null;
            if (target == null) throw new ServerError("ENTITY_NOT_EXISTS");
            if (actor.Role != "Leader" || target.Role != "Elder") throw new ServerError("NOT_ALLOWED");
            target.Role = "Member";
            return TeamJson(team);
        }

        /// <summary>Public teams whose name holds the text, in name order.</summary>
        JToken FindTeams(JObject b)
        {
            var text = Str(b, "teamName") ?? "";
            var found = _teams.Values.Where(t => !t.IsPrivate && t.Name.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0)
                .OrderBy(t => t.Name).Take((int)Long(b, "count", 10));
            return new JObject { { "Teams", new JArray(found.Select(TeamJson)) }, { "Message", null } };
        }

        #endregion

        #region /chat, config, ads, push

        /// <summary>The channel is a team id. Messages are answered oldest first.</summary>
        JToken GetMessagesByDays(JObject b)
        {
            long channel = Long(b, "channelId");
            var since = DateTime.UtcNow.AddDays(-Long(b, "days", 1));
            return new JArray(_messages.Where(m => m.ChannelId == channel && m.SentAt >= since).Select(MessageJson));
        }

        JToken GetMessagesByCount(JObject b)
        {
            long channel = Long(b, "channelId");
            var newerThan = DateTime.MinValue;
            var text = Str(b, "newerThan");
            if (text != null && !DateTime.TryParse(text, CultureInfo.InvariantCulture,
                    DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out newerThan))
                throw new ServerError("WRONG_PARAMETERS");
            var found = _messages.Where(m => m.ChannelId == channel && m.SentAt > newerThan).ToList();
            return new JArray(found.Skip(Math.Max(0, found.Count - (int)Long(b, "count", 20))).Select(MessageJson));
        }

        JToken SendMessage(JObject b)
        {
            var team = TeamById(Long(b, "channelId"));
            var member = Member(team, Long(b, "userId"));
            if (member == null) throw new ServerError("NOT_ALLOWED");
            var text = Str(b, "message");
            if (string.IsNullOrEmpty(text)) throw new ServerError("WRONG_PARAMETERS");
            _messages.Add(new MessageRec
            {
                ChannelId = team.Id, UserId = member.UserId, Body = text, Type = "UserMessage", SentAt = DateTime.UtcNow,
                UserName = Str(b, "author") ?? _users[member.UserId].Name,
            });
            return new JObject { { "result", true } };
        }

        JToken GetAdConfig(JObject b)
        {
            JObject config;
            return _adConfigs.TryGetValue(Str(b, "countryCode") ?? "", out config) || _adConfigs.TryGetValue("", out config)
                ? config : new JObject();
        }

        JToken Subscribe(JObject b)
        {
            _subscriptions.Add(b);
            return "OK";
        }

        #endregion
    }
}
