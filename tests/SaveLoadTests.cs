using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Projects: saved under a name in build_section, loaded back, overwritten, deleted; the
    /// editor's own project kept across visits.
    /// </summary>
    public class SaveLoadTests
    {
        static GameRun Editor(GameRun run, string build)
        {
            PlayerRobot.SetSelectdRobotByBuild(build);
            GUI_Crea.ROBOT = build;
            PlayerRobot.last_active_status_game = STATUS_GAME.MAKE_FREE;
            SceneManager.LoadScene("scenes/CreateFlowBlock");
            run.Do("wait 0.5");
            return run;
        }

        static string Saved(GameRun run, string name)
        {
            return Path.Combine(run.dataPath, "build_section", name + ".lab");
        }

        [Fact]
        public void SavingUnderAnExistingNameAsksFirst()
        {
            using GameRun run = Editor(new GameRun(), "LAB");
            run.Do("drag ActionoMove 450 650", "click move_up", "click speed_2");
            Assert.Contains("popup: SALVA IL FILE | Il file .lab  /  è stato salvato con successo.",
                run.Do("click save", "type file_name p1", "click file_save"));
            Assert.Contains("popup: save | Inserisci il nome del file ... | files: p1.lab", run.Do("click popup_ok"));
            run.Do("type file_name", "click file_save");
            Assert.Single(Directory.GetFiles(Path.GetDirectoryName(Saved(run, "p1"))));

            byte[] first = File.ReadAllBytes(Saved(run, "p1"));
            run.Do("click file_close", "drag ActionoTurn 650 650", "click turn_left");
            Assert.Contains("popup: SALVE IL FILE | Esiste già il file p1.lab.  /  sei sicuro di volerlo sovrascrivere?",
                run.Do("click save", "type file_name p1", "click file_save"));
            run.Do("click popup_no");
            Assert.Equal(first, File.ReadAllBytes(Saved(run, "p1")));
            run.Do("click file_save", "click popup_yes", "click popup_ok");
            Assert.NotEqual(first, File.ReadAllBytes(Saved(run, "p1")));
            Assert.Empty(EngineHost.errors);
        }

        [Fact]
        public void DeletingAFileAsksFirst()
        {
            using GameRun run = Editor(new GameRun(), "LAB");
            run.Do("click save", "type file_name uno", "click file_save", "click popup_ok", "type file_name due", "click file_save", "click popup_ok", "click file_close");
            Assert.Contains(run.Do("click load"), l => l.StartsWith("popup: load | Seleziona il file che vuoi caricare ... | files: ") && l.Contains("uno.lab") && l.Contains("due.lab"));
            string name = GameRun.Find("file_line_name#1").GetComponent<UnityEngine.UI.Text>().text;
            Assert.Contains(run.Do("click file_delete#1"), l => l.StartsWith("popup: SALVE IL FILE | Sei sicuro di voler cancellare il file"));
            run.Do("click popup_no");
            Assert.Equal(2, Directory.GetFiles(Path.GetDirectoryName(Saved(run, "uno"))).Length);
            var deleted = run.Do("click file_delete#1", "click popup_yes");
            Assert.False(File.Exists(Path.Combine(run.dataPath, "build_section", name)));
            Assert.Contains(deleted, l => l.StartsWith("popup: load | ") && !l.Contains(name));
            Assert.Empty(EngineHost.errors);
        }

        [Fact]
        public void AProjectOfAnotherBuildSwitchesTheEditorToIt()
        {
            using GameRun run = Editor(new GameRun(), "EXPLORER");
            run.Do("drag ActionoMotor2 450 650", "click rotation_right", "click speed_2");
            run.Do("click save", "type file_name robot", "click file_save", "click popup_ok", "click file_close");
            Editor(run, "SCOUT");
            Assert.Null(GameObject.Find("ActionoMotor2"));
            run.Do("click load", "click file_select", "click file_load", "wait 1");
            Assert.Equal("EXPLORER", GUI_Crea.ROBOT);
            Assert.Equal("CREA - EXPLORER", GameRun.Find("header_title").GetComponent<UnityEngine.UI.Text>().text);
            Assert.NotNull(GameRun.Find("ActionoMotor2"));
            Assert.Equal("gb_motor2_3_3", BlockGrid.instance.GetBlock(3, 3).name);
            Assert.Empty(EngineHost.errors);
        }

        [Fact]
        public void TheEditorKeepsItsProjectBetweenVisits()
        {
            using GameRun run = new GameRun();
            run.Do("click MAKE", "click sel robot_4", "wait 1", "drag ActionoMove 450 650", "click move_down", "click speed_1", "click back", "wait 0.5");
            Assert.True(File.Exists(Path.Combine(run.dataPath, "current_DROID.lab")));
            run.Do("click MAKE", "click sel robot_4", "wait 1");
            Assert.Equal(new[] { "gb_start_0_3", "gb_move_3_3" }, BlockGrid.instance.blockList.Select(b => b.name));
            Assert.Equal(-RobotControllerBLE.SPEED_LOW, (float)BlockGrid.instance.GetBlock(3, 3).GetComponent<GraphicBlock>().GetParamsGraphicBlock()[0]);
            Assert.Empty(EngineHost.errors);
        }
    }
}
