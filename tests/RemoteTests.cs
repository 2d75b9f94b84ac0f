/*
 * Checks the remote-control scene. Remote sets the static choices the main menu would leave, loads
 * the scene directly, and waits one second before the test's first step. Presses, releases and
 * clicks on its controls then go through GameRun. Motor packets and other log lines show what
 * reached the robot. The active child panels under "controls" show which controls each robot and
 * variant receives.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class RemoteTests
    {
        /// <summary>
        /// Both drive motors braked at 0%, as sent when a drive button is released.
        /// </summary>
        const string STOP = "robot: motors 0=BRAKE 0% 2.50s 1=BRAKE 0% 2.50s";

        // The remote control as the menu opens it (the menu has made PLAYER): the robot and its
        // variant chosen.
        static GameRun Remote(RobotType robot, string variant = "")
        {
            GameRun run = new GameRun();
            // These statics must be set before LoadScene, because the scene reads them as it
            // starts.
            PlayerRobot.selected_robot = robot;
            GUI_remote_controller.ROBOT = variant;
            PlayerRobot.last_active_main_panel = MAIN_PANEL.REMOTE_CONTROLLER;
            PlayerRobot.last_active_status_game = STATUS_GAME.REMOTE_CONTROLLER;
            SceneManager.LoadScene("scenes/RemoteController");
            run.Do("wait 1");
            return run;
        }

        static GameObject Light(string sensor)
        {
            return GameRun.Find(sensor).transform.Find("light").gameObject;
        }

        static string[] Motors(System.Collections.Generic.List<string> lines)
        {
            return lines.Where(l => l.StartsWith("robot: motors")).ToArray();
        }

        [Fact]
        public void HeldDirectionDrivesUntilReleasedAndDiagonalsTurn()
        {
            using var run = Remote(RobotType.EXPLORER);
            string[] held = Motors(run.Do("press up", "wait 1"));
            // One second of holding logs two packets, both the full forward command.
            Assert.Equal(2, held.Length);
            Assert.All(held, l => Assert.StartsWith("robot: motors 0=BACKWARD 100% 2.50s 1=FORWARD 100% 2.50s", l));
            // Releasing sends a single brake packet.
            Assert.StartsWith(STOP, Motors(run.Do("release up")).Single());

            // A diagonal keeps motor 0 at 100% and slows motor 1 to 65%, so the robot turns while
            // moving.
            Assert.StartsWith("robot: motors 0=BACKWARD 100% 2.50s 1=FORWARD 65% 2.50s", Motors(run.Do("press up_right")).Last());
            Assert.StartsWith(STOP, Motors(run.Do("release up_right")).Last());
            Assert.Empty(EngineHost.errors);
        }

        // A hold let go while the link is down ends there: the robot is not driven when it returns.
        [Fact]
        public void AHoldReleasedWhileTheLinkIsDownEnds()
        {
            using var run = Remote(RobotType.EXPLORER);
            // The release happens while the robot is off. When it returns nothing resumes, and a
            // new press still works.
            run.Do("press up", "robot off", "wait 0.5", "release up", "robot on", "wait 1");
            Assert.Empty(Motors(run.Do("wait 2")));
            Assert.StartsWith("robot: motors 0=BACKWARD 100% 2.50s 1=FORWARD 65% 2.50s", Motors(run.Do("press up_right")).Last());
            Assert.Empty(EngineHost.errors);
        }

        [Theory]
        [InlineData(RobotType.EXPLORER, "", "move_motors sensor_ir0")]
        [InlineData(RobotType.SPIDER, "PREDA", "move_motors sensor_ir0")]
        [InlineData(RobotType.GUARDIAN, "", "move_motors nipper_motors sensor_ir0 sensor_ir1 sensor_touch")]
        [InlineData(RobotType.GUARDIAN, "GUARDIAN", "move_motors nipper_motors sensor_ir0 sensor_touch")]
        [InlineData(RobotType.GUARDIAN, "SENTINEL", "move_motors sensor_ir0 sensor_ir1")]
        [InlineData(RobotType.FREE, "", "generic_motors sensor_ir0 sensor_ir1 sensor_touch")]
        public void PanelsMatchTheRobotAndVariant(RobotType robot, string variant, string shown)
        {
            using var run = Remote(robot, variant);
            string[] panels = { "move_motors", "generic_motors", "nipper_motors", "sensor_ir0", "sensor_ir1", "sensor_touch" };
            // Names of the active panels, joined in the fixed order of the panels array.
            Assert.Equal(shown, string.Join(" ", panels.Where(p => GameRun.Find("controls").transform.Find(p).gameObject.activeSelf)));
        }

        [Fact]
        public void PredaDrivesReversed()
        {
            using var run = Remote(RobotType.SPIDER, "PREDA");
            // PREDA's up drives both motors the opposite way from the Explorer's up.
            Assert.StartsWith("robot: motors 0=FORWARD 100% 2.50s 1=BACKWARD 100% 2.50s", Motors(run.Do("click up"))[0]);
        }

        [Fact]
        public void GripperOpensClosesAndStops()
        {
            using var run = Remote(RobotType.SPIDER);
            string[] open = Motors(run.Do("click gripper_open"));
            // A click is a press and a release, so the gripper runs forward and then brakes.
            Assert.EndsWith("2=FORWARD 100% 2.50s", open[0]);
            Assert.EndsWith("2=BRAKE 0% 2.50s", open[1]);
            Assert.EndsWith("2=BACKWARD 100% 2.50s", Motors(run.Do("press gripper_close"))[0]);
        }

        [Fact]
        public void SingleMotorRunsAndStops()
        {
            using var run = Remote(RobotType.FREE);
            string[] m = Motors(run.Do("press motor_2_forward", "release motor_2_forward"));
            Assert.EndsWith("2=FORWARD 100% 2.50s", m[0]);
            Assert.EndsWith("2=BRAKE 0% 2.50s", m[1]);
        }

        [Fact]
        public void DisconnectedButtonsDoNotAct()
        {
            using var run = Remote(RobotType.EXPLORER);
            run.Do("click switch_ble_on", "wait 0.5");
            // While disconnected, clicking a control logs "not interactable" and sends nothing.
            Assert.Contains("error: 'up' is not interactable", run.Do("click up"));
            // Presses, releases and the play button send no robot line either.
            Assert.DoesNotContain(run.Do("press up_left", "release up_left", "click btn_play"), l => l.StartsWith("robot:"));
        }

        [Fact]
        public void ChosenSoundPlays()
        {
            using var run = Remote(RobotType.EXPLORER);
            SoundSource s = SoundCollector.singleton().GetAllSoundSorecs().Last();
            // Typing the sound's short name into dp_sound selects it, and play sends its id.
            Assert.Contains("robot: sound " + s.id, run.Do("type dp_sound " + s.short_name, "click btn_play"));
        }

        [Fact]
        public void SensorLightsFollowTheReadings()
        {
            using var run = Remote(RobotType.GUARDIAN);
            GameObject ir = Light("sensor_ir0"), touch = Light("sensor_touch");
            // Both lights start off before any reading arrives.
            Assert.False(ir.activeSelf || touch.activeSelf);
            run.Do("robot ir1 900 300", "robot touch 1", "wait 1");
            Assert.True(ir.activeSelf && touch.activeSelf);
            run.Do("robot ir1 350 300", "robot touch 0", "wait 1");
            // The lights switch off again when the readings change back.
            Assert.False(ir.activeSelf || touch.activeSelf);
        }

        [Fact]
        public void PhotoSavesAFileIntoTheGallery()
        {
            using var run = Remote(RobotType.EXPLORER);
            var lines = run.Do("click btn_switch_camera", "click btn_photo");
            // The photo writes exactly one file into Gallery/MyImages, and the media scanner line
            // names that same file.
            string file = Directory.GetFiles(Path.Combine(run.dataPath, "Gallery", "MyImages")).Single();
            Assert.Contains("media scanner: indexed " + file, lines);
            Assert.Contains(lines, l => l.StartsWith("popup: ACQUISIZIONE FOTO"));
            Assert.True(GameRun.Find("controls").activeSelf);
        }

        [Fact]
        public void VideoCountsDownRefusesToLeaveAndStopsByItself()
        {
            using var run = Remote(RobotType.EXPLORER);
            run.Do("click btn_switch_camera", "click btn_video", "wait 3");
            // After 3 s of recording the countdown shows 7, so it reaches zero 10 s after
            // starting.
            Assert.Equal("7", GameRun.Find("countdown/seconds").GetComponent<UnityEngine.UI.Text>().text);
            // back is refused while recording, and the scene stays loaded.
            run.Do("click back", "wait 1");
            Assert.Equal("scenes/RemoteController", EngineHost.activeScene);
            // 3 + 1 + 6.5 = 10.5 s have passed, beyond the 10 s countdown, so the recording
            // stopped by itself and saved one .mp4.
            var lines = run.Do("wait 6.5");
            Assert.Single(Directory.GetFiles(Path.Combine(run.dataPath, "Gallery"), "*.mp4"));
            Assert.Contains(lines, l => l.StartsWith("popup: ACQUISIZIONE VIDEO"));
            // Once the popup is dismissed, back leaves for the main menu.
            run.Do("click popup_ok", "click back", "wait 1");
            Assert.Equal("scenes/MainMenu", EngineHost.activeScene);
        }
    }
}
