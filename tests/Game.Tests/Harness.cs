using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>The server stand-in, started on a free port of 127.0.0.1, with GAME_SERVER pointed at it.</summary>
    public sealed class GameServer : IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        readonly Process process;
        public readonly string Address;

        public GameServer()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "stubs", "server", "server.js"))) dir = Path.GetDirectoryName(dir);
            var start = new ProcessStartInfo("node", "server.js") { WorkingDirectory = Path.Combine(dir, "stubs", "server"), RedirectStandardOutput = true };
            start.Environment["PORT"] = port.ToString();
            process = Process.Start(start);
            process.StandardOutput.ReadLine();
            Address = "http://127.0.0.1:" + port;
            Environment.SetEnvironmentVariable("GAME_SERVER", Address);
        }

        public string Post(string path, params (string, string)[] fields)
        {
            var form = new FormUrlEncodedContent(fields.Select(f => new KeyValuePair<string, string>(f.Item1, f.Item2)));
            return client.PostAsync(Address + path, form).Result.Content.ReadAsStringAsync().Result;
        }

        /// <summary>The device's coins as the server keeps them.</summary>
        public int Coins()
        {
            string info = Post("/AppGame/policeAndThieves/UesrInfo/SelectUInfo.php", ("DeviceInfo", SystemInfo.deviceUniqueIdentifier));
            return int.Parse(info.Split('$')[10]);
        }

        public void Dispose() { process.Kill(); process.WaitForExit(); }
    }

    /// <summary>Runs the game as the player does: scenes built by Player.Scenes, frames run one by one.</summary>
    public static class World
    {
        public static readonly List<string> Log = new List<string>();

        /// <summary>Points GAME_SERVER where nothing listens, so every post goes unanswered.</summary>
        public static void NoServer() { Environment.SetEnvironmentVariable("GAME_SERVER", "http://127.0.0.1:9"); }

        /// <summary>A fresh start of the program in scene n.</summary>
        public static void Start(int scene)
        {
            EngineHost.Reset();
            WebDB.TuserInfo = new UserInfo();
            WebDB.myCountryInfo = new MstCountryInfo();
            WebDB.MSTcountryList = new List<MstCountryInfo>();
            WebDB.countryList = new List<NormalCountry>();
            Log.Clear();
            UnityEngine.Debug.output = line => { lock (Log) Log.Add(line); };
            Player.Scenes.Register();
            EngineHost.LoadScene(scene);
        }

        public static void Run(float seconds)
        {
            float end = Time.time + seconds;
            while (Time.time < end) Frame();
        }

        /// <summary>Runs frames until the condition holds; fails once the given game seconds and at
        /// least ten real seconds (for the server's replies) have gone by.</summary>
        public static void RunUntil(Func<bool> condition, float seconds, string what)
        {
            float end = Time.time + seconds;
            var clock = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(Time.time < end || clock.Elapsed.TotalSeconds < 10, "timed out waiting for " + what);
                Frame();
            }
        }

        static void Frame()
        {
            EngineHost.Frame();
            Thread.Sleep(1);
        }

        public static GameObject Find(string name) { return EngineHost.FindAll(name).First(); }
        public static T Find<T>(string name) { return Find(name).GetComponent<T>(); }
        public static string TextOf(string name) { return Find<Text>(name).text; }

        public static void Click(string name)
        {
            Button button = UnityEngine.Object.FindObjectsOfType<Button>().First(b => b.name == name || b.name == name + "(Clone)");
            button.onClick.Invoke();
        }

        public static bool Logged(string text) { lock (Log) return Log.Any(l => l.Contains(text)); }

        /// <summary>Registers from scene 0 and waits in the lobby until the server's user and country arrived.</summary>
        public static void RegisterIntoLobby()
        {
            Start(0);
            Run(0.1f);
            Click("Flag");
            Click("Yes");
            RunUntil(() => EngineHost.ActiveScene == 1 && WebDB.TuserInfo.my_country != null && WebDB.myCountryInfo.CountryFlag != null, 30, "the lobby's live data");
        }
    }
}
