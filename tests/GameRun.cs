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
            ResetRobotLink();
            EngineHost.output = lines.Add;
            Scenes.Register();
            commands = Program.Start(scene);
        }

        // A fresh app: the robot link as at launch (its statics would carry the last run's
        // connection and a second set of listeners).
        static void ResetRobotLink()
        {
            const BindingFlags S = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
            typeof(WelnotoRobotBLE).GetField("robotBT", S).SetValue(null, new WelnotoRobotBLE());
            foreach (EventInfo e in typeof(BLE.BLEControllerEventHandler).GetEvents(S))
                typeof(BLE.BLEControllerEventHandler).GetField(e.Name, S).SetValue(null, null);
            BLE.BLEController.ClearWriteCommands();
        }

        // Runs the commands and returns what they printed.
        public List<string> Do(params string[] commandLines)
        {
            int from = lines.Count;
            foreach (string line in commandLines)
                commands.Execute(line);
            return lines.Skip(from).ToList();
        }

        // Enters the block editor as the menu's MAKE does, for a build of the catalogue.
        public GameRun Editor(string build = "LAB")
        {
            PlayerRobot.SetSelectdRobotByBuild(build);
            GUI_Crea.ROBOT = build;
            PlayerRobot.last_active_status_game = STATUS_GAME.MAKE_FREE;
            UnityEngine.SceneManagement.SceneManager.LoadScene("scenes/CreateFlowBlock");
            Do("wait 0.5");
            return this;
        }

        // The screen point of the editor grid's cell (x, y).
        public static string Cell(int x, int y)
        {
            return (150 + 100 * x) + " " + (950 - 100 * y);
        }

        public static Block At(int x, int y)
        {
            return BlockGrid.instance.GetBlock(x, y);
        }

        // Pulls a block from its palette tab onto cell (x, y), then clicks each choice (or runs
        // it, when it is a whole command).
        public void Place(string button, int x, int y, params string[] choices)
        {
            string tab = button.StartsWith("Actiono") ? "tab_green" : button.StartsWith("sound") ? "tab_pink" : "tab_flow";
            if (Find(tab).GetComponent<UnityEngine.UI.Button>().IsInteractable())
                Do("click " + tab);
            Do("drag " + button + " " + Cell(x, y));
            foreach (string c in choices)
                Do(c.Contains(" ") ? c : "click " + c);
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
