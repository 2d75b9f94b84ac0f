using System;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The example that plays Unity's part: it builds the scenes and prefabs in code, starts at
    /// scenes/MainMenu (or the scene named on the command line), runs the frame loop and reads
    /// the player's commands, one a line, from standard input.
    /// </summary>
    public static class Program
    {
        public const string FIRST_SCENE = "scenes/MainMenu";

        public static int Main(string[] args)
        {
            Scenes.Register();
            Commands commands = Start(args.Length > 0 ? args[0] : FIRST_SCENE);
            string line;
            while (!commands.quit && (line = Console.ReadLine()) != null)
                commands.Execute(line);
            return 0;
        }

        // Loads the scene and lets the game start (the robot connects in its first second).
        public static Commands Start(string scene)
        {
            EngineHost.LoadScene(scene);
            Commands commands = new Commands();
            commands.Run(1f);
            return commands;
        }
    }
}
