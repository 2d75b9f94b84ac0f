/*
 * Checks the logic engine that runs a block program, in three ways: programs built into the
 * testlogic scene and started by its StartScheme button, chains of logic components built directly
 * in code and started through LogicBlockManager, and programs placed in the editor and run with
 * play. Robot readings are set by "robot ..." steps before or during a run. Results are read from
 * the log lines GameRun returns, above all the "robot: motors" packets. Has, Packets and Lit
 * reduce those lines and the block materials for the asserts. Add, When and Start build a chain on
 * the Canvas object and launch it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class LogicTests
    {
        /// <summary>
        /// Substring match over every line, so a motor fragment such as "1=BRAKE" matches whatever
        /// else the packet holds.
        /// </summary>
        static bool Has(List<string> lines, string text)
        {
            return lines.Any(l => l.Contains(text));
        }

        /// <summary>
        /// The program counts as running while the LogicBlockManager on Canvas is enabled.
        /// </summary>
        static bool Running()
        {
            return GameRun.Find("Canvas").GetComponent<LogicBlockManager>().enabled;
        }

        [Fact]
        public void TestlogicRunsItsProgramOnTheRobotUntilStoppedOrDisconnected()
        {
            using var run = new GameRun("testlogic");
            // One second after starting, the first packet drives both motors at 100% for 2.50 s.
            Assert.True(Has(run.Do("click StartScheme", "wait 1"), "motors 0=BACKWARD 100% 2.50s 1=FORWARD 100% 2.50s"));
            // Later packets follow the scheme's timing, so the asserted state depends on the
            // accumulated waits: 1, then 5, then 11 seconds after start.
            Assert.True(Has(run.Do("wait 4"), "motors 0=FORWARD 100% 2.50s 1=FORWARD 100% 2.50s"));
            Assert.True(Has(run.Do("wait 6"), "motors 0=BACKWARD 100% 2.50s 1=FORWARD 65% 2.50s"));
            // Stop brakes the motors and disables the manager.
            Assert.True(Has(run.Do("click StopScheme"), "motors 0=BRAKE 0%"));
            Assert.False(Running());

            Assert.True(Has(run.Do("click StartScheme", "wait 0.5"), "motors 0=BACKWARD 100% 2.50s 1=FORWARD 100% 2.50s"));
            // Turning the robot off mid-run stops all motor packets and ends the program.
            Assert.False(Has(run.Do("robot off", "wait 2"), "robot: motors"));
            Assert.False(Running());
            Assert.Empty(EngineHost.errors);
        }

        // InitLogic: both motors 4 s, motor 1 off, wait for IR 0, motor 0 off, wait for IR 1, then
        // touch pressed loops back at once, released plays sound 1 for 3 s first.
        [Fact]
        public void TestlogicFirstProgramFollowsSensorsDiverterSoundAndLoop()
        {
            using var run = new GameRun("testlogic");
            // Called before StartScheme, so the run uses the program described in the comment
            // above.
            GameRun.Find("Canvas").GetComponent<testlogic>().InitLogic();
            // 3.7 s is still inside the 4 s drive, so no motor has braked yet.
            List<string> o = run.Do("click StartScheme", "wait 3.7");
            Assert.True(Has(o, "motors 0=FORWARD 100% 2.50s 1=FORWARD 100% 2.50s"));
            Assert.False(Has(o, "BRAKE"));
            // Another half second passes the 4 s mark (4.2 s), and motor 1 brakes.
            Assert.True(Has(run.Do("wait 0.5"), "1=BRAKE"));
            // With no IR reading set, the program keeps waiting and plays no sound.
            Assert.False(Has(run.Do("wait 2"), "robot: sound"));

            // Both IR readings are set at once, so both waits pass in turn. Touch is not pressed,
            // so the released branch plays sound 1.
            Assert.True(Has(run.Do("robot ir1 1000 300", "robot ir0 1000 300", "wait 1.5"), "robot: sound 1"));
            // 3.2 s outlasts the 3 s sound, so it is stopped and the loop restarts with the first
            // drive packet.
            o = run.Do("wait 3.2");
            Assert.True(Has(o, "robot: sound stop"));
            Assert.EndsWith("0=FORWARD 100% 2.50s 1=FORWARD 100% 2.50s 2=BACKWARD 0% 2.50s", o.Last());

            // With touch pressed the loop goes back at once with no sound. Within 5 s the 4 s
            // drive ends again, and motor 1 brakes.
            o = run.Do("robot touch 1", "wait 5");
            Assert.True(Has(o, "1=BRAKE"));
            Assert.False(Has(o, "robot: sound"));
            Assert.EndsWith("0=FORWARD 100% 2.50s 1=FORWARD 100% 2.50s 2=BACKWARD 0% 2.50s", o.Last());
            Assert.Empty(EngineHost.errors);
        }

        /// <summary>
        /// Adds a T component to Canvas. Setup runs only when values are given, so When can call
        /// Setup itself with the wrapped condition.
        /// </summary>
        static T Add<T>(params object[] vars) where T : LogicBlock
        {
            T lb = GameRun.Find("Canvas").AddComponent<T>();
            if (vars.Length > 0)
                lb.Setup(vars);
            return lb;
        }

        /// <summary>
        /// Wraps any condition component in a ConditionLogic, so the chain waits until it holds.
        /// </summary>
        static ConditionLogic When(LogicBlock condition)
        {
            ConditionLogic c = Add<ConditionLogic>();
            c.Setup(condition);
            return c;
        }

        /// <summary>
        /// Links each block to the next: four blocks get three links, and the last block's
        /// nextBlock is left as it is. chain[0] is the entry, so the chain must not be empty.
        /// </summary>
        static void Start(params LogicBlock[] chain)
        {
            for (int i = 0; i + 1 < chain.Length; i++)
                chain[i].nextBlock = chain[i + 1];
            LogicBlockManager.Setup(chain.ToList(), chain[0]);
            LogicBlockManager.StartScheme();
        }

        [Theory]
        [InlineData("IRLogic", new object[] { 0, true }, "robot ir1 1000 300", true)]
        [InlineData("IRLogic", new object[] { 0, true }, "robot ir0 1000 300", false)]
        [InlineData("IRLogic", new object[] { 0, false }, "robot ir1 2000 1600", false)]
        [InlineData("TouchLogic", new object[] { true }, "robot touch 1", true)]
        [InlineData("TouchLogic", new object[] { true }, "robot touch 0", false)]
        public void ConditionsHoldOnTheRobotReadings(string logic, object[] vars, string reading, bool holds)
        {
            using var run = new GameRun("testlogic");
            // The reading is set and given a second before the chain exists, so the condition sees
            // it on its first evaluation.
            run.Do(reading, "wait 1");
            // The type is looked up by name in the Game assembly, so the data row can name any
            // LogicBlock type.
            LogicBlock condition = (LogicBlock)GameRun.Find("Canvas").AddComponent(System.Type.GetType(logic + ", Game"));
            condition.Setup(vars);
            // MotorLogic(2, -1f) logs "2=BACKWARD 100%". The sign sets the direction and the size
            // sets the percent, so -0.5f gives "2=BACKWARD 50%" below.
            Start(When(condition), Add<MotorLogic>(2, -1f));
            Assert.Equal(holds, Has(run.Do("wait 0.5"), "2=BACKWARD 100%"));
            Assert.Empty(EngineHost.errors);
        }

        // The timer counts from its first evaluation, not from the start of the program.
        [Fact]
        public void TimerCountsFromItsBlock()
        {
            using var run = new GameRun("testlogic");
            // The chain waits for IR 0, drives motor 2 forward at full speed, waits a 2 s timer,
            // then drives motor 2 backward at half speed.
            Start(When(Add<IRLogic>(0, true)), Add<MotorLogic>(2, 1f), When(Add<TimerLogic>(2f)), Add<MotorLogic>(2, -0.5f));
            // Without the reading the chain never leaves its first condition, so after 3 s motor 2
            // has not run.
            Assert.False(Has(run.Do("wait 3"), "2=FORWARD 100%"));
            // From the reading, the timer starts counting. At 1.5 s it is short of 2 s, so the
            // backward packet is still absent.
            List<string> o = run.Do("robot ir1 1000 300", "wait 1.5");
            Assert.True(Has(o, "2=FORWARD 100%"));
            Assert.False(Has(o, "2=BACKWARD 50%"));
            // At 3 s after the reading, the 2 s timer has passed. Counted from program start, it
            // would have ended long before the reading.
            Assert.True(Has(run.Do("wait 1.5"), "2=BACKWARD 50%"));
            Assert.Empty(EngineHost.errors);
        }

        /// <summary>
        /// Places a condition with the timer controller and types its seconds. The input's name is
        /// built from the cell, for example (2,3) gives gb_condition_2_3/input_timer.
        /// </summary>
        static void Timer(GameRun run, int x, int y, int seconds)
        {
            run.Place("ConditionButton", x, y, "controller_timer", "type gb_condition_" + x + "_" + y + "/input_timer " + seconds);
        }

        /// <summary>
        /// A block counts as lit while its RawImage shows the block's HighlightedMaterial.
        /// </summary>
        static bool Lit(string block)
        {
            GameObject go = GameRun.Find(block);
            return go.GetComponent<RawImage>().material == go.GetComponent<Block>().HighlightedMaterial;
        }

        // The motor packets in the order they first came.
        static List<string> Packets(List<string> lines)
        {
            // Drops motor lines containing "0% 0.", then Distinct keeps the first copy of each
            // packet, so a packet resent many times is counted once.
            return lines.Where(l => l.StartsWith("robot: motors") && !l.Contains("0% 0.")).Distinct().ToList();
        }

        [Fact]
        public void PlayRunsTheActionBlocksOneAfterTheOtherAndStopsAtTheEnd()
        {
            using GameRun run = new GameRun().Editor();
            // Four actions alternate with 1 s timers in row 3: move, turn, motor 1, and gripper
            // cluster.
            run.Place("ActionoMove", 1, 3, "move_up", "speed_1");
            Timer(run, 2, 3, 1);
            run.Place("ActionoTurn", 3, 3, "turn_right");
            Timer(run, 4, 3, 1);
            run.Place("ActionoMotor1", 5, 3, "rotation_right", "speed_1");
            Timer(run, 6, 3, 1);
            run.Place("ActionoCluster", 7, 3, "cluster_open");
            Timer(run, 8, 3, 1);
            // At 1.5 s the first 1 s timer is over, so the highlight has moved to the turn.
            run.Do("click play", "wait 1.5");
            Assert.True(Lit("gb_turn_3_3") && !Lit("gb_move_1_3"));
            List<string> o = run.Do("wait 3");
            // One packet per action, in order. speed_1 gives 70%, as in the move and motor 1
            // packets, and the turn and cluster run at 100%.
            Assert.Equal(new[]
            {
                "robot: motors 0=BACKWARD 70% 2.50s 1=FORWARD 70% 2.50s 2=BACKWARD 0% 2.50s",
                "robot: motors 0=BACKWARD 100% 2.50s 1=BACKWARD 100% 2.50s 2=BACKWARD 0% 2.50s",
                "robot: motors 0=FORWARD 70% 2.50s 1=BACKWARD 0% 2.50s 2=BACKWARD 0% 2.50s",
                "robot: motors 0=BACKWARD 0% 2.50s 1=BACKWARD 0% 2.50s 2=BACKWARD 100% 2.50s",
            }, Packets(run.lines));
            // The program ends with a sound stop, play returns, and no block stays lit.
            Assert.Contains("robot: sound stop", o);
            Assert.NotNull(GameRun.Find("play"));
            Assert.False(Lit("gb_cluster_7_3"));
            Assert.Empty(EngineHost.errors);
        }

        [Fact]
        public void PlayWhileDisconnectedAsksForTheRobotAndRunsNothing()
        {
            using GameRun run = new GameRun().Editor();
            run.Place("ActionoMove", 1, 3, "move_up", "speed_2");
            // After switch_ble_on the robot counts as disconnected, so play must refuse to start.
            run.Do("click switch_ble_on", "wait 0.5");
            List<string> o = run.Do("click play", "wait 0.5");
            Assert.Contains("popup: TUTORIAL | Connetti il Robot prima di far partire l'attività.", o);
            Assert.Empty(Packets(o));
            Assert.False(Object.FindObjectOfType<LogicBlockManager>().enabled);
        }

        /// <summary>
        /// Two targets for a diverter's two exits: motor 1 above it and motor 2 below it.
        /// </summary>
        static void Motors12(GameRun run)
        {
            run.Place("ActionoMotor1", 5, 2, "rotation_left", "speed_2");
            run.Place("ActionoMotor2", 5, 4, "rotation_right", "speed_2");
        }

        /// <summary>
        /// rotation_left at speed_2 on motor 1 gives packet part "0=BACKWARD 100%". rotation_right
        /// at speed_2 on motor 2 gives "1=FORWARD 100%".
        /// </summary>
        const string MOTOR1 = "0=BACKWARD 100%", MOTOR2 = "1=FORWARD 100%";

        [Theory]
        [InlineData("controllerdiv_ir1", "robot ir1 1000 300", MOTOR1)]
        [InlineData("controllerdiv_ir2", "robot ir1 1000 300", MOTOR2)]
        [InlineData("controllerdiv_pression", "robot touch 1", MOTOR1)]
        [InlineData("controllerdiv_pression", "robot touch 0", MOTOR2)]
        public void TheDiverterTakesTheYesOrNoExit(string controller, string reading, string motor)
        {
            using GameRun run = new GameRun().Editor();
            Motors12(run);
            run.Place("DiverterButton", 1, 3, controller);
            // out_1, the yes exit, goes to motor 1, and out_3, the no exit, goes to motor 2.
            run.Do("click gb_diverter_1_3/out_1", "click gb_motor1_5_2/in", "click gb_diverter_1_3/out_3", "click gb_motor2_5_4/in");
            // The reading is in place before play, so the diverter decides on its first
            // evaluation.
            run.Do(reading, "wait 1");
            // 0.3 s is enough for exactly one distinct packet: the branch taken.
            List<string> o = Packets(run.Do("click play", "wait 0.3"));
            Assert.Single(o);
            Assert.Contains(motor, o[0]);
            Assert.Contains("BRAKE", run.Do("click stop").First(l => l.StartsWith("robot: motors")));
            Assert.Empty(EngineHost.errors);
        }

        [Fact]
        public void TheRandomDiverterTakesEitherExit()
        {
            using GameRun run = new GameRun().Editor();
            Motors12(run);
            run.Place("DiverterButton", 1, 3, "controllerdiv_random");
            run.Do("click gb_diverter_1_3/out_1", "click gb_motor1_5_2/in", "click gb_diverter_1_3/out_3", "click gb_motor2_5_4/in");
            // Each play and stop pair draws a new exit. Packets collapses repeats, so two entries
            // mean both exits were taken at least once.
            for (int i = 0; i < 20; i++)
                run.Do("click play", "click stop");
            List<string> o = Packets(run.lines);
            Assert.Equal(2, o.Count);
            Assert.Contains(o, l => l.Contains(MOTOR1));
            Assert.Contains(o, l => l.Contains(MOTOR2));
        }

        // An exit left without a link ends the program when it is taken.
        [Theory]
        [InlineData("controllerdiv_ir1")]
        [InlineData("controllerdiv_random")]
        public void AnExitWithoutALinkEndsTheProgram(string controller)
        {
            using GameRun run = new GameRun().Editor();
            Motors12(run);
            run.Place("DiverterButton", 1, 3, controller);
            // Only the yes exit is linked. Taking the no exit ends the program with no packet
            // sent.
            run.Do("click gb_diverter_1_3/out_1", "click gb_motor1_5_2/in");
            List<bool> ran = new List<bool>();
            for (int i = 0; i < 20; i++)
            {
                // From run 10 on, the ir1 reading holds, so the ir1 diverter goes from the
                // unlinked exit to the linked one. The random diverter may take either exit
                // throughout.
                if (i == 10)
                    run.Do("robot ir1 1000 300", "wait 1");
                ran.Add(Packets(run.Do("click play", "wait 0.3")).Any());
                // Stop is needed only when a motor ran. Otherwise the program has already ended,
                // and play must be back.
                if (ran[i])
                    run.Do("click stop");
                else
                    Assert.NotNull(GameRun.Find("play"));
            }
            Assert.Contains(true, ran);
            Assert.Contains(false, ran);
            Assert.Empty(EngineHost.errors);
        }

        // start -> join -> counter 2: "no" (motor 2, 1 s, back to the join) twice, then "yes".
        [Fact]
        public void ACounterLoopsThroughTheJoinItsCountOfTimes()
        {
            using GameRun run = new GameRun().Editor();
            Motors12(run);
            Timer(run, 6, 4, 1);
            run.Place("DemuxButton", 2, 3, "nexit_2");
            run.Place("DiverterButton", 3, 3, "controllerdiv_counter", "type gb_diverter_3_3/input_counter 2");
            // The timer's out feeds the join's in_3, closing the loop. Each "no" pass runs motor 2
            // and its 1 s timer, then returns to the counter.
            run.Do("click gb_start_0_3/out", "click gb_demux_2_3/in_1", "click gb_diverter_3_3/out_1", "click gb_motor1_5_2/in",
                "click gb_diverter_3_3/out_3", "click gb_motor2_5_4/in", "click gb_condition_6_4/out", "click gb_demux_2_3/in_3");
            // Within 1.5 s, motor 2 has run once, braked, and started again. The count of 2 has
            // not yet allowed "yes", so motor 1 has not run.
            List<string> o = run.Do("click play", "wait 1.5");
            Assert.Contains(o, l => l.Contains("1=BRAKE"));
            Assert.DoesNotContain(o, l => l.Contains(MOTOR1));
            Assert.Contains(MOTOR2, o.Last());
            // One more second ends the second "no" pass, and the counter now takes "yes".
            Assert.Contains(MOTOR1, run.Do("wait 1").Last());
            Assert.Empty(EngineHost.errors);
        }

        [Theory]
        [InlineData("ANDButton", false)]
        [InlineData("ORButton", true)]
        public void AndOrWaitForBothOrEitherCondition(string button, bool either)
        {
            using GameRun run = new GameRun().Editor();
            // The gate combines the ir1 condition with the touch condition, and the motor follows
            // it.
            run.Place(button, 1, 3, "controller_ir1", "controller_pression");
            run.Place("ActionoMotor1", 2, 3, "rotation_left", "speed_2");
            run.Do("click play");
            // Touch alone is enough for OR but not for AND.
            Assert.Equal(either, Packets(run.Do("robot touch 1", "wait 1")).Any());
            // Once ir1 holds too, both gates pass.
            Assert.Contains(MOTOR1, run.Do("robot ir1 1000 300", "wait 1").Last());
            Assert.Empty(EngineHost.errors);
        }

        [Fact]
        public void ASoundBlockPlaysUntilTheNextStep()
        {
            using GameRun run = new GameRun().Editor();
            // "sound#2" with the loop option sends "sound 2 loop" at play.
            run.Place("sound#2", 1, 3, "playsound_loop");
            Timer(run, 2, 3, 1);
            run.Place("ActionoMotor1", 3, 3, "rotation_left", "speed_2");
            Assert.Contains("robot: sound 2 loop", run.Do("click play", "wait 0.8"));
            // After the 1 s timer, the next step stops the sound before driving motor 1.
            List<string> o = run.Do("wait 0.5");
            Assert.Contains("robot: sound stop", o);
            Assert.Contains(MOTOR1, o.Last());
        }

        // The line follower at slow speed turns off a dark line and runs again each time the
        // loop through the join brings it back.
        [Fact]
        public void TheLineFollowerKeepsItsSpeedAndRunsAgainInALoop()
        {
            using GameRun run = new GameRun().Editor();
            run.Place("DemuxButton", 2, 3, "nexit_2");
            run.Place("ActionoMotorLine", 3, 3, "speed_1");
            Timer(run, 4, 3, 2);
            run.Do("click gb_start_0_3/out", "click gb_demux_2_3/in_1", "click gb_condition_4_3/out", "click gb_demux_2_3/in_3");
            // speed_1 gives 70% on both drive motors from the first packet.
            Assert.EndsWith("0=BACKWARD 70% 2.50s 1=FORWARD 70% 2.50s 2=BACKWARD 0% 2.50s", run.Do("click play", "wait 0.5").Last());
            // This reading makes the follower drive both motors forward, turning it.
            Assert.Contains("0=FORWARD 70% 2.50s 1=FORWARD 70%", run.Do("robot ir1 300 300", "wait 0.5").Last());
            run.Do("robot ir1 350 300", "wait 1");
            // 2.5 s after play, the 2 s timer has passed and the loop restarts the follower. Its
            // last packet again matches the first.
            Assert.Contains("0=BACKWARD 70% 2.50s 1=FORWARD 70%", run.Do("wait 0.5").Last());
            Assert.Empty(EngineHost.errors);
        }

        [Fact]
        public void ADeletedLinkIsNoLongerFollowed()
        {
            using GameRun run = new GameRun().Editor();
            run.Place("ActionoMotor1", 3, 3, "rotation_left", "speed_2");
            run.Do("click gb_start_0_3/out", "click gb_motor1_3_3/in");
            Assert.Contains(MOTOR1, run.Do("click play", "wait 0.3").Last());
            // With the pencil active, clicking the link and then the rubber deletes it.
            run.Do("click stop", "click pencil", "click lineaParent#1", "click rubber");
            // Without the link the start has no successor, so play sends nothing and ends at once.
            Assert.Empty(Packets(run.Do("click play", "wait 0.3")));
            Assert.NotNull(GameRun.Find("play"));
        }
    }
}
