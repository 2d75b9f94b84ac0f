/*
 * Exercises saving and loading block projects through the editor UI. Most tests open an editor
 * build, place and link blocks with GameRun commands, then drive the save, load and delete
 * dialogs. They check both the files under dataPath and the rebuilt grid. Grid turns the blocks
 * and links into a sorted list of strings so that two grids compare as equal. Run plays the
 * program and keeps its robot output, so behaviour can be compared before and after a round trip;
 * popup text is matched as logged, in the game's Italian.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using TORDAZA;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Projects: saved under a name in build_section, loaded back, overwritten, deleted; the
    /// editor's own project kept across visits.
    /// </summary>
    public class SaveLoadTests
    {
        /// <summary>
        /// Saved projects live as name.lab in build_section under the run's data path.
        /// </summary>
        static string Saved(GameRun run, string name)
        {
            return Path.Combine(run.dataPath, "build_section", name + ".lab");
        }

        /// <summary>
        /// Nested object arrays print as bracketed lists, so new object[] { 1, new object[] { 2, 3
        /// } } becomes [1,[2,3]]. Anything else prints through string concatenation, which turns
        /// null into an empty string.
        /// </summary>
        static string Flat(object o)
        {
            return o is object[] a ? "[" + string.Join(",", a.Select(Flat)) + "]" : o + "";
        }

        // Each block with its cell, state and configuration, and each link, in a fixed order.
        static List<string> Grid()
        {
            // A block with a GraphicBlock shows whether it is PLACED and its parameters; any other
            // block shows its name alone.
            List<string> all = BlockGrid.instance.blockList.Select(b => b.GetComponent<GraphicBlock>() is GraphicBlock gb
                ? b.name + " " + (gb._actual_state == StateGraphicBlock.PLACED) + " " + Flat(gb.GetParamsGraphicBlock()) : b.name).ToList();
            // Each link is named by its two endpoints, written as parent block/connector name.
            all.AddRange(LinkManager.activeLinks.Select(p => p.Key.parentBlock.name + "/" + p.Key.name + " - " + p.Value.parentBlock.name + "/" + p.Value.name));
            // Sorting makes the list independent of the grid's and the link table's own order,
            // which the refused move below changes.
            all.Sort();
            return all;
        }

        static List<string> Run(GameRun run)
        {
            // Plays for four seconds and stops. Only the lines that start with robot: are kept, so
            // other log output does not affect the comparison.
            List<string> lines = run.Do("click play", "wait 4", "click stop");
            return lines.Where(l => l.StartsWith("robot: ")).ToList();
        }

        [Fact]
        public void AProjectLoadsBackWithEveryBlockItsConfigurationAndLinksAndRunsTheSame()
        {
            using GameRun run = new GameRun().Editor("LAB");
            // Place takes the palette name, column and row, then the clicks or typed input that
            // configure the block. The block is then named after its kind and cell, here
            // gb_motor1_2_3.
            run.Place("ActionoMotor1", 2, 3, "rotation_left", "speed_1");
            run.Place("ActionoMotor2", 3, 3, "rotation_right", "speed_2");
            run.Place("ActionoCluster", 4, 3, "cluster_open");
            run.Place("ConditionButton", 5, 3, "controller_timer", "type gb_condition_5_3/input_timer 1");
            run.Place("sound#2", 2, 5, "playsound_loop");
            run.Place("ActionoMove", 3, 5, "move_up", "speed_2");
            run.Place("ActionoTurn", 4, 5, "turn_left");
            // Configuration can reach inside a block's sub-parts by path, as with the AND's
            // condition_2 and condition_1 here.
            run.Place("ANDButton", 5, 5, "controller_timer", "controller_pression", "click gb_and_5_5/condition_2/cmd_active_on", "active_off", "type gb_and_5_5/condition_1/input_timer 1");
            run.Place("DemuxButton", 6, 5, "nexit_4");
            run.Place("DiverterButton", 7, 5, "controllerdiv_counter", "type input_counter 2");
            run.Place("ActionoMotorLine", 2, 1, "speed_1");
            run.Place("ORButton", 3, 1, "controller_ir1", "controller_ir2", "click gb_or_3_1/condition_2/cmd_active_on", "active_off");
            run.Place("ActionoMotor3", 5, 1, "rotation_stop", "speed_0");
            run.Place("DiverterButton", 1, 6, "controllerdiv_random");
            run.Place("DiverterButton", 3, 6, "controllerdiv_ir2");
            // A refused move puts the block last in the grid's list; the saved links must not depend on it.
            run.Do("press gb_motor3_5_1", "wait 0.6", "drag gb_motor3_5_1 650 150", "click popup_ok");
            // Every link has room for its line: the join's in_1 and in_3 have the AND on their left.
            run.Do("click gb_start_0_3/out", "click gb_motor1_2_3/in", "click gb_condition_5_3/out", "click gb_sound_2_5/in",
                "click gb_diverter_7_5/out_1", "click gb_line_2_1/in", "click gb_diverter_7_5/out_3", "click gb_demux_6_5/in_4",
                "click gb_diverter_1_6/out_1", "click gb_diverter_3_6/in",
                "click gb_diverter_1_6/out_3", "click gb_demux_6_5/in_0", "click gb_diverter_3_6/out_1", "click gb_diverter_1_6/in",
                "click gb_diverter_3_6/out_3", "click gb_motor3_5_1/in");
            // Both snapshots are taken before saving, so the loaded project must reproduce the
            // same sorted grid and the same robot output.
            List<string> grid = Grid(), ran = Run(run);
            Assert.Contains("robot: sound 2 loop", ran);
            Assert.Empty(EngineHost.errors);

            // After saving, a reset with confirmation clears the grid down to one block, so
            // everything seen after the load comes from the file.
            run.Do("click save", "type file_name all", "click file_save", "click popup_ok", "click file_close", "click reset", "click popup_yes");
            Assert.Single(BlockGrid.instance.blockList);
            // file_select with no index picks the first listed file, which is the only one here.
            run.Do("click load", "click file_select", "click file_load", "wait 1");
            Assert.Equal(grid, Grid());
            Assert.Equal(ran, Run(run));
            Assert.Empty(EngineHost.errors);
        }

        [Fact]
        public void SavingUnderAnExistingNameAsksFirst()
        {
            using GameRun run = new GameRun().Editor("LAB");
            run.Place("ActionoMove", 3, 3, "move_up", "speed_2");
            Assert.Contains("popup: SALVA IL FILE | Il file .lab  /  è stato salvato con successo.",
                run.Do("click save", "type file_name p1", "click file_save"));
            // After the success popup, the save dialog is back with p1.lab listed.
            Assert.Contains("popup: save | Inserisci il nome del file ... | files: p1.lab", run.Do("click popup_ok"));
            // Saving again with the name field cleared must not write a second file.
            run.Do("type file_name", "click file_save");
            Assert.Single(Directory.GetFiles(Path.GetDirectoryName(Saved(run, "p1"))));

            // The bytes of the first save are kept so that both the refusal and the overwrite can
            // be checked against them.
            byte[] first = File.ReadAllBytes(Saved(run, "p1"));
            run.Do("click file_close");
            run.Place("ActionoTurn", 5, 3, "turn_left");
            Assert.Contains("popup: SALVE IL FILE | Esiste già il file p1.lab.  /  sei sicuro di volerlo sovrascrivere?",
                run.Do("click save", "type file_name p1", "click file_save"));
            run.Do("click popup_no");
            Assert.Equal(first, File.ReadAllBytes(Saved(run, "p1")));
            // The dialog still holds p1, so file_save asks again; answering yes overwrites the
            // file with the project that now has the turn block.
            run.Do("click file_save", "click popup_yes", "click popup_ok");
            Assert.NotEqual(first, File.ReadAllBytes(Saved(run, "p1")));
            Assert.Empty(EngineHost.errors);
        }

        [Fact]
        public void AFileWhoseNameHoldsADotLoadsItself()
        {
            using GameRun run = new GameRun().Editor("LAB");
            run.Place("ActionoMove", 3, 3, "move_up", "speed_2");
            run.Do("click save", "type file_name v1", "click file_save", "click popup_ok", "click file_close");
            run.Place("ActionoTurn", 4, 3, "turn_left");
            run.Do("click save", "type file_name v1.2", "click file_save", "click popup_ok", "click file_close", "click reset", "click popup_yes", "click load");
            // The list order is not assumed, so the row showing v1.2.lab is found among the two.
            int row = Enumerable.Range(1, 2).First(i => GameRun.Find("file_line_name#" + i).GetComponent<UnityEngine.UI.Text>().text == "v1.2.lab");
            // The popup strips only the .lab extension and keeps v1.2, rather than cutting at the
            // first dot.
            Assert.Contains(run.Do("click file_select#" + row), l => l.StartsWith("popup: load | v1.2 | "));
            run.Do("click file_load", "wait 1");
            // The grid holds the move and the turn, which is the v1.2 project, not v1's move
            // alone.
            Assert.Equal(new[] { "gb_start_0_3", "gb_move_3_3", "gb_turn_4_3" }, BlockGrid.instance.blockList.Select(b => b.name));
            Assert.Empty(EngineHost.errors);
        }

        // A file whose project holds a type that a saved project never holds is refused whole.
        [Fact]
        public void AFileHoldingOtherTypesIsNotLoaded()
        {
            using GameRun run = new GameRun().Editor("LAB");
            run.Place("ActionoMove", 3, 3, "move_up", "speed_2");
            // Written directly through Editors.Save, bypassing the dialog, with a System.Version
            // inside the data array.
            Editors.Save(Saved(run, "other"), new SerializableProject { data = new object[] { "LAB", new System.Version(1, 0) } });
            run.Do("click load", "click file_select", "click file_load", "wait 1");
            // The refused load leaves the grid as it was and logs exactly one error, a
            // SerializationException.
            Assert.Equal(new[] { "gb_start_0_3", "gb_move_3_3" }, BlockGrid.instance.blockList.Select(b => b.name));
            Assert.IsType<SerializationException>(Assert.Single(EngineHost.errors));
        }

        [Fact]
        public void DeletingAFileAsksFirst()
        {
            using GameRun run = new GameRun().Editor("LAB");
            // Two files are saved from the same grid without closing the dialog between them.
            run.Do("click save", "type file_name uno", "click file_save", "click popup_ok", "type file_name due", "click file_save", "click popup_ok", "click file_close");
            Assert.Contains(run.Do("click load"), l => l.StartsWith("popup: load | Seleziona il file che vuoi caricare ... | files: ") && l.Contains("uno.lab") && l.Contains("due.lab"));
            // The test does not assume which file comes first in the list, so it reads row 1's
            // name and uses it below.
            string name = GameRun.Find("file_line_name#1").GetComponent<UnityEngine.UI.Text>().text;
            // Each of the two rows lies in the list, clear of the name field.
            Assert.Contains(run.Do("click file_select#1"), l => l.StartsWith("popup: load | " + Path.GetFileNameWithoutExtension(name) + " | "));
            Assert.Contains(run.Do("click file_delete#1"), l => l.StartsWith("popup: SALVE IL FILE | Sei sicuro di voler cancellare il file"));
            run.Do("click popup_no");
            // Answering no leaves both files on disk.
            Assert.Equal(2, Directory.GetFiles(Path.GetDirectoryName(Saved(run, "uno"))).Length);
            var deleted = run.Do("click file_delete#1", "click popup_yes");
            Assert.False(File.Exists(Path.Combine(run.dataPath, "build_section", name)));
            // After the delete, the load dialog is logged again with a list that lacks the deleted
            // name.
            Assert.Contains(deleted, l => l.StartsWith("popup: load | ") && !l.Contains(name));
            Assert.Empty(EngineHost.errors);
        }

        [Fact]
        public void AProjectOfAnotherBuildSwitchesTheEditorToIt()
        {
            using GameRun run = new GameRun().Editor("EXPLORER");
            run.Place("ActionoMotor2", 3, 3, "rotation_right", "speed_2");
            run.Do("click save", "type file_name robot", "click file_save", "click popup_ok", "click file_close");
            // After switching to SCOUT, no active object named ActionoMotor2 exists.
            run.Editor("SCOUT");
            Assert.Null(GameObject.Find("ActionoMotor2"));
            run.Do("click load", "click file_select", "click file_load", "wait 1");
            // Loading the EXPLORER file switches GUI_Crea.ROBOT and the header title back, and the
            // motor returns to cell 3,3.
            Assert.Equal("EXPLORER", GUI_Crea.ROBOT);
            Assert.Equal("CREA - EXPLORER", GameRun.Find("header_title").GetComponent<UnityEngine.UI.Text>().text);
            Assert.NotNull(GameRun.Find("ActionoMotor2"));
            Assert.Equal("gb_motor2_3_3", GameRun.At(3, 3).name);
            Assert.Empty(EngineHost.errors);
        }

        [Fact]
        public void TheEditorKeepsItsProjectBetweenVisitsButNotALearnOne()
        {
            using GameRun run = new GameRun();
            // The drag to 450,650 lands at cell 3,3, as the names checked below show, and leaving
            // with back writes current_DROID.lab.
            run.Do("click MAKE", "click sel robot_4", "wait 1", "drag ActionoMove 450 650", "click move_down", "click speed_1", "click back", "wait 0.5");
            Assert.True(File.Exists(Path.Combine(run.dataPath, "current_DROID.lab")));
            run.Do("click MAKE", "click sel robot_4", "wait 1");
            Assert.Equal(new[] { "gb_start_0_3", "gb_move_3_3" }, BlockGrid.instance.blockList.Select(b => b.name));
            // move_down with speed_1 is stored as the negative of SPEED_LOW in the first
            // parameter.
            Assert.Equal(-RobotControllerBLE.SPEED_LOW, (float)GameRun.At(3, 3).GetComponent<GraphicBlock>().GetParamsGraphicBlock()[0]);

            // A learn activity of the same robot, built to its end and left, saves nothing.
            run.Do("click back", "wait 0.5");
            byte[] saved = File.ReadAllBytes(Path.Combine(run.dataPath, "current_DROID.lab"));
            // The learn activity fills its grid to five blocks; leaving it must leave both the
            // saved bytes and the count of .lab files unchanged.
            run.Do("click LEARN", "click sel robot_4", "click select_A", "wait 1", "click popup_ok", "click tutorial_skip", "wait 2", "click popup_ok");
            Assert.Equal(5, BlockGrid.instance.blockList.Count);
            run.Do("click tutorial_back", "wait 0.5");
            Assert.Equal(saved, File.ReadAllBytes(Path.Combine(run.dataPath, "current_DROID.lab")));
            Assert.Single(Directory.GetFiles(run.dataPath, "*.lab"));
            Assert.Empty(EngineHost.errors);
        }
    }
}
