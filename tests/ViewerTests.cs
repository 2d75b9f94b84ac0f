/*
 * Drives the model viewer, which builds a robot step by step. Tests either reach it from the menu
 * or start in it with EXPLORER chosen, then press next, previous, replay, play, stop or restart,
 * or drag the slider. After each action they check which pieces are shown and at rest, the
 * slider's step value, the camera pose and any popup logged. Finishing the last step of a part
 * sets its pieces aside with a popup before the next part begins.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class ViewerTests
    {
        // EXPLORER: part 0 = steps 1-3 (chassis, motors, wheels), part 1 = steps 4-5 (board, IR sensor).
        static GameRun Viewer()
        {
            // Set before the run starts so that the viewer opens on the EXPLORER model.
            LoaderModelTimeline.MODEL_SELECTED = "EXPLORER";
            return new GameRun("TIMELINE/Viewer");
        }

        static Transform Piece(string name)
        {
            // Transform.Find with a plain name searches only the direct children of Model.
            return GameRun.Find("Model").transform.Find(name);
        }

        static bool InPlace(string name, Vector3 pos)
        {
            Transform t = Piece(name);
            // A piece counts as placed when it is active, within 0.001 of its local position and
            // at a scale of exactly one, so a piece still moving or scaling in fails.
            return t.gameObject.activeSelf && (t.localPosition - pos).magnitude < 1e-3f && t.localScale == Vector3.one;
        }

        static float Step()
        {
            return GameRun.Find("slider").GetComponent<Slider>().value;
        }

        static void AssertCamera(Vector3 pos, Vector3 rot)
        {
            Transform c = GameRun.Find("Camera").transform;
            Assert.True((c.position - pos).magnitude < 1e-3f, "camera at " + c.position);
            // Only the forward direction is compared, to within 0.1 degree, so a roll about the
            // view axis would still pass.
            Assert.True(Vector3.Angle(c.rotation * Vector3.forward, Quaternion.Euler(rot) * Vector3.forward) < 0.1f, "camera turned " + c.eulerAngles);
        }

        [Fact]
        public void BuildFromTheMenuLoadsUnderTheOverlayThenShowsTheHudAndBackReturns()
        {
            using GameRun run = new GameRun();
            run.Do("click BUILD", "wait 1", "click sel robot_0", "wait 1", "click select_A");
            List<float> progress = new List<float>();
            // Waits in 0.02 s steps, at most 100 of them, until the viewer scene is active and the
            // Loading overlay is gone, recording the bar each time the overlay is present.
            for (int i = 0; i < 100 && (EngineHost.activeScene != "TIMELINE/Viewer" || GameObject.Find("Loading") != null); i++)
            {
                if (GameObject.Find("Loading") != null)
                    progress.Add(GameRun.Find("loading_bar").GetComponent<Slider>().value);
                run.Do("wait 0.02");
            }
            // Requires more than two readings, the last one below 1, and none lower than the
            // reading before it.
            Assert.True(progress.Count > 2 && progress.Last() < 1f && progress.Zip(progress.Skip(1), (a, b) => a <= b).All(x => x));
            Assert.Equal(1f, LoaderModelTimeline.loadingProgress);
            Assert.True(GameRun.Find("HUD").activeSelf);
            Assert.Equal(5, GameRun.Find("Model").GetComponent<LoaderModelTimeline>().steps_num);
            // Before any step, the camera sits at the overview pose, the same pose that restart
            // returns to.
            AssertCamera(new Vector3(0, 8, -14), new Vector3(30, 0, 0));

            run.Do("click back", "wait 1");
            Assert.Equal("scenes/MainMenu", EngineHost.activeScene);
            Assert.Empty(EngineHost.errors);
        }

        [Fact]
        public void NextPreviousReplayAndTheSliderPlaceThePiecesAndTheCamera()
        {
            using GameRun run = Viewer();
            run.Do("click btn_next", "wait 3");
            Assert.True(InPlace("chassis", Vector3.zero));
            Assert.False(Piece("motor_l").gameObject.activeSelf);
            AssertCamera(new Vector3(0, 5, -8), new Vector3(30, 0, 0));
            Assert.Equal("1/5", GameRun.Find("txt_step").GetComponent<Text>().text);
            Assert.Equal("Chassis", GameRun.Find("txt_piece").GetComponent<Text>().text);

            run.Do("click btn_next", "wait 3");
            Assert.True(InPlace("motor_l", new Vector3(-1, 0, 0)) && InPlace("motor_r", new Vector3(1, 0, 0)));
            AssertCamera(new Vector3(-4, 4, -7), new Vector3(25, 30, 0));

            run.Do("click btn_replay");
            // Replay starts the step's animation over, so motor_l is first seen away from its
            // resting x of -1.
            Assert.True(Piece("motor_l").localPosition.x < -1.5f);
            run.Do("wait 3");
            Assert.True(InPlace("motor_l", new Vector3(-1, 0, 0)));

            run.Do("click btn_prev", "wait 3");
            Assert.Equal(1f, Step());
            Assert.False(Piece("motor_l").gameObject.activeSelf);
            AssertCamera(new Vector3(0, 5, -8), new Vector3(30, 0, 0));

            // The slider runs 0..5 over 1200 px centred at x 960: x 1080 is step 3.
            run.Do("drag slider 1080 130", "wait 3");
            Assert.Equal(3f, Step());
            Assert.True(InPlace("chassis", Vector3.zero) && InPlace("motor_r", new Vector3(1, 0, 0)) && InPlace("wheel_r", new Vector3(2, 0, 0)));
            // Step 3 adds wheel_r and moves the camera to the right side, mirroring step 2's pose.
            AssertCamera(new Vector3(4, 4, -7), new Vector3(25, -30, 0));
            Assert.Empty(EngineHost.errors);
        }

        [Fact]
        public void FinishingAPartSetsItAsideWithItsPopupThenTheNextPartStarts()
        {
            using GameRun run = Viewer();
            run.Do("click btn_next", "wait 3", "click btn_next", "wait 3", "click btn_next", "wait 3");
            Assert.True(InPlace("wheel_l", new Vector3(-2, 0, 0)));

            // Next after the part's last step shows the part popup, hides its pieces and leaves
            // the slider at 3.
            List<string> lines = run.Do("click btn_next", "wait 2");
            Assert.Contains("popup: BLOCCO COMPLETATO | Tieni da parte questo blocco, ti servirà in seguito.", lines);
            Assert.False(Piece("chassis").gameObject.activeSelf || Piece("wheel_l").gameObject.activeSelf);
            Assert.Equal(3f, Step());

            // Replay brings the finished part back; next sets it aside again
            run.Do("click btn_replay", "wait 3");
            Assert.True(InPlace("chassis", Vector3.zero) && InPlace("wheel_l", new Vector3(-2, 0, 0)));
            // The first next sets the part aside again; the second moves to step 4 and places the
            // board.
            run.Do("click btn_next", "wait 2", "click btn_next", "wait 3");
            Assert.Equal(4f, Step());
            Assert.True(InPlace("board", new Vector3(0, 1, 0)));
            Assert.False(Piece("chassis").gameObject.activeSelf);
            AssertCamera(new Vector3(0, 6, -7), new Vector3(40, 0, 0));

            // Back into the first part: no fading, the first part again
            run.Do("click btn_prev", "wait 3");
            Assert.Equal(3f, Step());
            Assert.True(InPlace("chassis", Vector3.zero) && InPlace("wheel_l", new Vector3(-2, 0, 0)));
            Assert.False(Piece("board").gameObject.activeSelf);
            Assert.Empty(EngineHost.errors);
        }

        [Fact]
        public void PlayRunsTheStepsStopHaltsAndPlayWorksAgainAfterRestart()
        {
            using GameRun run = Viewer();
            run.Do("click btn_play", "wait 1.5");
            Assert.True(GameRun.Find("btn_stop").activeSelf);
            // Within 1.5 s, play has reached at least step 2.
            Assert.True(Step() >= 2f);
            run.Do("click btn_stop", "wait 2");
            float stopped = Step();
            run.Do("wait 2");
            // Two more seconds after stopping leave the slider where it was.
            Assert.Equal(stopped, Step());
            Assert.True(GameRun.Find("btn_play").activeSelf);

            run.Do("click btn_restart", "wait 2");
            // Restart returns to step 0 with nothing built and the camera at the overview pose.
            Assert.Equal(0f, Step());
            Assert.False(Piece("chassis").gameObject.activeSelf);
            AssertCamera(new Vector3(0, 8, -14), new Vector3(30, 0, 0));

            // Playing from step 0 reaches the last step within five seconds and logs the
            // completion popup.
            List<string> lines = run.Do("click btn_play", "wait 5");
            Assert.Equal(5f, Step());
            Assert.Contains("popup: ROBOT COMPLETE | Your robot is ready: switch it on and program it!", lines);
            Assert.True(InPlace("ir_sensor", new Vector3(0, 1, -1)));
            Assert.Empty(EngineHost.errors);
        }

        [Fact]
        public void PlayFromTheLastStepOfAPartShowsAndFramesTheNextStep()
        {
            using GameRun run = Viewer();
            // Play from the end of part 0 moves to step 4 within 1.1 s. The board is still above
            // its resting y of 1, caught while moving in, and part 0's pieces are already hidden.
            run.Do("click btn_next", "wait 3", "click btn_next", "wait 3", "click btn_next", "wait 3", "click btn_play", "wait 1.1");
            Assert.Equal(4f, Step());
            Assert.True(Piece("board").gameObject.activeSelf && Piece("board").localPosition.y > 1.5f);
            Assert.False(Piece("chassis").gameObject.activeSelf || Piece("wheel_l").gameObject.activeSelf);
            AssertCamera(new Vector3(0, 6, -8), new Vector3(40, 0, 0));
        }
    }
}
