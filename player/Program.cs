/*
 * Drives the player from text commands. A background thread queues lines from standard input. The
 * main loop loads scene 0 and then, on each frame whose game time has reached the current wait,
 * takes at most one queued command. It then advances the engine by one frame and sleeps to hold 30
 * frames a second of wall-clock time. The loop ends on a quit command, on a host quit request, or
 * once input has ended and every queued line has run.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using TouchControlsKit;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// The start: builds scene 0, runs frames paced at 30 a second of real time and reads one command a
    /// line from standard input until quit or the end of input.
    /// </summary>
    public static class Program
    {
        public static int Main()
        {
            // Scenes must be registered before LoadScene(0) below asks for one.
            Scenes.Register();
            var commands = new BlockingCollection<string>();
            // ReadLine blocks, so it runs on its own thread and frames keep advancing while input
            // is idle. As a background thread, it does not keep the process alive once Main
            // returns.
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null) commands.Add(line);
                // IsCompleted becomes true only after this call and once the queue is empty, so
                // lines still queued at end of input run before the loop stops.
                commands.CompleteAdding();
            }) { IsBackground = true }.Start();

            EngineHost.LoadScene(0);
            var clock = Stopwatch.StartNew();
            float waitUntil = 0;
            for (long frame = 1; !EngineHost.QuitRequested; frame++)
            {
                // While a wait is pending, frames still run but no command is taken.
                if (Time.time >= waitUntil)
                {
                    if (commands.TryTake(out string line))
                    {
                        if (!Run(line.Trim(), ref waitUntil)) break;
                    }
                    else if (commands.IsCompleted) break;
                }
                EngineHost.Frame();
                // Frame n should end at n*1000/30 ms after start. For frame 3 that is 100 ms; if
                // 80 ms have passed, the loop sleeps 20. A late frame does not sleep, so later
                // frames run back to back until they catch up.
                long sleep = frame * 1000 / 30 - clock.ElapsedMilliseconds;
                if (sleep > 0) Thread.Sleep((int)sleep);
            }
            return 0;
        }

        /// <summary>Runs one command; false ends the player.</summary>
        public static bool Run(string line, ref float waitUntil)
        {
            // Runs of spaces count as one separator, so "  wait   2" gives ["wait", "2"]. A blank
            // line returns true without being echoed.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return true;
            Console.WriteLine("> " + line);
            // A missing argument becomes "". The parse calls below throw on it or on malformed
            // text, and nothing here catches that.
            string arg = words.Length > 1 ? words[1] : "";
            switch (words[0])
            {
                case "quit": return false;
                // The wait is measured in game time. At Time.time 5, "wait 2" lets the next
                // command run once Time.time reaches 7.
                case "wait": waitUntil = Time.time + Number(arg); break;
                // The key name is matched case-insensitively, so "key space" and "key Space" give
                // the same KeyCode.
                case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true)); break;
                case "load": SceneManager.LoadScene(int.Parse(arg)); break;
                // Expects "axis name x y"; words[2] and words[3] must be present.
                case "axis": TCKInput.SetAxis(arg, new Vector2(Number(words[2]), Number(words[3]))); break;
                case "action": TCKInput.PressAction(arg); break;
                case "click":
                    // The "(Clone)" form matches instantiated copies, so "click Flag" presses the
                    // first flag made from the Flag prefab. If several buttons match, the first
                    // one found wins.
                    Button button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == arg || b.name == arg + "(Clone)");
                    if (button == null) Console.WriteLine("no active button " + arg);
                    else button.onClick.Invoke();
                    break;
                case "show":
                    foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
                        Console.WriteLine(Build.PathOf(text.transform) + ": " + text.text);
                    break;
                case "find":
                    foreach (GameObject go in EngineHost.FindAll(arg))
                        Console.WriteLine(Build.PathOf(go.transform) + " at " + go.transform.position + (go.activeInHierarchy ? " active" : " inactive"));
                    break;
                default: Console.WriteLine("unknown command: " + words[0]); break;
            }
            return true;
        }

        /// <summary>
        /// The invariant culture makes "0.5" parse with a dot whatever the system locale.
        /// </summary>
        static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
    }
}
