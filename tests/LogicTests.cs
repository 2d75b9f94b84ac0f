using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class LogicTests
    {
        static bool Has(List<string> lines, string text)
        {
            return lines.Any(l => l.Contains(text));
        }

        static bool Running()
        {
            return GameRun.Find("Canvas").GetComponent<LogicBlockManager>().enabled;
        }

        [Fact]
        public void TestlogicRunsItsProgramOnTheRobotUntilStoppedOrDisconnected()
        {
            using var run = new GameRun("testlogic");
            Assert.True(Has(run.Do("click StartScheme", "wait 1"), "motors 0=BACKWARD 100% 2.50s 1=FORWARD 100% 2.50s"));
            Assert.True(Has(run.Do("wait 4"), "motors 0=FORWARD 100% 2.50s 1=FORWARD 100% 2.50s"));
            Assert.True(Has(run.Do("wait 6"), "motors 0=BACKWARD 100% 2.50s 1=FORWARD 65% 2.50s"));
            Assert.True(Has(run.Do("click StopScheme"), "motors 0=BRAKE 0%"));
            Assert.False(Running());

            Assert.True(Has(run.Do("click StartScheme", "wait 0.5"), "motors 0=BACKWARD 100% 2.50s 1=FORWARD 100% 2.50s"));
            RobotControllerBLE.ToggleConnection();
            run.Do("wait 0.5");
            Assert.False(Running());
            Assert.Empty(EngineHost.errors);
        }

        // InitLogic: both motors 4 s, motor 1 off, wait for IR 0, motor 0 off, wait for IR 1, then
        // touch pressed loops back at once, released plays sound 1 for 3 s first.
        [Fact]
        public void TestlogicFirstProgramFollowsSensorsDiverterSoundAndLoop()
        {
            using var run = new GameRun("testlogic");
            GameRun.Find("Canvas").GetComponent<testlogic>().InitLogic();
            List<string> o = run.Do("click StartScheme", "wait 3.7");
            Assert.True(Has(o, "motors 0=FORWARD 100% 2.50s 1=FORWARD 100% 2.50s"));
            Assert.False(Has(o, "BRAKE"));
            Assert.True(Has(run.Do("wait 0.5"), "1=BRAKE"));
            Assert.False(Has(run.Do("wait 2"), "robot: sound"));

            Assert.True(Has(run.Do("robot ir1 1000 300", "robot ir0 1000 300", "wait 1.5"), "robot: sound 1"));
            o = run.Do("wait 3.2");
            Assert.True(Has(o, "robot: sound stop"));
            Assert.EndsWith("0=FORWARD 100% 2.50s 1=FORWARD 100% 2.50s 2=BACKWARD 0% 2.50s", o.Last());

            o = run.Do("robot touch 1", "wait 5");
            Assert.True(Has(o, "1=BRAKE"));
            Assert.False(Has(o, "robot: sound"));
            Assert.EndsWith("0=FORWARD 100% 2.50s 1=FORWARD 100% 2.50s 2=BACKWARD 0% 2.50s", o.Last());
            Assert.Empty(EngineHost.errors);
        }

        static T Add<T>(params object[] vars) where T : LogicBlock
        {
            T lb = GameRun.Find("Canvas").AddComponent<T>();
            if (vars.Length > 0)
                lb.Setup(vars);
            return lb;
        }

        static ConditionLogic When(LogicBlock condition)
        {
            ConditionLogic c = Add<ConditionLogic>();
            c.Setup(condition);
            return c;
        }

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
        [InlineData("IRLogic", new object[] { 1, false }, "robot ir1 1000 300", true)]
        [InlineData("IRLogic", new object[] { 1, false }, "robot ir0 1000 300", false)]
        [InlineData("IRLogic", new object[] { 0, false }, "robot ir1 2000 1600", false)]
        [InlineData("TouchLogic", new object[] { true }, "robot touch 1", true)]
        [InlineData("TouchLogic", new object[] { true }, "robot touch 0", false)]
        [InlineData("TouchLogic", new object[] { false }, "robot touch 0", true)]
        public void ConditionsHoldOnTheRobotReadings(string logic, object[] vars, string reading, bool holds)
        {
            using var run = new GameRun("testlogic");
            run.Do(reading, "wait 1");
            LogicBlock condition = (LogicBlock)GameRun.Find("Canvas").AddComponent(System.Type.GetType(logic + ", Game"));
            condition.Setup(vars);
            Start(When(condition), Add<MotorLogic>(2, -1f));
            Assert.Equal(holds, Has(run.Do("wait 0.5"), "2=BACKWARD 100%"));
            Assert.Empty(EngineHost.errors);
        }

        // The timer counts from its first evaluation, not from the start of the program.
        [Fact]
        public void TimerCountsFromItsBlock()
        {
            using var run = new GameRun("testlogic");
            Start(When(Add<IRLogic>(0, true)), Add<MotorLogic>(2, 1f), When(Add<TimerLogic>(2f)), Add<MotorLogic>(2, -0.5f));
            Assert.False(Has(run.Do("wait 3"), "2=FORWARD 100%"));
            List<string> o = run.Do("robot ir1 1000 300", "wait 1.5");
            Assert.True(Has(o, "2=FORWARD 100%"));
            Assert.False(Has(o, "2=BACKWARD 50%"));
            Assert.True(Has(run.Do("wait 1.5"), "2=BACKWARD 50%"));
            Assert.Empty(EngineHost.errors);
        }
    }
}
