using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Host;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// One run of the game in the host, from a fresh engine and an empty data folder: commands go
    /// in as the player's, printed lines come back.
    /// </summary>
    public sealed class GameRun : IDisposable
    {
        public readonly List<string> lines = new List<string>();
        public readonly string dataPath;
        public Commands commands;

        public GameRun(string scene = Program.FIRST_SCENE)
        {
            dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dataPath);
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
            EngineHost.Reset();
            FreshRobotLink();
            EngineHost.output = lines.Add;
            Scenes.Register();
            commands = Program.Start(scene);
        }

        // Runs the commands and returns what they printed.
        public List<string> Do(params string[] commandLines)
        {
            int from = lines.Count;
            foreach (string line in commandLines)
                commands.Execute(line);
            return lines.Skip(from).ToList();
        }

        // A run is a fresh start of the app: the robot link's statics (the connection singleton,
        // the plug-in's event subscribers) start over instead of keeping the last run's device.
        static void FreshRobotLink()
        {
            const BindingFlags STATIC = BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;
            typeof(WelnotoRobotBLE).GetField("robotBT", STATIC).SetValue(null, Activator.CreateInstance(typeof(WelnotoRobotBLE), true));
            foreach (FieldInfo f in typeof(BLE.BLEControllerEventHandler).GetFields(STATIC))
                if (typeof(Delegate).IsAssignableFrom(f.FieldType))
                    f.SetValue(null, null);
        }

        public static GameObject Find(string name)
        {
            return Commands.Find(name);
        }

        public void Dispose()
        {
            EngineHost.Reset();
            EngineHost.output = Console.WriteLine;
            try
            {
                Directory.Delete(dataPath, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
