using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using UnityEngine;
using Valratra.Games.ZigZag;
using Valratra.Utils;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Runs a test in a load context of its own, so the engine's, the services' and the game's
    /// static state starts fresh, as in a new process. Console output is captured; an exception the
    /// engine logged fails the test.
    /// </summary>
    public static class Isolation
    {
        private static readonly string[] Own = { "Stubs", "Valratra", "Player", "Tests" };

        private class Context : AssemblyLoadContext
        {
            protected override Assembly Load(AssemblyName name) =>
                Own.Contains(name.Name) ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
        }

        /// <summary>True inside a fresh context.</summary>
        public static bool Inside => AssemblyLoadContext.GetLoadContext(typeof(Isolation).Assembly) != AssemblyLoadContext.Default;

        /// <summary>True in the default context, after running the calling test in a fresh one.</summary>
        public static bool Isolated(object test, object[] args = null, [CallerMemberName] string method = null)
        {
            if (Inside) return false;
            Run(test, method, args ?? new object[0]);
            return true;
        }

        /// <summary>Runs one method of the test in a fresh context, as a new process would.</summary>
        public static void Run(object test, string method, params object[] args)
        {
            Type type = new Context().LoadFromAssemblyPath(typeof(Isolation).Assembly.Location).GetType(test.GetType().FullName);
            TextWriter output = Console.Out, error = Console.Error;
            var errors = new StringWriter();
            var captured = new StringWriter();
            AppContext.SetData("output", captured);
            Console.SetOut(captured);
            Console.SetError(errors);
            try { type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(Activator.CreateInstance(type), args); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            finally { Console.SetOut(output); Console.SetError(error); }
            Assert.DoesNotContain("Exception", errors.ToString());
        }

        public static string Output => AppContext.GetData("output").ToString();
    }

    /// <summary>One run of the player, with its own data folder and a fixed seed.</summary>
    public class Session
    {
        public readonly string Data;
        private int _mark;

        public Session(params string[] args) : this(args, null) { }

        /// <summary>A game at its main menu, on this save when one is given.</summary>
        public static Session Ready(SaveData saved = null)
        {
            var game = saved == null ? new Session() : On(Saved(saved));
            game.Do("wait 1");
            return game;
        }

        /// <summary>A run on a data folder that an earlier run left.</summary>
        public static Session On(string data, params string[] args) => new Session(args, data);

        private Session(string[] args, string data)
        {
            Data = data ?? Directory.CreateTempSubdirectory("zigzag").FullName;
            Player.Program.Start(args.Concat(new[] { "--data", Data, "--seed", "7" }).ToArray());
            _mark = Isolation.Output.Length;
        }

        /// <summary>Runs the commands; answers what they printed.</summary>
        public string Do(params string[] commands)
        {
            foreach (string command in commands) Player.Program.Execute(command);
            string output = Isolation.Output;
            string added = output.Substring(_mark);
            _mark = output.Length;
            return added;
        }

        /// <summary>Runs test code as a caller in the game would; answers what it printed.</summary>
        public string Do(Action call)
        {
            call();
            return Do();
        }

        public string Screen => Player.Program.Screen();

        /// <summary>A data folder holding this save, as an earlier run would have left it.</summary>
        public static string Saved(SaveData data)
        {
            string folder = Directory.CreateTempSubdirectory("zigzag").FullName;
            Engine.Configure(RuntimePlatform.Android, folder, null, null);
            JsonSerialization.SaveJSON(data);
            return folder;
        }

        /// <summary>What the save file holds now, decrypted.</summary>
        public static SaveData Stored(string folder)
        {
            var prefs = System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(Path.Combine(folder, "PlayerPrefs.json")));
            return JsonUtility.FromJson<SaveData>(EncryptionHelper.Decrypt(prefs[Application.identifier]));
        }

        /// <summary>Starts a run with the middle lane cleared of obstacles and stars up to piece 10.</summary>
        public void StartRun()
        {
            Do("click Start");
            foreach (PathElement element in Pieces.Take(10).SelectMany(p => p.GetComponentsInChildren<PathElement>()))
            {
                element.RemoveObstacle();
                element.RemoveStar();
            }
        }

        /// <summary>The path element of piece n in the player's starting lane.</summary>
        public static PathElement Middle(int piece) => Pieces[piece].GetComponentsInChildren<PathElement>()[1];

        public static List<Transform> Pieces => Get<List<Transform>>(Find<PathGenerator>(), "_pathPieces");

        /// <summary>A run that ends on an obstacle three pieces ahead.</summary>
        public string Crash()
        {
            StartRun();
            Middle(3).AddObstacle();
            return Do("wait 2");
        }

        public static GameObject Find(string name) =>
            Engine.Roots.SelectMany(r => r.GetComponentsInChildren<Transform>(true)).First(t => t.name == name).gameObject;

        public static T Find<T>() where T : Component =>
            Engine.Roots.SelectMany(r => r.GetComponentsInChildren<T>(true)).First();

        public static T Get<T>(object target, string field) => (T)Field(target, field).GetValue(target);

        public static void Set(object target, string field, object value) => Field(target, field).SetValue(target, value);

        private static FieldInfo Field(object target, string field)
        {
            for (Type t = target.GetType(); ; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null) return f;
            }
        }
    }
}
