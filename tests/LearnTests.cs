/*
 * Drives the game through GameRun, whose Do plays text steps (click, drag, type, wait, key) and
 * returns the log lines they produced, to check the guided tutorial of one learn activity. Each
 * test opens the activity through RobotDance and then follows, breaks, skips or leaves the
 * tutorial. It checks popup lines, the block grid, the links and what reached the robot. REST
 * holds the remaining tutorial steps in order, so a test can take or skip a slice of it to stop at
 * a chosen step. Every test disposes its run through a using declaration and ends by asserting
 * that EngineHost.errors is empty.
 */
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Learn mode: LEARN, the Explorer, "Robot dance" (activity_2): a turn left and a 1 s timer
    /// linked from the start, then a turn right and a 1 s timer linked from the first timer.
    /// </summary>
    public class LearnTests
    {
        /// <summary>
        /// Closes the open popup. An open popup covers other controls (MenuTests shows the "covered
        /// by" error), so most steps after a tutorial hint begin with OK.
        /// </summary>
        const string OK = "click popup_ok";

        /// <summary>
        /// Opens LEARN, picks robot_0 and entry B, and waits half a second for the editor to
        /// appear. The caller owns the returned run and must dispose it.
        /// </summary>
        static GameRun RobotDance()
        {
            // Not disposed here because the caller's using declaration ends the run.
            GameRun run = new GameRun();
            // robot_0 is the Explorer, as MenuTests.CloseAndBack asserts, and entry B is the
            // activity named in the class summary.
            run.Do("click LEARN", "click sel robot_0", "click select_B", "wait 0.5");
            return run;
        }

        // The steps after the first block, as a child follows them.
        static readonly string[] REST =
        {
            OK, "click gb_start_0_3/out", "click gb_turn_2_3/in", OK,
            "click tab_flow", "drag ConditionButton " + GameRun.Cell(3, 3), OK, "click controller_timer", "type gb_condition_3_3/input_timer 1", OK,
            "click tab_green", "drag ActionoTurn " + GameRun.Cell(5, 3), OK, "click turn_right", OK,
            "click gb_condition_3_3/out", "click gb_turn_5_3/in", OK,
            "click tab_flow", "drag ConditionButton " + GameRun.Cell(6, 3), OK, "click controller_timer", "type gb_condition_6_3/input_timer 1",
        };

        [Fact]
        public void ATutorialFollowedToItsEndRunsOnTheRobot()
        {
            using GameRun run = RobotDance();
            // The first hint arrives while the activity opens. Skip is offered from the start, and
            // play stays hidden until the program is complete.
            Assert.Contains("popup: TUTORIAL | In the green tab, pull a TURN block onto the glowing cell.", run.lines);
            Assert.Equal("ROBOT DANCE", GameRun.Find("header_title").GetComponent<UnityEngine.UI.Text>().text);
            Assert.True(GameRun.Find("tutorial_skip").activeInHierarchy);
            Assert.False(Object.FindObjectOfType<GUI_Crea>().play.gameObject.activeInHierarchy);

            // OK dismisses the opening hint. Cell (2,3) is the glowing cell the hint refers to, so
            // the drag is accepted and the next hint asks for a direction.
            Assert.Contains("popup: TUTORIAL | Choose left.", run.Do(OK, "drag ActionoTurn " + GameRun.Cell(2, 3)));
            Assert.Contains("popup: TUTORIAL | Join the blinking dots: tap one, then the other.", run.Do(OK, "click turn_left"));

            // The timer's default gets no hint; a wrong value typed gets the one to write; the right
            // one ends the step.
            Assert.DoesNotContain(run.Do(REST.Take(8).ToArray()), l => l.Contains("Write this number"));
            // Typing 5 is the wrong value, so the tutorial answers with the value it expects.
            Assert.Contains("popup: TUTORIAL | Write this number in the box: 1", run.Do("type gb_condition_3_3/input_timer 5"));
            Assert.Contains("popup: TUTORIAL | In the green tab, pull a TURN block onto the glowing cell.", run.Do(OK, "type gb_condition_3_3/input_timer 1"));

            // Skip(9) resumes at the OK that closes the TURN hint, because REST[8], the typed 1,
            // was already played just above.
            var end = run.Do(REST.Skip(9).ToArray());
            Assert.Contains("popup: TUTORIAL | Well done, the program is complete! Connect the robot and press Play.", end);
            Assert.True(GameRun.Find("play").activeInHierarchy);
            // Completing the last step switches the tutorial off as well as revealing play.
            Assert.False(TutorialManager.isActive);

            // OK closes the completion popup. Three seconds cover both turns and their 1 s timers.
            var ran = run.Do(OK, "click play", "wait 3");
            // The left turn drives motor 0 backward, and the right turn drives it forward.
            Assert.Contains(ran, l => l.StartsWith("robot: motors 0=BACKWARD"));
            Assert.Contains(ran, l => l.StartsWith("robot: motors 0=FORWARD"));
            // The run ends with a "sound stop" line, so stop lines are excluded to find the last
            // sound actually played.
            Assert.Equal("robot: sound 18", ran.Last(l => l.StartsWith("robot: sound") && l != "robot: sound stop"));
            Assert.Empty(EngineHost.errors);
        }

        [Fact]
        public void AWrongBlockCellOrLinkIsRefusedWithAHint()
        {
            using GameRun run = RobotDance();
            // Only the opening hint is dismissed, so the next drag is checked against the first
            // step.
            run.Do(OK);
            // Right cell, wrong block: refused.
            Assert.Contains("popup: TUTORIAL | Not this block or not this cell: look at the glowing cell.", run.Do("drag ActionoMove " + GameRun.Cell(2, 3)));
            // Right block, wrong cell: refused with the same hint.
            Assert.Contains("popup: TUTORIAL | Not this block or not this cell: look at the glowing cell.", run.Do(OK, "drag ActionoTurn " + GameRun.Cell(4, 4)));
            Assert.Null(GameRun.At(2, 3));
            Assert.Null(GameRun.At(4, 4));
            // A refused drag also leaves no block held, so nothing is left in the middle of being
            // dragged.
            Assert.Null(Block.s_current_block);

            run.Do(OK, "drag ActionoTurn " + GameRun.Cell(2, 3), OK, "click turn_left", OK);
            // Joining the turn's own out to its in is not the blinking pair, so no link is kept.
            Assert.Contains("popup: TUTORIAL | Not this link: join the two blinking dots.", run.Do("click gb_turn_2_3/out", "click gb_turn_2_3/in"));
            Assert.Empty(LinkManager.activeLinks);
            run.Do(OK, "click gb_start_0_3/out", "click gb_turn_2_3/in", OK);
            // After the correct link, the start's first successor is the turn block itself.
            Assert.Same(GameRun.At(2, 3), GameRun.At(0, 3).GetNext()[0]);

            // A block refused between the two takes neither the link nor the start's successor.
            run.Do("drag ActionoTurn " + GameRun.Cell(1, 3), OK);
            Assert.Null(GameRun.At(1, 3));
            // The single link left is the one from start to turn.
            Assert.Single(LinkManager.activeLinks);
            Assert.Same(GameRun.At(2, 3), GameRun.At(0, 3).GetNext()[0]);
            Assert.Empty(EngineHost.errors);
        }

        [Fact]
        public void SkipBuildsTheRestAndThePaletteIsClosed()
        {
            using GameRun run = RobotDance();
            // Skip is pressed with only the first block placed, so everything from the link onward
            // is built by the skip itself.
            run.Do(OK, "drag ActionoTurn " + GameRun.Cell(2, 3), OK, "click tutorial_skip");
            // The block names carry their cells, and the list follows the order of the tutorial's
            // steps.
            Assert.Equal(new[] { "gb_start_0_3", "gb_turn_2_3", "gb_condition_3_3", "gb_turn_5_3", "gb_condition_6_3" }, BlockGrid.instance.blockList.Select(b => b.name));
            // Two links, matching the two out/in pairs that REST joins.
            Assert.Equal(2, LinkManager.activeLinks.Count);
            Assert.Equal(StateGraphicBlock.PLACED, GameRun.At(2, 3).GetComponent<GraphicBlock>()._actual_state);
            // The skip button inside the tutorial popup is hidden once there is nothing left to
            // skip.
            Assert.False(SystemPopup.current._button_tutorial.transform.Find("tutorial_skip").gameObject.activeSelf);
            Assert.True(GameRun.Find("play").activeInHierarchy);

            // After the tutorial, palette drags are answered with the end message instead of
            // adding a block.
            Assert.Contains("popup: TUTORIAL | Tutorial terminato. Passa alla modalità CREA se vuoi costruire uno schema nuovo", run.Do(OK, "drag ActionoTurn " + GameRun.Cell(4, 5)));
            Assert.Contains("robot: sound 18", run.Do(OK, "click play", "wait 3"));
            // A long press and a drag on a placed block still leave five blocks, so the grid
            // neither gains nor loses one.
            run.Do("press gb_turn_5_3", "wait 0.6", "drag gb_turn_5_3 " + GameRun.Cell(5, 5));
            Assert.Equal(5, BlockGrid.instance.blockList.Count);
            Assert.Empty(EngineHost.errors);
        }

        [Fact]
        public void BackLeavesUnsavedAndMakeIsFreeAgain()
        {
            using GameRun run = RobotDance();
            // Skip builds the program, and back leaves the activity. Leaving writes no .lab file
            // into dataPath.
            run.Do(OK, "click tutorial_skip", OK, "click tutorial_back", "wait 0.3");
            Assert.Empty(Directory.GetFiles(run.dataPath, "*.lab"));

            // Opening MAKE right after the tutorial shows no tutorial popup.
            var make = run.Do("click MAKE", "click sel robot_0", "click select_B", "wait 0.5");
            Assert.DoesNotContain(make, l => l.StartsWith("popup: TUTORIAL"));

            Assert.False(SystemPopup.current._button_tutorial.activeSelf);
            // In the free editor no OK is needed between steps, because no hint popups appear.
            run.Do("drag ActionoTurn " + GameRun.Cell(1, 3), "click turn_left", "click tab_flow", "drag ConditionButton " + GameRun.Cell(2, 3), "click controller_timer", "type gb_condition_2_3/input_timer 1");
            // Three blocks: the start plus the two placed here.
            Assert.Equal(3, BlockGrid.instance.blockList.Count);
            var ran = run.Do("click play", "wait 2");
            Assert.Contains(ran, l => l.StartsWith("robot: motors 0=BACKWARD"));
            // Sound 18 came from the tutorial program and does not play in the free editor's run.
            Assert.DoesNotContain("robot: sound 18", ran);
            Assert.Empty(EngineHost.errors);
        }

        [Fact]
        public void CtrlTWritesTheGuideAsJson()
        {
            using GameRun run = new GameRun().Editor("SCOUT");
            // Ctrl+T writes the current program as a guide named newTutorial.tut in dataPath. With
            // only the start block, its steps array is empty.
            run.Do("key LeftControl+T", "wait 0.2");
            using (JsonDocument empty = JsonDocument.Parse(File.ReadAllText(Path.Combine(run.dataPath, "newTutorial.tut"))))
                Assert.Empty(empty.RootElement.GetProperty("steps").EnumerateArray());

            // The direction and speed clicks are made before the link, and the second Ctrl+T
            // overwrites the same file.
            run.Do("drag ActionoMove " + GameRun.Cell(2, 3), "click move_up", "click speed_2", "click gb_start_0_3/out", "click gb_move_2_3/in", "key LeftControl+T", "wait 0.2");

            using JsonDocument guide = JsonDocument.Parse(File.ReadAllText(Path.Combine(run.dataPath, "newTutorial.tut")));
            // Only the "what" of each step is compared. The option clicks produce no steps of
            // their own, leaving the block and then the link.
            Assert.Equal(new[] { "BLOCK gb_move", "LINK from gb_start to gb_move" },
                guide.RootElement.GetProperty("steps").EnumerateArray().Select(s => s.GetProperty("what").GetString()));
            Assert.Empty(EngineHost.errors);
        }
    }
}
