using UnityEngine;

namespace Host
{
    /// <summary>
    /// The testlogic debug screen: a fixed logic program run on the robot, with its start and
    /// stop buttons and the connection icon.
    /// </summary>
    public static class TestLogicScene
    {
        public static void Register()
        {
            EngineHost.RegisterScene("testlogic", Build);
        }

        static void Build()
        {
            // The IR conditions read the game state from the player object.
            new GameObject("PLAYER").AddComponent<PlayerRobot>();
            GameObject canvas = Host.Build.Canvas("Canvas");
            canvas.AddComponent<LogicBlockManager>();
            canvas.AddComponent<RobotControllerBLE>();
            testlogic tl = canvas.AddComponent<testlogic>();
            tl.connection = Host.Build.Image("connection", canvas, 20f, 20f, 40f, 40f);
            Host.Build.Button("StartScheme", canvas, tl, "StartScheme", null, 100f, 100f);
            Host.Build.Button("StopScheme", canvas, tl, "StopScheme", null, 250f, 100f);
        }
    }
}
