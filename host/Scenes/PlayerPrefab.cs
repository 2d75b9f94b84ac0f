/*
 * Registers a prefab builder under the name "PLAYER", which makes a GameObject holding a
 * PlayerRobot, an AudioListener, a RobotControllerBLE and a FaqManager. The PlayerRobot gets its
 * robot table from Catalogue. Catalogue builds one RobotDescription per robot type through Desc,
 * and fills its learn and build lists with Learn and Make entries.
 */
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The PLAYER prefab: the persistent object with the robot catalogue (PlayerRobot), the audio
    /// listener, the robot driver and the help pages.
    /// </summary>
    public static class PlayerPrefab
    {
        public static void Register()
        {
            EngineHost.RegisterPrefab("PLAYER", Build);
        }

        static GameObject Build()
        {
            GameObject go = new GameObject("PLAYER");
            PlayerRobot pr = go.AddComponent<PlayerRobot>();
            pr._first_start = true;
            // Catalogue makes a new array on each call, so each built PLAYER gets its own table.
            pr._robot_desc = Catalogue();
            go.AddComponent<AudioListener>();
            go.AddComponent<RobotControllerBLE>();
            go.AddComponent<FaqManager>();
            return go;
        }

        /// <summary>
        /// Palette block names, given to Make as the _blocks of a build entry.
        /// </summary>
        const string MOTOR1 = "Motor1Button", MOTOR2 = "Motor2Button", MOTOR3 = "Motor3Button", CLUSTER = "ClusterButton";
        const string LINE = "MotorLineButton", MOVE = "MoveButton", TURN = "TurnButton";

        // One entry per RobotType but NONE, in enum order (PlayerRobot indexes it by the type).
        // Learn i goes with build i (GUI_main_menu.ResponseSelectActivity); the remote's variants
        // follow the popup's first choice (GUARDIAN, PREDA), so the builds are ordered the same.
        public static RobotDescription[] Catalogue()
        {
            // Seven entries. FREE and LAB have no learn entries and no drive motor. GUARDIAN lists
            // activity 8 before activity 7, so by the learn-to-build pairing, 8 goes with GUARDIAN
            // and 7 with SENTINEL.
            return new RobotDescription[]
            {
                Desc(RobotType.EXPLORER, drive: true, clamp: false, ir0: true, ir1: false, touch: false,
                    new[] { Learn(1, "First steps"), Learn(2, "Robot dance") },
                    new[] { Make("EXPLORER", "$510$Explorer", MOVE, TURN, MOTOR1, MOTOR2), Make("SCOUT", "$511$Scout", MOVE, TURN) }),
                Desc(RobotType.SPIDER, drive: true, clamp: true, ir0: true, ir1: false, touch: false,
                    new[] { Learn(3, "Run away"), Learn(4, "Snapping gripper") },
                    new[] { Make("PREDA", "$512$Hunter spider", MOVE, TURN), Make("SPIDER", "$513$Spider", MOVE, TURN, CLUSTER) }),
                Desc(RobotType.SUMOBOT, drive: true, clamp: false, ir0: true, ir1: true, touch: false,
                    new[] { Learn(5, "Line follower"), Learn(6, "There and back") },
                    new[] { Make("LINEFOLLOWER", "$514$Line follower", LINE, MOVE, TURN), Make("SUMOBOT", "$515$Sumobot", MOVE, TURN, MOTOR1, MOTOR2) }),
                Desc(RobotType.GUARDIAN, drive: true, clamp: true, ir0: true, ir1: true, touch: true,
                    new[] { Learn(8, "Guard the treasure"), Learn(7, "Dodge the sides") },
                    new[] { Make("GUARDIAN", "$516$Guardian", MOVE, TURN, CLUSTER), Make("SENTINEL", "$517$Sentinel", MOVE, TURN) }),
                Desc(RobotType.DROID, drive: true, clamp: true, ir0: true, ir1: true, touch: true,
                    new[] { Learn(9, "Catch it"), Learn(10, "Fetch it") },
                    new[] { Make("DROID", "$518$Droid", MOVE, TURN, CLUSTER) }),
                Desc(RobotType.FREE, drive: false, clamp: false, ir0: true, ir1: true, touch: true,
                    new RobotDefinition[0],
                    new[] { Make("FREE", "$519$Free robot", MOTOR1, MOTOR2, MOTOR3) }),
                Desc(RobotType.LAB, drive: false, clamp: false, ir0: true, ir1: true, touch: true,
                    new RobotDefinition[0],
                    new[] { Make("LAB", "$520$Lab", MOTOR1, MOTOR2, MOTOR3, CLUSTER, LINE, MOVE, TURN) }),
            };
        }

        /// <summary>
        /// The clamp flag fills two fields, _direct_cluster_motor and _clamp_motors, so they are
        /// always equal.
        /// </summary>
        static RobotDescription Desc(RobotType rt, bool drive, bool clamp, bool ir0, bool ir1, bool touch, RobotDefinition[] learns, RobotDefinition[] builds)
        {
            return new RobotDescription
            {
                _rt = rt,
                _direct_drive_motor = drive,
                _direct_cluster_motor = clamp,
                _clamp_motors = clamp,
                _ir_0 = ir0,
                _ir_1 = ir1,
                _pression = touch,
                _learns = learns,
                _builds = builds,
            };
        }

        // A learn entry: activity_<n>, its name (key 499 + n) and image learn/activity_<n>.
        static RobotDefinition Learn(int n, string name)
        {
            // For n = 3 and "Run away" this gives description "$502$Run away", image
            // "learn/activity_3", id "activity_3" and an empty block list.
            return new RobotDefinition
            {
                _description = "$" + (499 + n) + "$" + name,
                _image = "learn/activity_" + n,
                _id_activity = "activity_" + n,
                _blocks = new string[0],
            };
        }

        // A build entry: its id (GUI_Crea.ROBOT, the viewer's model), name, image build/<id> and palette.
        static RobotDefinition Make(string id, string description, params string[] blocks)
        {
            // Only the image path is lowercased: "LINEFOLLOWER" gives image "build/linefollower",
            // while _id_activity stays "LINEFOLLOWER".
            return new RobotDefinition
            {
                _description = description,
                _image = "build/" + id.ToLower(),
                _id_activity = id,
                _blocks = blocks,
            };
        }
    }
}
