// The start: does the Unity player's part. It builds the scenes in code, runs 60 frames a second and
// takes a player's input from stdin, a command a line:
//   click NAME | key NAME | wait SECONDS | dialog yes|no   (an empty line shows the screen)
using System.Collections.Concurrent;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Valratra.ThirdParties.UI;
using Valratra.UI;

namespace Player
{
    public static class Program
    {
        public const int FramesPerSecond = 60;

        public static int Main(string[] args)
        {
            Start(args);
            Console.WriteLine(Screen());
            if (Console.IsInputRedirected)
            {
                string line;
                while (!Engine.QuitRequested && (line = Console.ReadLine()) != null) Execute(line);
            }
            else
            {
                RunInRealTime();
            }
            if (!Engine.QuitRequested) Application.Quit();
            return 0;
        }

        /// <summary>Options: [SCENE] [--platform P] [--data DIR] [--remote-settings FILE] [--no-fill UNIT,...] [--seed N].</summary>
        public static void Start(string[] args)
        {
            string scene = "Loader", data = null, remote = null;
            var platform = RuntimePlatform.Android;
            int? seed = null;
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--platform": platform = Enum.Parse<RuntimePlatform>(args[++i]); break;
                    case "--data": data = args[++i]; break;
                    case "--remote-settings": remote = args[++i]; break;
                    case "--no-fill": GoogleMobileAds.Api.Ad.NoFill.UnionWith(args[++i].Split(',')); break;
                    case "--seed": seed = int.Parse(args[++i]); break;
                    default: scene = args[i]; break;
                }
            }
            data ??= Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Valratra", "ZigZag");
            Engine.Configure(platform, data, remote, seed);
            Scenes.Register();
            Engine.Open(scene);
            Frames(1);
        }

        /// <summary>Runs one command, then prints the screen.</summary>
        public static void Execute(string command)
        {
            string[] words = command.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            string verb = words.Length > 0 ? words[0] : "", argument = words.Length > 1 ? words[1].Trim() : "";
            switch (verb)
            {
                case "": break;
                case "wait":
                    Frames((int)Math.Round(float.Parse(argument, System.Globalization.CultureInfo.InvariantCulture) * FramesPerSecond));
                    break;
                case "click":
                    if (!Click(argument)) Console.WriteLine($"No visible button {argument}");
                    Frames(1);
                    break;
                case "key":
                    if (Enum.TryParse(argument, out KeyCode key)) Engine.PressKey(key);
                    else Console.WriteLine($"Unknown key {argument}");
                    Frames(1);
                    break;
                case "dialog":
                    if (DialogManager.Instance.IsShowing) DialogManager.Instance.Answer(argument == "yes");
                    else Console.WriteLine("No dialog is showing");
                    Frames(1);
                    break;
                default:
                    Console.WriteLine($"Unknown command {command}");
                    break;
            }
            if (!Engine.QuitRequested) Console.WriteLine(Screen());
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count && !Engine.QuitRequested; i++) Engine.Frame();
        }

        /// <summary>Pointer down, then click, on the topmost visible button of that name.</summary>
        public static bool Click(string name)
        {
            GameObject target = Visible().LastOrDefault(go => go.name == name && go.GetComponent<Button>() != null);
            if (target == null) return false;
            var data = new PointerEventData();
            foreach (IPointerDownHandler handler in target.GetComponents<IPointerDownHandler>())
                if (((Behaviour)handler).isActiveAndEnabled) handler.OnPointerDown(data);
            foreach (IPointerClickHandler handler in target.GetComponents<IPointerClickHandler>())
                if (((Behaviour)handler).isActiveAndEnabled) handler.OnPointerClick(data);
            return true;
        }

        /// <summary>Every visible panel with its visible buttons, texts and images.</summary>
        public static string Screen()
        {
            var screen = new System.Text.StringBuilder();
            var groups = new List<(string title, List<string> buttons, List<string> lines)>();
            var other = ("Screen", new List<string>(), new List<string>());
            foreach (GameObject go in Visible())
            {
                if (go.GetComponent<ValratraPanel>() != null) { groups.Add((go.name, new List<string>(), new List<string>())); continue; }
                var group = Panel(go) == null ? other : groups.Last(g => g.title == Panel(go).name);
                if (go.GetComponent<Button>() != null) group.Item2.Add(go.name);
                if (go.GetComponent<Text>() is Text text)
                    group.Item3.Add($"{go.name}: {text.text}{(text.color == Color.red ? " (red)" : "")}");
                else if (go.GetComponent<Image>() is Image image && image.sprite != null)
                    group.Item3.Add($"{go.name}: {image.sprite.name}");
            }
            if (other.Item2.Count + other.Item3.Count > 0) groups.Insert(0, other);
            screen.Append("---");
            foreach (var (title, buttons, lines) in groups)
            {
                screen.Append($"\n[{title}]");
                if (buttons.Count > 0) screen.Append("\n  buttons: " + string.Join(", ", buttons));
                foreach (string line in lines) screen.Append("\n  " + line);
            }
            return screen.ToString();
        }

        private static GameObject Panel(GameObject go)
        {
            for (Transform t = go.transform.parent; t != null; t = t.parent)
                if (t.GetComponent<ValratraPanel>() != null) return t.gameObject;
            return null;
        }

        private static IEnumerable<GameObject> Visible()
        {
            foreach (GameObject root in Engine.Roots)
                foreach (Transform t in root.GetComponentsInChildren<Transform>())
                    yield return t.gameObject;
        }

        /// <summary>At a terminal: frames run in real time while the player types.</summary>
        private static void RunInRealTime()
        {
            var commands = new BlockingCollection<string>();
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null) commands.Add(line);
                commands.CompleteAdding();
            }) { IsBackground = true }.Start();
            var clock = System.Diagnostics.Stopwatch.StartNew();
            int first = Time.frameCount;
            while (!Engine.QuitRequested && !commands.IsCompleted)
            {
                if (commands.TryTake(out string command)) Execute(command);
                else if (clock.ElapsedMilliseconds * FramesPerSecond / 1000 > Time.frameCount - first) Engine.Frame();
                else Thread.Sleep(2);
            }
        }
    }
}
