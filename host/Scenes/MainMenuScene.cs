/*
 * Registers a builder under "scenes/MainMenu" that assembles the main menu when run. The header's
 * GUI_Main_Base is taken first so that buttons can share its click sound. A 1920×960 root holds
 * the Animator and the AnimatedSlide, and the sections, the robot picker and the activity panel
 * are all built as its children. Triggers move the root between five positions, one for each
 * animator state. Each button calls a GUI_main_menu method, and most of them also play the header
 * sound through Click.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// scenes/MainMenu: the sections, the robot picker ("sel robot_i"), the activity launchers,
    /// the debug popup, and the header.
    /// </summary>
    public static class MainMenuScene
    {
        public static void Register()
        {
            EngineHost.RegisterScene("scenes/MainMenu", Build);
        }

        static void Build()
        {
            GameObject canvas = Host.Build.Canvas("Canvas");
            GUI_Main_Base header = Header.Build(canvas).GetComponent<GUI_Main_Base>();

            GameObject go = Host.Build.Go("GUI_main_menu", canvas, 960f, 480f, 1920f, 960f);
            // Each section's trigger slides the robot picker in (learn and build have their own
            // states); back slides it out.
            Animator a = Host.Build.Animator(go);
            // Each of the five states carries "PlaySlide". AnimatedSlide below pairs the states by
            // index with the root's positions.
            a.AddState("anim_enter_main", "PlaySlide").AddState("anim_enter_sel_controller", "PlaySlide")
                .AddState("anim_enter_learn", "PlaySlide").AddState("anim_enter_build", "PlaySlide").AddState("anim_test_sound", "PlaySlide");
            // Each section trigger is added twice, once plain and once with "_start", and both
            // lead to the same state. "remote_controller" and "make" share the robot picker's
            // state.
            foreach (string start in new[] { "", "_start" })
            {
                a.AddTransition("*", "remote_controller" + start, "anim_enter_sel_controller");
                a.AddTransition("*", "make" + start, "anim_enter_sel_controller");
                a.AddTransition("*", "learn" + start, "anim_enter_learn");
                a.AddTransition("*", "build" + start, "anim_enter_build");
            }
            // Unlike the other triggers, test_sound reaches its state only from anim_enter_main.
            a.AddTransition("anim_enter_main", "test_sound", "anim_test_sound");
            a.AddTransition("*", "back", "anim_enter_main");
            AnimatedSlide slide = go.AddComponent<AnimatedSlide>();
            slide.states = new[] { "anim_enter_main", "anim_enter_sel_controller", "anim_enter_learn", "anim_enter_build", "anim_test_sound" };
            // Moving the root left by 1920 (from 960 to -960) brings the picker, placed at local x
            // 1920, to the centre of the screen. Moving it up by 960 (from 480 to 1440) does the
            // same for the test panel at local y -960.
            slide.positions = new[] { new Vector2(960f, 480f), new Vector2(-960f, 480f), new Vector2(-960f, 480f), new Vector2(-960f, 480f), new Vector2(960f, 1440f) };
            GUI_main_menu menu = go.AddComponent<GUI_main_menu>();
            menu._animator_main = a;
            menu._selection_panels = new GameObject[0];
            menu._logo_torvedor = Host.Build.Inactive(Host.Build.Image("logo", go, 0f, 300f, 400f, 200f).gameObject);

            GameObject main = Host.Build.Go("main", go, 0f, 0f, 1920f, 960f);
            string[] sections = { "BUILD", "LEARN", "MAKE", "REMOTE_CONTROLLER" };
            // The four section buttons sit 400 apart, at x -600, -200, 200 and 600. Each one
            // passes its own name to MoveTo.
            for (int i = 0; i < sections.Length; i++)
                Click(Host.Build.Button(sections[i], main, menu, "MoveTo", sections[i], -600f + i * 400f, 0f, 300f, 300f), header);
            Click(Host.Build.Button("test_audio", main, menu, "GoToTestAudio", null, -600f, -350f), header);
            // This button is not routed through Click, so it plays no header sound from here.
            Host.Build.Button("prova", main, menu, "openPopup", null, 600f, -350f);

            // The robot picker: one panel for every robot with a name (LAB has none).
            menu._panel_robot = Host.Build.Go("sel_controller", go, 1920f, 0f, 1920f, 960f);
            for (int i = 0; i <= (int)RobotType.FREE; i++)
            {
                // Button i passes i to GoTo. At x -750 + i*300, the first button sits at -750 and
                // the next at -450.
                Button b = Host.Build.Button("sel robot_" + i, menu._panel_robot, menu, "GoTo", i, -750f + i * 300f, 0f, 280f, 400f);
                Click(b, header);
                GameObject robot = Host.Build.Go("robot", b.gameObject);
                // The name text starts empty and the image starts disabled; nothing here fills
                // them.
                Host.Build.Text("Text", Host.Build.Go("name", robot, 0f, -160f), "");
                Host.Build.Image("image", robot, 0f, 40f, 250f, 250f).enabled = false;
            }

            // The preset activities, launched from the test panel.
            GameObject tests = Host.Build.Go("sel_test_sound", go, 0f, -960f, 1920f, 960f);
            for (int n = 1; n <= 10; n++)
                Click(Host.Build.Button("activity_" + n, tests, menu, "GoToActivitySel", n, -900f + n * 160f, 0f, 150f, 150f), header);
        }

        /// <summary>
        /// Adds the header's PlayButtonSound as a further onClick listener on the button.
        /// </summary>
        static void Click(Button b, GUI_Main_Base header)
        {
            Host.Build.On(b.onClick, header, "PlayButtonSound");
        }
    }
}
