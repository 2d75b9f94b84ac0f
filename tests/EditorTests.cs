using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The block editor: cell (x, y) of the grid is at screen (150 + 100 x, 950 - 100 y).
    /// </summary>
    public class EditorTests
    {
        // Enters the editor as the menu's MAKE does, for a build of the catalogue.
        static GameRun Editor(string build = "LAB")
        {
            GameRun run = new GameRun();
            PlayerRobot.SetSelectdRobotByBuild(build);
            GUI_Crea.ROBOT = build;
            PlayerRobot.last_active_status_game = STATUS_GAME.MAKE_FREE;
            SceneManager.LoadScene("scenes/CreateFlowBlock");
            run.Do("wait 0.5");
            return run;
        }

        static string Cell(int x, int y)
        {
            return (150 + 100 * x) + " " + (950 - 100 * y);
        }

        static Block At(int x, int y)
        {
            return BlockGrid.instance.GetBlock(x, y);
        }

        static void Place(GameRun run, string button, int x, int y, params string[] choices)
        {
            run.Do("drag " + button + " " + Cell(x, y));
            foreach (string c in choices)
                run.Do("click " + c);
        }

        [Fact]
        public void ABlockIsPlacedOnAFreeCellAndRefusedElsewhere()
        {
            using GameRun run = Editor();
            var placed = run.Do("drag ActionoMotor1 " + Cell(2, 3));
            Assert.Equal("gb_motor1_2_3", At(2, 3).name);
            Assert.Contains(placed, l => l.StartsWith("sound: Build_Special_0"));
            Assert.Contains("tooltip: rotation_left rotation_right rotation_stop", placed);

            Assert.Contains("popup: ERRORE | Inserisci il blocco in una posizione valida.", run.Do("drag ActionoMove " + Cell(4, 7)));
            run.Do("click popup_ok");
            Assert.Contains("popup: ERRORE | Inserisci il blocco in una posizione valida.", run.Do("drag ActionoMove " + Cell(2, 3)));
            Assert.Equal(2, BlockGrid.instance.blockList.Count);
            Assert.Null(GameObject.Find("tmp"));
            Assert.Empty(EngineHost.errors);
        }
    }
}
