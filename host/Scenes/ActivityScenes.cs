/*
 * Registers two scenes by name, each built from a full-screen canvas holding one panel. The
 * panel's component is given its text and image fields, and its buttons call that component's
 * methods by name through persistent listeners. The TESTBLE screen first makes the PLAYER prefab
 * from Resources unless a PlayerRobot is already current.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// ATTIVITA, where a preset activity runs (its "ACTIVITY" object is made before the load), and
    /// the TESTBLE debug screen: motors, sounds, sensor readout and the ten activities.
    /// </summary>
    public static class ActivityScenes
    {
        public static void Register()
        {
            EngineHost.RegisterScene("ATTIVITA", BuildActivity);
            EngineHost.RegisterScene("TESTBLE", BuildTestBle);
        }

        static void BuildActivity()
        {
            GameObject canvas = Build.Canvas("Canvas");
            EXIT exit = Build.Go("EXIT", canvas, 960f, 540f, 1920f, 1080f).AddComponent<EXIT>();
            exit.text = Build.Text("log", exit.gameObject, "", 0f, 460f);
            GameObject frame = Build.Go("flow_frame", exit.gameObject);
            exit.flow = Build.Image("flow", frame);
            // These buttons call the EXIT methods of the same names, with no argument.
            Build.Button("StartActivity", exit.gameObject, exit, "StartActivity", null, -200f, -460f);
            Build.Button("StopActivity", exit.gameObject, exit, "StopActivity", null, 200f, -460f);
        }

        static void BuildTestBle()
        {
            // As the main menu does: the activities and the robot driver live on PLAYER.
            if (PlayerRobot.s_current == null)
                Object.Instantiate(Resources.Load("PLAYER"));
            GameObject canvas = Build.Canvas("Canvas");
            TESTBLE test = Build.Go("TESTBLE", canvas, 960f, 540f, 1920f, 1080f).AddComponent<TESTBLE>();
            test.sensorsValues = Build.Text("sensorsValues", test.gameObject, "", 0f, 460f);
            // The readout is widened from Build.Text's default 200x40 to 600x120.
            test.sensorsValues.GetComponent<RectTransform>().sizeDelta = new Vector2(600f, 120f);
            test.buttons = Build.Go("buttons", test.gameObject, 0f, 0f, 1920f, 800f);
            string[] motors = { "MotorsAvantiTutta", "MotorsIndietroTutta", "MotorsDestraTutta", "MotorsSinistraTutta", "MotorsStop" };
            // Each motor button is named after the TESTBLE method it calls, placed at x = -600,
            // -400, ..., 200.
            for (int i = 0; i < motors.Length; i++)
                Build.Button(motors[i], test.buttons, test, motors[i], null, -600f + i * 200f, 250f, 180f);
            int[] sounds = { 1, 2, -1 };
            // Each sound button passes its number to PlaySound: 1 and 2 are named sound_1 and
            // sound_2, and -1 is named sound_stop.
            for (int i = 0; i < sounds.Length; i++)
                Build.Button(sounds[i] < 0 ? "sound_stop" : "sound_" + sounds[i], test.buttons, test, "PlaySound", sounds[i], -600f + i * 200f, 100f, 180f);
            // activity_1 to activity_10 pass n to StartActivity and sit 160 apart, from x = -740
            // to 700.
            for (int n = 1; n <= 10; n++)
                Build.Button("activity_" + n, test.buttons, test, "StartActivity", n, -900f + n * 160f, -150f, 140f);
        }
    }
}
