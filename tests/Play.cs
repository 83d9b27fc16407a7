/*
 * Runs the player in a fresh temp folder with its own copy of the Resources files found under
 * AppContext.BaseDirectory, and points Application paths and Debug output there. The constructor
 * also resets Engine and seeds PlayerPrefs. Game or Editor must be called next, since they set the
 * Scene that Screen, Do and Solve act on. Do runs text commands and fails the test when one is
 * refused, and Solve plays a level to completion through Do. Dispose puts logging back on the
 * console and deletes the folder.
 */
using System;
using System.IO;
using System.Linq;
using meldario;
using Player;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Meldario.Tests
{
    /// <summary>A run of the player in a folder of its own, with a copy of the level data.</summary>
    public sealed class Play : IDisposable
    {
        public const string NoServer = "http://127.0.0.1:9/casualgame";
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "meldario-" + Guid.NewGuid().ToString("N"));
        public readonly StringWriter Log = new StringWriter();
        public Scene Scene;

        public Play(params (string key, int value)[] prefs)
        {
            foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources"), "*", SearchOption.AllDirectories))
            {
                string copy = Path.Combine(Dir, Path.GetRelativePath(AppContext.BaseDirectory, file));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            Application.dataPath = Dir;
            Application.persistentDataPath = Dir;
            Debug.Output = Log;
            Engine.Reset();
            foreach (var (key, value) in prefs) PlayerPrefs.SetInt(key, value);
        }

        /// <summary>
        /// Stores the new scene in Scene, so G, Arcs and Solve only work after this has been
        /// called.
        /// </summary>
        public GameScene Game(string url = NoServer) => (GameScene)(Scene = new GameScene(url));

        public EditorScene Editor() => (EditorScene)(Scene = new EditorScene());

        public GameScene G => (GameScene)Scene;

        public string Screen => Scene.Screen();

        public string Arcs(string pointId) => GameScene.Arcs(G.Points.First(p => p.pointId == pointId));

        public void Do(params string[] commands)
        {
            // The log is split on newlines and the last piece is skipped, because it is empty when
            // the log ends in a newline; the failure message then shows the last line that was
            // logged.
            foreach (string c in commands) Assert.True(Scene.Run(c), c + " was refused: " + Log.ToString().Split('\n').Reverse().Skip(1).FirstOrDefault());
        }

        /// <summary>
        /// True if some rotation of colors joins to want, e.g. [r,g,b] against "g,b,r" matches at i
        /// = 1.
        /// </summary>
        static bool Turns(string[] colors, string want) =>
            Enumerable.Range(0, colors.Length).Any(i => string.Join(",", colors.Skip(i).Concat(colors.Take(i))) == want);

        /// <summary>Plays the current level as a player would: each picker onto its point, turned until it fits.</summary>
        public void Solve()
        {
            foreach (PointController p in G.Points.Where(p => p.type == "0"))
            {
                if (p.UiObj == null)
                    Do("drag " + (G.BarPickers.FindIndex(b => Turns(b.colors, p.colors)) + 1) + " " + p.pointId);
                // Taps the point up to four times, stopping as soon as its arcs match its colors.
                for (int i = 0; i < 4 && GameScene.Arcs(p) != p.colors; i++) Do("tap " + p.pointId);
            }
            foreach (PointController p in G.Points.Where(p => p.type == "2"))
                for (int i = 0; i < 4 && !Screen.Contains("LEVEL COMPLETE"); i++) Do("tap " + p.pointId);
            Assert.Contains("LEVEL COMPLETE", Screen);
        }

        public void Dispose()
        {
            Debug.Output = Console.Out;
            Directory.Delete(Dir, true);
        }
    }
}
