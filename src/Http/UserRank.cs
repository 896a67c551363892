namespace Zalvevex.Http
{
    /// <summary>
    /// A member's title in a team.
    /// </summary>
    public enum UserRank
    {
        None,
        Member,
        Elder,
        Leader
    }
}
