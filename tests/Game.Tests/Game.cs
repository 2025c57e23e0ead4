using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>The game as the player runs it: the server stand-in on a free port, the scenes, the frame loop.</summary>
    public static class Game
    {
        static bool started;

        public static void Start()
        {
            if (!started)
            {
                started = true;
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                string data = Path.Combine(Root(), "stubs", "GameServer", "data");
                new Thread(() => Program.Main(new[] { port.ToString(), data })) { IsBackground = true }.Start();
                for (int i = 0; i < 100 && !Listening(port); i++) Thread.Sleep(50);
                Environment.SetEnvironmentVariable("MAIN_RES_IP", "http://127.0.0.1:" + port + "/main/");
                Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "jhgame-tests-" + Guid.NewGuid().ToString("N"));
                Scenes.Register();
            }
            Engine.LoadSceneNow("loading");
            Engine.Step(2f);
        }

        static bool Listening(int port)
        {
            try { using (TcpClient c = new TcpClient("127.0.0.1", port)) return true; }
            catch (SocketException) { return false; }
        }

        static string Root()
        {
            DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(d.FullName, "Assembly-CSharp.csproj"))) d = d.Parent;
            return d.FullName;
        }

        /// <summary>Runs typed lines as the player takes them.</summary>
        public static void Type(params string[] lines)
        {
            foreach (string line in lines) global::Player.Run(line);
        }

        public static string Text(string path)
        {
            return GameObject.Find(path).GetComponent<UnityEngine.UI.Text>().text;
        }
    }
}
