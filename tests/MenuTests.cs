/*
 * Walks the main menu through GameRun steps: choosing a section, a robot and an entry, closing the
 * chooser and going back, paging the help, and a second click on a control covered by an open
 * popup. Answer maps each section to the static value where its choice is stored, so RobotChoice
 * compares a single expected string per data row. Checks read header texts, popup lines, animator
 * states and static fields, and most tests end by asserting that EngineHost.errors is empty.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class MenuTests
    {
        /// <summary>
        /// LEARN joins activity and robot with a space, for example "activity_8 GUARDIAN". MAKE and
        /// any other section fall to the default.
        /// </summary>
        static string Answer(string section)
        {
            switch (section)
            {
                case "LEARN": return TutorialManager.ACTIVITY + " " + GUI_Crea.ROBOT;
                case "BUILD": return LoaderModelTimeline.MODEL_SELECTED;
                case "REMOTE_CONTROLLER": return GUI_remote_controller.ROBOT;
                default: return GUI_Crea.ROBOT;
            }
        }

        // A section, a robot, one of its two entries: the popup shows them, the answer picks one.
        [Theory]
        [InlineData("LEARN", 3, "A", "IMPARA", "A: GUARD THE TREASURE", "activity_8 GUARDIAN")]
        [InlineData("LEARN", 2, "B", "IMPARA", "B: THERE AND BACK", "activity_6 SUMOBOT")]
        [InlineData("BUILD", 2, "B", "COSTRUISCI", "A: LINE FOLLOWER", "SUMOBOT")]
        [InlineData("MAKE", 1, "A", "CREA", "A: PREDATOR", "PREDA")]
        [InlineData("REMOTE_CONTROLLER", 3, "B", "CONTROLLA", "B: SENTINEL", "SENTINEL")]
        public void RobotChoice(string section, int robot, string choice, string title, string entry, string answer)
        {
            using var run = new GameRun();
            run.Do("click " + section);
            Assert.Equal(title, GameRun.Find("header_title").GetComponent<UnityEngine.UI.Text>().text);
            // Single also asserts that choosing a robot opens exactly one popup.
            string popup = run.Do("click sel robot_" + robot).Single(l => l.StartsWith("popup: "));
            Assert.Contains(entry, popup);
            // The entry chosen need not be the one shown in entry. The BUILD row shows A but picks
            // B.
            run.Do("click select_" + choice);
            Assert.Equal(answer, Answer(section));
            Assert.Empty(EngineHost.errors);
        }

        [Fact]
        public void CloseAndBack()
        {
            using var run = new GameRun();
            run.Do("click LEARN", "click sel robot_0", "click select_close");
            // select_close hides the chooser but keeps the robot just chosen and stays in the
            // learn animation.
            Assert.False(SystemPopup.s_current.selp.gameObject.activeSelf);
            Assert.Equal(RobotType.EXPLORER, PlayerRobot.selected_robot);
            Assert.Equal("anim_enter_learn", GUI_main_menu.s_current._animator_main.currentState);
            // back returns to the main panel and records it as the last one active.
            run.Do("click back");
            Assert.Equal("anim_enter_main", GUI_main_menu.s_current._animator_main.currentState);
            Assert.Equal(MAIN_PANEL.MAIN, PlayerRobot.last_active_main_panel);
            Assert.Empty(EngineHost.errors);
        }

        [Fact]
        public void HelpPages()
        {
            using var run = new GameRun();
            Assert.Contains("popup: Welcome", run.Do("click help").Last());
            Assert.Contains("popup: The robot", run.Do("click faq_next").Last());
            // On the last page faq_next is gone, so Find throws.
            Assert.ThrowsAny<System.Exception>(() => GameRun.Find("faq_next"));
            Assert.Contains("popup: Welcome", run.Do("click faq_prev").Last());
            run.Do("click faq_close");
            Assert.False(SystemPopup.isOpen);
            run.Do("click BUILD", "click help");
            // Help opened from BUILD starts on that section's page.
            Assert.StartsWith("popup: Build", run.lines.Last());
            Assert.Empty(EngineHost.errors);
        }

        // The free editor's pages: the general ones and one for each block of the robot's palette.
        [Fact]
        public void HelpForTheRobotsBlocks()
        {
            using var run = new GameRun();
            run.Do("click MAKE", "click sel robot_2", "click select_A");
            string blocks = "MotorLineButton MoveButton TurnButton";
            Assert.Equal(blocks, string.Join(" ", PlayerRobot.GetBlocksByID(GUI_Crea.ROBOT)));
            // Only page ids longer than one character are kept, and these must be exactly the
            // palette's block IDs.
            string[] ids = FaqManager.ShowFaq().Select(p => (string)p["id"]).Where(id => id.Length > 1).ToArray();
            // Both sides are sorted, so page order does not matter.
            Assert.Equal(blocks.Split(' ').OrderBy(x => x), ids.OrderBy(x => x));
        }

        [Fact]
        public void PopupsOneAtATime()
        {
            using var run = new GameRun();
            // The second click lands while the first popup is open. It is refused and logged as an
            // error, so only one popup line appears.
            var o = run.Do("click prova", "click prova");
            Assert.Single(o, l => l.StartsWith("popup: "));
            Assert.Equal("error: 'prova' is covered by 'sp'", o.Last());
            run.Do("click popup_ok");
            Assert.False(SystemPopup.isOpen);
            Assert.Empty(EngineHost.errors);
        }
    }
}
