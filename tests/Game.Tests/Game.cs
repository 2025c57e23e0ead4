using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>The game as the player runs it: the server stand-in on a free port, the scenes, the frame loop.</summary>
    public static class Game
    {
        /// <summary>Starts a game server stand-in (its own process) on a free port with a data folder; gives its address.</summary>
        public static string Serve(string data)
        {
            // Binding port 0 lets the system pick a free port; the probe is stopped at once so the
            // server process can bind the same number.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Process server = Process.Start(new ProcessStartInfo("dotnet") { ArgumentList = { typeof(Program).Assembly.Location, port.ToString(), data }, RedirectStandardOutput = true });
            // Redirected output is read and dropped line by line, so the server's output pipe is
            // always drained and never fills.
            server.OutputDataReceived += (s, e) => { };
            server.BeginOutputReadLine();
            AppDomain.CurrentDomain.ProcessExit += (s, e) => server.Kill();
            // Waits at most 100 × 50 ms = 5 s; the address is given back even if the port never
            // opened.
            for (int i = 0; i < 100 && !Listening(port); i++) Thread.Sleep(50);
            return "http://127.0.0.1:" + port + "/";
        }

        /// <summary>Before any test touches the game: the server stand-in that AppGlobal's address points at, the player's folder, the scenes.</summary>
        [ModuleInitializer]
        internal static void Setup()
        {
            // A module initializer runs before any test code in this assembly, so the variable is
            // set before the game can read it.
            Environment.SetEnvironmentVariable("MAIN_RES_IP", Serve(Path.Combine(Root(), "stubs", "GameServer", "data")) + "main/");
            // A new folder for each run keeps files saved by the player in earlier runs out of
            // this one.
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "jhgame-tests-" + Guid.NewGuid().ToString("N"));
            Scenes.Register();
        }

        /// <summary>The player's start: the loading scene, its notice on the main scene's login.</summary>
        public static void Start()
        {
            Engine.LoadSceneNow("loading");
            // At most 20 steps of 0.5 s, so 10 s of game time, until the notice sits under a root
            // named Window.
            for (int i = 0; i < 20 && !Engine.Roots.Any(r => r.name == "Window" && Engine.FindExisting(r.transform, "login/GongGao(Clone)") != null); i++)
                Engine.Step(0.5f);
        }

        static bool Listening(int port)
        {
            try { using (TcpClient c = new TcpClient("127.0.0.1", port)) return true; }
            catch (SocketException) { return false; }
        }

        /// <summary>The start, then the notice closed, the first server chosen and the test player logged in.</summary>
        public static void Login()
        {
            Start();
            Type("click Window/login/GongGao(Clone) GongGao.DestoryGm",
                "type Window/login/loginUi/uname tester", "type Window/login/loginUi/pwd 123456",
                "click Window/login Login.LoginGo", "wait 1");
        }

        /// <summary>Typed lines whose requests the stand-in answers from the test data folder tests/Game.Tests/data/AREA/FOLDER.</summary>
        public static void Answered(string area, string folder, params string[] lines)
        {
            string main = AppGlobal.SERVER_IP;
            // Each call starts another server process on its own port; SERVER_IP is put back once
            // the lines have run.
            AppGlobal.SERVER_IP = Serve(Path.Combine(Root(), "tests", "Game.Tests", "data", area, folder));
            Type(lines);
            AppGlobal.SERVER_IP = main;
        }

        /// <summary>The start, the notice closed, and the test player logged in from the login answer in tests/Game.Tests/data/AREA/FOLDER.</summary>
        public static void LoginFrom(string area, string folder, float wait = 1)
        {
            Start();
            Type("click Window/login/GongGao(Clone) GongGao.DestoryGm");
            Answered(area, folder, "type Window/login/loginUi/uname tester", "type Window/login/loginUi/pwd 123456", "click Window/login Login.LoginGo", "wait " + wait);
        }

        public static string Root()
        {
            DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(d.FullName, "Assembly-CSharp.csproj"))) d = d.Parent;
            return d.FullName;
        }

        /// <summary>Runs typed lines as the player takes them; gives what the player printed.</summary>
        public static string Type(params string[] lines)
        {
            string printed = "";
            foreach (string line in lines)
            {
                // a line that the player refuses (no such object or component, not shown) fails the test
                TextWriter output = Console.Out;
                StringWriter seen = new StringWriter();
                // Console output is process-wide; swapping it for each line ties each capture to
                // one typed line.
                Console.SetOut(seen);
                try { global::Player.Run(line); }
                finally { Console.SetOut(output); }
                // Only the first output line starting with "cannot " is reported in the failure
                // message.
                string refused = seen.ToString().Split('\n').FirstOrDefault(l => l.StartsWith("cannot "));
                Assert.True(refused == null, line + ": " + refused);
                printed += seen;
            }
            return printed;
        }

        /// <summary>The texts shown under a path, one "path: text" a line.</summary>
        public static string Shown(string path)
        {
            return global::Player.Texts(path);
        }
    }
}
