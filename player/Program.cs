// The console stand-in for the Unity player: builds the game scene (or, with --editor, the level
// editor scene) in code, runs the frame loop, turns typed commands into touches and keys, and
// prints what the screen shows. PlayerPrefs are kept in the current directory.
using System;
using UnityEngine;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string server = "http://127.0.0.1:7770/casualgame";
            bool editor = false;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--editor") editor = true;
                else if (args[i] == "--server" && i + 1 < args.Length) server = args[++i];
                else
                {
                    Console.Error.WriteLine("usage: player [--server URL] [--editor]");
                    return 2;
                }
            }
            Console.OutputEncoding = System.Text.Encoding.UTF8;
            Application.persistentDataPath = Environment.CurrentDirectory;
            Scene scene = editor ? new EditorScene() : new GameScene(server);
            Console.Write(scene.Screen());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim() == "quit") break;
                if (line.Trim().Length == 0) continue;
                Console.WriteLine("> " + line.Trim());
                scene.Run(line);
                Console.Write(scene.Screen());
            }
            return 0;
        }
    }
}
