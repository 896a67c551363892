using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Host
{
    /// <summary>
    /// The start: builds the boot scene on a data folder (--data DIR), then plays frames and reads
    /// input lines: frames N, show PATH, click PATH (NAME#N: the N-th of that name), drag PATH dx dy, type PATH TEXT, key escape, console COMMAND, network off|on, quit.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            int dataArg = Array.IndexOf(args, "--data");
            string dataPath = dataArg >= 0 && dataArg + 1 < args.Length
                ? Path.GetFullPath(args[dataArg + 1])
                : Path.Combine(Path.GetTempPath(), "zalvevex-host");
            Debug.Output = Console.Out;
            // The game's project settings; the bundle identifier is the prefix of its in-app product ids.
            Application.identifier = "com.zalvevexinteractive.kickerinhoworld";
            Application.companyName = "Zalvevex";
            BootScene.Build(dataPath);
            EngineLoop.Step();

            string line;
            while (!Application.hasQuit && (line = Console.ReadLine()) != null)
            {
                // As the engine does, an exception of the game's code is logged and the run goes on.
                try { Console.Out.Write(Run(line.TrimStart().TrimEnd('\r'))); }
                catch (Exception e) { Debug.LogException(e); }
            }
            EngineLoop.Quit();
            BootScene.StopServer();
        }

        /// <summary>Plays frames, letting a moment of real time pass in each for the server's answers.</summary>
        public static void Frames(int frames)
        {
            for (int i = 0; i < frames && !Application.hasQuit; i++)
            {
                EngineLoop.Step();
                System.Threading.Thread.Sleep(1);
            }
        }

        public static string Run(string line)
        {
            var parts = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return string.Empty;
            // A click keeps a trailing space: some buttons are named after labels that end in one.
            string arg = parts.Length < 2 ? string.Empty : parts[0] == "click" ? parts[1].TrimStart() : parts[1].Trim();
            switch (parts[0])
            {
                case "frames":
                    int frames;
                    if (!int.TryParse(arg, out frames)) return "usage: frames N\n";
                    Frames(frames);
                    return string.Empty;
                case "show":
                    return Show(arg);
                case "click":
                    return Click(arg);
                case "drag":
                    return Drag(arg);
                case "type":
                    return Type(arg);
                case "key":
                    if (arg != "escape") return "usage: key escape\n";
                    Input.SetKey(KeyCode.Escape, true);
                    Input.SetKey(KeyCode.Escape, false);
                    return string.Empty;
                case "console":
                    return Opencoding.CommandHandlerSystem.CommandHandlers.Run(arg) + "\n";
                case "network":
                    if (arg != "off" && arg != "on") return "usage: network off|on\n";
                    Application.internetReachability = arg == "on" ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
                    return string.Empty;
                case "tap":
                case "hold":
                case "release":
                    return Kick(parts[0], arg);
                case "quit":
                    EngineLoop.Quit();
                    return string.Empty;
                default:
                    return "unknown input: " + line + " (frames N, show PATH, click PATH, drag PATH dx dy, type PATH TEXT, key escape, console COMMAND, network off|on, tap|hold|release left|right, quit)\n";
            }
        }

        /// <summary>A tap on the object at the path: pointer down, up and click, as the event system sends them.</summary>
        static string Click(string path)
        {
            var target = Find(path);
            if (target == null) return "nothing active at " + path + "\n";
            if (Covered(target)) return "a tap does not reach " + path + "\n";
            var handler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(target)
                ?? ExecuteEvents.GetEventHandler<IPointerDownHandler>(target);
            if (handler == null) return "nothing to click at " + path + "\n";
            var pointer = new PointerEventData(EventSystem.current) { pointerPress = handler };
            ExecuteEvents.Execute(handler, pointer, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.Execute(handler, pointer, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.Execute(handler, pointer, ExecuteEvents.pointerClickHandler);
            return string.Empty;
        }

        /// <summary>A CanvasGroup over the object that blocks no raycasts: a tap does not reach it.</summary>
        static bool Covered(GameObject target)
        {
            for (var t = target.transform; t != null; t = t.parent)
                foreach (var group in t.GetComponents<CanvasGroup>())
                    if (group.enabled && !group.blocksRaycasts) return true;
            return false;
        }

        /// <summary>GameObject.Find, where NAME#N is the N-th child named NAME (the copies of a list's element).</summary>
        static GameObject Find(string path)
        {
            var m = System.Text.RegularExpressions.Regex.Match(path, @"^(.*)/([^/]+)#(\d+)(/.*)?$");
            if (!m.Success) return GameObject.Find(path);
            var t = GameObject.Find(m.Groups[1].Value)?.transform.Cast<Transform>().Where(c => c.name == m.Groups[2].Value).ElementAtOrDefault(int.Parse(m.Groups[3].Value) - 1);
            if (t != null && m.Groups[4].Success) t = t.Find(m.Groups[4].Value.Substring(1));
            return t != null && t.gameObject.activeInHierarchy ? t.gameObject : null;
        }

        /// <summary>Presses the pointer on the object at the path, moves it by dx, dy pixels over one frame, and lifts it.</summary>
        static string Drag(string arg)
        {
            var parts = arg.Split(' ');
            float dx = 0f, dy = 0f;
            if (parts.Length < 3 || !float.TryParse(parts[parts.Length - 2], out dx) || !float.TryParse(parts[parts.Length - 1], out dy))
                return "usage: drag PATH dx dy\n";
            string path = string.Join(" ", parts, 0, parts.Length - 2);
            var target = Find(path);
            var handler = target == null ? null : ExecuteEvents.GetEventHandler<IPointerDownHandler>(target);
            if (handler == null) return "nothing to drag at " + path + "\n";
            var pointer = new PointerEventData(EventSystem.current) { pointerPress = handler };
            ExecuteEvents.Execute(handler, pointer, ExecuteEvents.pointerDownHandler);
            Input.SetMousePosition(Input.mousePosition + new Vector3(dx, dy, 0f));
            Frames(1);
            ExecuteEvents.Execute(handler, pointer, ExecuteEvents.pointerUpHandler);
            return string.Empty;
        }

        /// <summary>Types the text into the input field at the path (the first word) and leaves the field, as the keyboard does.</summary>
        static string Type(string arg)
        {
            var parts = arg.Split(new[] { ' ' }, 2);
            var field = Find(parts[0])?.GetComponent<UnityEngine.UI.InputField>();
            if (field == null) return "no input field at " + parts[0] + "\n";
            field.ActivateInputField();
            field.text = parts.Length > 1 ? parts[1] : string.Empty;
            field.DeactivateInputField();
            return string.Empty;
        }

        /// <summary>Presses (hold), releases (release) or both (tap) the left or right kick button, as the event system sends a tap.</summary>
        static string Kick(string action, string side)
        {
            if (side != "left" && side != "right") return "usage: " + action + " left|right\n";
            var button = UnityEngine.Object.FindObjectsOfType<Zalvevex.KickButton>().FirstOrDefault(b => b.isLeft == (side == "left"));
            if (button == null) return "no " + side + " kick button on the screen\n";
            if (Covered(button.gameObject)) return "a tap does not reach the " + side + " kick button\n";
            var pointer = new PointerEventData(EventSystem.current) { pointerPress = button.gameObject };
            if (action != "release") ExecuteEvents.Execute(button.gameObject, pointer, ExecuteEvents.pointerDownHandler);
            if (action != "hold") ExecuteEvents.Execute(button.gameObject, pointer, ExecuteEvents.pointerUpHandler);
            return string.Empty;
        }

        /// <summary>The active objects under a path, with their components and texts: the screen, as text.</summary>
        static string Show(string path)
        {
            var text = new StringBuilder();
            var roots = string.IsNullOrEmpty(path)
                ? UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).ToArray()
                : new[] { GameObject.Find(path)?.transform };
            if (roots[0] == null) return "nothing active at " + path + "\n";
            foreach (var root in roots) Print(root, 0, text);
            return text.ToString();
        }

        static void Print(Transform t, int depth, StringBuilder text)
        {
            if (!t.gameObject.activeInHierarchy) return;
            text.Append(new string(' ', depth * 2)).Append(t.name);
            var components = t.GetComponents<Component>().Where(c => !(c is Transform)).ToArray();
            if (components.Length > 0)
                text.Append(" [").Append(string.Join(", ", components.Select(c => c.GetType().Name))).Append(']');
            foreach (var c in components)
            {
                var property = c.GetType().GetProperty("text", typeof(string));
                if (property != null) text.Append(" \"").Append(property.GetValue(c)).Append('"');
                var renderer = c as Renderer;
                if (renderer != null)
                    text.Append(" textures: ").Append(string.Join(", ", renderer.sharedMaterials.Select(m => m == null || m.mainTexture == null ? "none" : m.mainTexture.name)));
                var image = c as UnityEngine.UI.Image;
                if (image != null) text.Append(" sprite: ").Append(image.sprite == null ? "none" : image.sprite.name);
                if (c is Camera)
                    text.Append(" position ").Append(t.position).Append(" rotation ").Append(t.eulerAngles);
            }
            text.Append('\n');
            foreach (Transform child in t) Print(child, depth + 1, text);
        }
    }
}
