/*
 * Drives the robot activities and the BLE test screen through GameRun commands. It checks the
 * scene, the on-screen log text and the robot lines the host prints. Start opens an activity after
 * optional setup commands, and Log reads the log label. Steps reduces the printed "robot: " lines
 * to a sequence of motor and sound commands without durations, which the tests compare against
 * fixed lists. Each test owns its run inside a using, so the engine is reset on disposal, and each
 * test except StartActivity-less helpers ends by asserting that the host recorded no errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class ActivityTests
    {
        // Opens activity n from the TESTBLE screen (after the setup commands) and starts it.
        static GameRun Start(int n, params string[] setup)
        {
            // Every activity run begins on TESTBLE, whose activity_N buttons open the activity
            // screen.
            GameRun run = new GameRun("TESTBLE");
            run.Do(setup);
            // Setup commands run before the activity is opened, so readings they set are already
            // present when it starts; the one-second wait lets the activity screen load before
            // StartActivity is clicked.
            run.Do("click activity_" + n, "wait 1", "click StartActivity");
            return run;
        }

        static string Log()
        {
            // Reads the Text of the object named "log", which the activities set to their current
            // state, such as "StartActivity" or "FINE".
            return GameRun.Find("log").GetComponent<Text>().text;
        }

        // The robot's motor and sound lines with the step lengths left out, repeats merged.
        static List<string> Steps(IEnumerable<string> lines)
        {
            List<string> steps = new List<string>();
            // Only lines with the "robot: " prefix count; scene, popup and other printed output is
            // ignored.
            foreach (string l in lines.Where(l => l.StartsWith("robot: ")))
            {
                // Drops the 7-character prefix and every " <digits>.<digits>s" token, so a line
                // carrying " 0.50s" compares equal whatever the step lasted.
                string s = Regex.Replace(l.Substring(7), @" \d+\.\d+s", "");
                // Only consecutive duplicates are merged; a command that comes back after a
                // different one is kept, which is why "sound 2" and the brake line each appear
                // twice in the timed sequence.
                if (steps.Count == 0 || steps[steps.Count - 1] != s)
                    steps.Add(s);
            }
            return steps;
        }

        /// <summary>
        /// scale is the factor by which the flow image's parent is sized relative to the sprite's
        /// pixel rect for that activity.
        /// </summary>
        [Theory]
        [InlineData(1, 1f)]
        [InlineData(2, 1.15f)]
        [InlineData(10, 1.6f)]
        public void StartShowsTheFlowAndStopLeavesForTheMenu(int n, float scale)
        {
            using GameRun run = new GameRun("TESTBLE");
            // Clicking the activity only opens the ATTIVITA scene; nothing is sent to the robot
            // until StartActivity.
            run.Do("click activity_" + n, "wait 0.5");
            Assert.Equal("ATTIVITA", EngineHost.activeScene);
            Image flow = GameRun.Find("flow").GetComponent<Image>();
            Rect sprite = flow.sprite.rect;
            Assert.Equal("Activity" + n, flow.sprite.name);
            // For example, a 400×300 sprite with scale 1.15 must give the parent a sizeDelta of
            // 460×345.
            Assert.Equal(new Vector2(sprite.width, sprite.height) * scale, ((RectTransform)flow.transform.parent).sizeDelta);

            // Starting must send at least one motors command and set the log to "StartActivity".
            List<string> lines = run.Do("click StartActivity");
            Assert.Contains(lines, l => l.StartsWith("robot: motors"));
            Assert.Equal("StartActivity", Log());

            // Stopping must destroy the ACTIVITY object and load scenes/MainMenu within half a
            // second.
            lines = run.Do("click StopActivity", "wait 0.5");
            Assert.Null(GameObject.Find("ACTIVITY"));
            Assert.Contains("scene: scenes/MainMenu", lines);
            Assert.Empty(EngineHost.errors);
        }

        [Fact]
        public void TimedStepsRunInOrderAndEnd()
        {
            using GameRun run = Start(2);
            // The two waits bracket the end: FINE must not be shown 20.5 s after StartActivity,
            // and it must be shown by 22 s.
            run.Do("wait 20.5");
            Assert.NotEqual("FINE", Log());
            run.Do("wait 1.5");
            Assert.Equal("FINE", Log());
            // The whole run's robot lines, once merged, must match these twelve steps in this
            // exact order.
            Assert.Equal(new[]
            {
                "motors 0=BACKWARD 100% 1=FORWARD 100% 2=BACKWARD 0%",
                "sound 2",
                "motors 0=BRAKE 0% 1=BRAKE 0% 2=BRAKE 0%",
                "motors 0=FORWARD 70% 1=BACKWARD 70% 2=BACKWARD 0%",
                "motors 0=FORWARD 100% 1=FORWARD 100% 2=BACKWARD 0%",
                "motors 0=BACKWARD 100% 1=BACKWARD 100% 2=BACKWARD 0%",
                "motors 0=FORWARD 100% 1=FORWARD 100% 2=BACKWARD 0%",
                "sound 2",
                "motors 0=BRAKE 0% 1=BRAKE 0% 2=BRAKE 0%",
                "motors 0=BACKWARD 100% 1=FORWARD 40% 2=BACKWARD 0%",
                "motors 0=BRAKE 0% 1=BRAKE 0% 2=BRAKE 0%",
                "sound 1",
            }, Steps(run.lines));
            Assert.Empty(EngineHost.errors);
        }

        // Each waits for its reading (nothing moves the wheels before it), then reacts. The game's
        // IR sensor 0 is the robot's sensor 1.
        [Theory]
        [InlineData(3, "", "robot ir1 1000 300", "VISTO! SCAPPO!", "motors 0=BACKWARD 100% 1=FORWARD 100% 2=BACKWARD 0%")]
        [InlineData(4, "", "robot ir1 1000 300", "VISTO! INSEGUO!", "motors 0=BACKWARD 100% 1=FORWARD 100% 2=FORWARD 80%")]
        [InlineData(6, "", "robot ir1 1000 300", "VISTO! AVANZO!", "motors 0=BACKWARD 100% 1=FORWARD 100% 2=BACKWARD 0%")]
        [InlineData(8, "robot touch 1", "robot ir1 1000 300;wait 1;robot touch 0", "ALLARME!!!!", "motors 0=BACKWARD 0% 1=BACKWARD 0% 2=FORWARD 100%")]
        [InlineData(8, "robot touch 1", "robot touch 0", "StartActivity", "motors 0=BRAKE 0% 1=BRAKE 0% 2=BRAKE 0%")]
        [InlineData(9, "", "robot ir1 1000 300", "VISTO! AVANZO!", "motors 0=BACKWARD 100% 1=FORWARD 100% 2=BACKWARD 0%")]
        [InlineData(10, "", "robot ir0 1000 300", "AVANZO!", "motors 0=BACKWARD 100% 1=FORWARD 100% 2=BACKWARD 0%")]
        public void WaitsForItsReading(int n, string setup, string trigger, string log, string step)
        {
            using GameRun run = Start(n, setup.Split(';'));
            // Before the trigger, the sensor the activity does not watch gets a 1000/300 reading,
            // using ir1 for activity 10 and ir0 otherwise. For 2 s the reaction must not appear
            // and the log must stay "StartActivity".
            List<string> before = run.Do("robot " + (n == 10 ? "ir1" : "ir0") + " 1000 300", "wait 2");
            Assert.DoesNotContain(step, Steps(before));
            Assert.Equal("StartActivity", Log());
            // A trigger may hold several commands separated by ';'; for example, activity 8
            // releases the touch sensor a second after the reading. The reaction then gets 1.2 s
            // to appear.
            List<string> after = run.Do(trigger.Split(';').Concat(new[] { "wait 1.2" }).ToArray());
            // Only the start of the log text is compared with the expected message.
            Assert.StartsWith(log, Log());
            Assert.Contains(step, Steps(after));
            Assert.Empty(EngineHost.errors);
        }

        // Seen on the right (game sensor 0) it turns right, on the left it turns left.
        [Theory]
        [InlineData("robot ir1 1000 300", "motors 0=BACKWARD 100% 1=BACKWARD 100% 2=BACKWARD 0%")]
        [InlineData("robot ir0 1000 300", "motors 0=FORWARD 100% 1=FORWARD 100% 2=BACKWARD 0%")]
        public void AvoiderTurnsAwayFromWhatItSees(string reading, string turn)
        {
            using GameRun run = Start(7);
            // Activity 7 runs a second before the reading. The first merged step printed in these
            // 2.5 s must already be the turn.
            Assert.Equal(turn, Steps(run.Do("wait 1", reading, "wait 1.5"))[0]);
            Assert.Empty(EngineHost.errors);
        }

        // Started on white (ON-OFF 800), a drop to 300 under a sensor turns towards that side
        // until it reads white again.
        [Theory]
        [InlineData("ir1", "motors 0=FORWARD 100% 1=FORWARD 100% 2=BACKWARD 0%")]
        [InlineData("ir0", "motors 0=BACKWARD 100% 1=BACKWARD 100% 2=BACKWARD 0%")]
        public void LineFollowerTurnsOnBlack(string sensor, string turn)
        {
            // This is the straight-ahead command of activity 5, expected both before the dark
            // reading and after it ends.
            const string FORWARD = "motors 0=BACKWARD 100% 1=FORWARD 100% 2=BACKWARD 0%";
            using GameRun run = Start(5, "robot ir0 1100 300", "robot ir1 1100 300", "wait 1");
            // Each assertion sees only the lines printed during its own 1.5 s, so each phase must
            // produce exactly one distinct command.
            Assert.Equal(new[] { FORWARD }, Steps(run.Do("wait 1.5")));
            // Lowering that sensor's on value from 1100 to 600 must switch the robot to the turn
            // alone.
            Assert.Equal(new[] { turn }, Steps(run.Do("robot " + sensor + " 600 300", "wait 1.5")));
            // Raising it back to 1100 must return the robot to FORWARD with no other step in
            // between.
            Assert.Equal(new[] { FORWARD }, Steps(run.Do("robot " + sensor + " 1100 300", "wait 1.5")));
            Assert.Empty(EngineHost.errors);
        }

        [Fact]
        public void TestScreenDrivesPlaysAndReads()
        {
            using GameRun run = new GameRun("TESTBLE");
            // The four drive buttons run motors 0 and 1 at 100%, only their directions differ, and
            // motor 2 stays FORWARD 100%.
            Assert.Equal(new[] { "motors 0=BACKWARD 100% 1=FORWARD 100% 2=FORWARD 100%" }, Steps(run.Do("click MotorsAvantiTutta")));
            Assert.Equal(new[] { "motors 0=FORWARD 100% 1=BACKWARD 100% 2=FORWARD 100%" }, Steps(run.Do("click MotorsIndietroTutta")));
            Assert.Equal(new[] { "motors 0=BACKWARD 100% 1=BACKWARD 100% 2=FORWARD 100%" }, Steps(run.Do("click MotorsDestraTutta")));
            Assert.Equal(new[] { "motors 0=FORWARD 100% 1=FORWARD 100% 2=FORWARD 100%" }, Steps(run.Do("click MotorsSinistraTutta")));
            Assert.Equal(new[] { "motors 0=BRAKE 0% 1=BRAKE 0% 2=BRAKE 0%" }, Steps(run.Do("click MotorsStop")));
            // sound_stop prints "sound stop" after the played sound.
            Assert.Equal(new[] { "sound 2", "sound stop" }, Steps(run.Do("click sound_2", "click sound_stop")));

            // After 1.1 s the label shows ON, OFF and their difference for each sensor: 1000 - 300
            // = 700 on SENSOR1 and 350 - 300 = 50 on SENSOR2.
            run.Do("robot ir0 1000 300", "robot touch 1", "wait 1.1");
            Assert.Equal("SENSOR1 ON: 1000 - OFF: 300 - DIFF: 700\nSENSOR2 ON: 350 - OFF: 300 - DIFF: 50\nTOUCH True",
                GameRun.Find("sensorsValues").GetComponent<Text>().text);

            // Toggling the BLE connection directly, followed by half a second, must hide the
            // screen's buttons object.
            RobotControllerBLE.ToggleConnection();
            run.Do("wait 0.5");
            Assert.False(UnityEngine.Object.FindObjectOfType<TESTBLE>().buttons.activeSelf);
            Assert.Empty(EngineHost.errors);
        }
    }
}
