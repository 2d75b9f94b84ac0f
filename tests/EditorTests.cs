using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The block editor: cell (x, y) of the grid is at screen (150 + 100 x, 950 - 100 y).
    /// </summary>
    public class EditorTests
    {
        [Fact]
        public void ThePaletteShowsTheBuildsBlocksAndTheSounds()
        {
            using GameRun run = new GameRun().Editor("SCOUT");
            GameObject green = GameRun.Find("cnt_green");
            // The SCOUT build shows only these two green blocks.
            Assert.Equal(new[] { "ActionoMove", "ActionoTurn" }, green.GetComponentsInChildren<DraggableInstantiator>().Select(d => d.name));
            run.Do("click tab_pink");
            Assert.False(green.activeInHierarchy);
            // The pink tab lists every sound, in the collector's order.
            Assert.Equal(SoundCollector.singleton().GetAllSoundSorecs().Select(s => s.name),
                GameRun.Find("cnt_pink").GetComponentsInChildren<DraggableInstantiator>().Select(d => d._title.text));
        }

        [Fact]
        public void ABlockIsPlacedOnAFreeCellAndRefusedElsewhere()
        {
            using GameRun run = new GameRun().Editor();
            var placed = run.Do("drag ActionoMotor1 " + GameRun.Cell(2, 3));
            // A placed block's name is its kind followed by its cell.
            Assert.Equal("gb_motor1_2_3", GameRun.At(2, 3).name);
            Assert.Contains(placed, l => l.StartsWith("sound: Build_Special_0"));
            Assert.Contains("tooltip: rotation_left rotation_right rotation_stop", placed);
            run.Do("click rotation_left", "click speed_1");

            // Cell(4, 7) is refused as a position; the popup must be dismissed before the next
            // drag.
            Assert.Contains("popup: ERRORE | Inserisci il blocco in una posizione valida.", run.Do("drag ActionoMove " + GameRun.Cell(4, 7)));
            run.Do("click popup_ok");
            // An occupied cell is refused too.
            Assert.Contains("popup: ERRORE | Inserisci il blocco in una posizione valida.", run.Do("drag ActionoMove " + GameRun.Cell(2, 3)));
            // The start block plus the motor; neither refused drop added a block.
            Assert.Equal(2, BlockGrid.instance.blockList.Count);
            // A refused drop leaves no dragged copy behind.
            Assert.Null(GameObject.Find("tmp"));
            Assert.Empty(EngineHost.errors);
        }

        static bool Shown(string slot)
        {
            return GameRun.Find(slot).GetComponent<RawImage>().enabled;
        }

        [Fact]
        public void AnActionBlockIsConfiguredByItsTooltips()
        {
            using GameRun run = new GameRun().Editor();
            run.Place("ActionoMotor1", 2, 3);
            Assert.Contains("tooltip: speed_0 speed_1 speed_2", run.Do("click rotation_left"));
            run.Do("click speed_1");
            GBActionBlock gb = GameRun.At(2, 3).GetComponent<GBActionBlock>();
            Assert.Equal(StateGraphicBlock.PLACED, gb._actual_state);
            Assert.Equal(new[] { "cmd_rotation_left", "cmd_speed_1" }, gb.gobjs_params1.Concat(gb.gobjs_params2).Where(g => g.activeSelf).Select(g => g.name));
            // The placeholders hide once both parameters are set.
            Assert.False(gb.ph_params1.activeSelf || gb.ph_params2.activeSelf);

            // Clicking a set parameter reopens its tooltip so it can be changed.
            Assert.Contains("tooltip: speed_0 speed_1 speed_2", run.Do("click gb_motor1_2_3/cmd_speed_1"));
            run.Do("click speed_2");
            Assert.Equal(new[] { "cmd_rotation_left", "cmd_speed_2" }, gb.gobjs_params1.Concat(gb.gobjs_params2).Where(g => g.activeSelf).Select(g => g.name));
            Assert.Empty(EngineHost.errors);
        }

        [Fact]
        public void GreenBlocksSideBySideStackAndRunTogether()
        {
            using GameRun run = new GameRun().Editor();
            run.Place("ActionoTurn", 2, 3, "turn_left");
            run.Place("ActionoMove", 3, 3, "move_up", "speed_2");
            // Only the start is linked; the move takes part because it sits next to the turn.
            run.Do("click gb_start_0_3/out", "click gb_turn_2_3/in");
            BloccoVerde turn = (BloccoVerde)GameRun.At(2, 3), move = (BloccoVerde)GameRun.At(3, 3);
            Assert.True(turn.isMain);
            Assert.False(move.isMain);
            Assert.Same(move, turn.GetNextStackable());
            Assert.Null(turn.GetNext()[0]);
            // A stacked block's input is hidden, so no line can reach it.
            Assert.False(Shown("gb_move_3_3/in"));

            // Play runs the move as the turn's brother: one command turns while moving.
            Assert.Contains(run.Do("click play", "wait 0.2"), l => l.StartsWith("robot: motors 0=BACKWARD 65% 2.50s 1=FORWARD 100%"));
            LogicBlock logic = turn.GetComponent<LogicBlock>();
            Assert.Same(move.GetComponent<LogicBlock>(), logic.brotherBlock);
            Assert.Null(logic.nextBlock);
            Assert.Empty(EngineHost.errors);
        }

        [Fact]
        public void LinkingAnOutToAnInDrawsALineRoutedAroundTheBlocks()
        {
            using GameRun run = new GameRun().Editor();
            run.Place("ActionoTurn", 2, 3, "turn_left");
            run.Place("ActionoMove", 4, 3, "move_up", "speed_2");
            // Linking two outputs or two inputs makes no link; only the start-to-move link below
            // counts.
            run.Do("click gb_turn_2_3/out", "click gb_move_4_3/out");
            run.Do("click gb_turn_2_3/in", "click gb_move_4_3/in");
            run.Do("click gb_start_0_3/out", "click gb_move_4_3/in");
            Assert.Same(GameRun.At(4, 3), GameRun.At(0, 3).GetNext()[0]);
            Link line = Object.FindObjectOfType<Link>();
            Assert.Equal("gb_move_4_3", line.IN.parentBlock.name);
            // Straight on, the line would cross the turn block.
            Assert.True(line.transform.childCount > 1);
            Assert.Single(LinkManager.activeLinks);
            // Above the blocks the line's run is closed to later lines from its third tile on.
            Assert.Equal(new[] { true, true, false, false, false }, Enumerable.Range(6, 5).Select(x => PathFinder.singleton().GetTile(new Vector2(x, 14))._walkable));
            Assert.Empty(EngineHost.errors);
        }

        [Fact]
        public void ALongPressThenADragMovesABlockAndItsLinks()
        {
            using GameRun run = new GameRun().Editor();
            run.Place("ActionoMove", 3, 3, "move_up", "speed_2");
            run.Do("click gb_start_0_3/out", "click gb_move_3_3/in");
            // The press must be held 0.6 seconds before a drag will move a placed block.
            run.Do("press gb_move_3_3", "wait 0.6", "drag gb_move_3_3 " + GameRun.Cell(5, 5));
            Assert.Null(GameRun.At(3, 3));
            Assert.Equal("gb_move_5_5", GameRun.At(5, 5).name);
            Assert.Same(GameRun.At(5, 5), Object.FindObjectOfType<Link>().IN.parentBlock);
            Assert.Same(GameRun.At(5, 5), GameRun.At(0, 3).GetNext()[0]);
            Assert.Empty(EngineHost.errors);
        }

        // While one finger drags a block, a second finger's drag moves no other block, from the
        // palette or from the grid.
        [Fact]
        public void WhileOneBlockIsDraggedASecondDragIsRefused()
        {
            using GameRun run = new GameRun().Editor();
            run.Place("ActionoMove", 3, 3, "move_up", "speed_2");
            run.Place("ActionoTurn", 5, 3, "turn_left");
            run.Do("press gb_move_3_3", "wait 0.6");
            GameObject move = GameRun.Find("gb_move_3_3");
            // Cell(3, 3) is at screen (150 + 300, 950 - 300) = (450, 650). This drag is begun by
            // hand and left open so it is still running while the second finger drags.
            PointerEventData first = new PointerEventData(EventSystem.current) { position = new Vector2(450f, 650f), pointerDrag = move };
            ExecuteEvents.Execute(move, first, ExecuteEvents.beginDragHandler);
            run.Do("drag ActionoTurn " + GameRun.Cell(7, 3), "press gb_turn_5_3", "wait 0.6", "drag gb_turn_5_3 " + GameRun.Cell(7, 5));
            Assert.Null(GameRun.At(7, 3));
            Assert.Null(GameObject.Find("tmp"));
            // The turn stays on the centre of its cell.
            Assert.Equal(BlockGrid.instance.CellCenterPosition(5, 3), (Vector2)GameRun.At(5, 3).transform.localPosition);

            // (450, 450) is Cell(3, 5).
            first.position = new Vector2(450f, 450f);
            ExecuteEvents.Execute(move, first, ExecuteEvents.endDragHandler);
            run.Do("wait 0.1");
            // The moved block is removed and added again, so it now comes last in the list.
            Assert.Equal(new[] { "gb_start_0_3", "gb_turn_5_3", "gb_move_3_5" }, BlockGrid.instance.blockList.Select(b => b.name));
            Assert.Empty(EngineHost.errors);
        }

        [Fact]
        public void DeleteModeRemovesBlocksAndLinesAndTheTrashRemovesABlock()
        {
            using GameRun run = new GameRun().Editor();
            run.Place("ActionoMove", 3, 3, "move_up", "speed_2");
            run.Place("ActionoTurn", 5, 3, "turn_left");
            run.Do("click gb_start_0_3/out", "click gb_move_3_3/in", "click gb_move_3_3/out", "click gb_turn_5_3/in");

            run.Do("click pencil", "click lineaParent#1");
            Assert.Single(LinkManager.activeLinks);
            // The removed line was the start's link, so the start no longer has a next block.
            Assert.Null(GameRun.At(0, 3).GetNext()[0]);
            run.Do("click gb_move_3_3");
            Assert.Null(GameRun.At(3, 3));
            // Deleting a block takes its lines with it.
            Assert.Empty(LinkManager.activeLinks);
            run.Do("click rubber", "click gb_turn_5_3");
            // Switching to the rubber ends delete mode, so this click deletes nothing.
            Assert.NotNull(GameRun.At(5, 3));

            // (1820, 380) is the trash.
            run.Do("press gb_turn_5_3", "wait 0.6", "drag gb_turn_5_3 1820 380");
            Assert.Equal(new[] { "gb_start_0_3" }, BlockGrid.instance.blockList.Select(b => b.name));
            Assert.Null(GameObject.Find("gb_turn_5_3"));
            // A block pulled from the palette straight onto the trash goes as well.
            Assert.DoesNotContain(run.Do("drag ActionoTurn 1820 380"), l => l.StartsWith("popup: "));
            Assert.Equal(new[] { "gb_start_0_3" }, BlockGrid.instance.blockList.Select(b => b.name));
            Assert.Empty(EngineHost.errors);
        }

        [Fact]
        public void ResetAsksThenClearsTheGridAndPutsTheStartBack()
        {
            using GameRun run = new GameRun().Editor();
            run.Place("ActionoMove", 3, 3, "move_up", "speed_2");
            run.Do("click gb_start_0_3/out", "click gb_move_3_3/in");
            // Reset clears nothing until the popup is answered.
            Assert.Contains("popup: RESET | Vuoi cancellare tutto il progetto?", run.Do("click reset"));
            run.Do("click popup_yes");
            Assert.Equal(new[] { "gb_start_0_3" }, BlockGrid.instance.blockList.Select(b => b.name));
            Assert.Same(GameRun.At(0, 3), Object.FindObjectOfType<BloccoStart>());
            Assert.Empty(LinkManager.activeLinks);
            Assert.Empty(EngineHost.errors);
        }

        [Fact]
        public void ABlockOnTheRightEdgeHasNoNeighbourInTheNextRow()
        {
            using GameRun run = new GameRun().Editor();
            run.Place("ActionoMove", 9, 2, "move_up", "speed_2");
            // Cell (0,3) holds the start, and the block at the end of the row must not take it as
            // its neighbour.
            Assert.Null(GameRun.At(9, 2).GetNext()[0]);
            // With no neighbour, the exit stays shown so it can be linked.
            Assert.True(Shown("gb_move_9_2/out"));
        }

        [Fact]
        public void AConditionWhoseExitIsTakenOverKeepsItsEntry()
        {
            using GameRun run = new GameRun().Editor();
            run.Place("ConditionButton", 3, 3, "controller_pression");
            run.Place("ActionoMove", 4, 3, "move_up", "speed_2");
            // Placing the move next to the condition links it as the condition's next block.
            Assert.Same(GameRun.At(4, 3), GameRun.At(3, 3).GetNext()[0]);
            Assert.False(Shown("gb_condition_3_3/out"));
            Assert.True(Shown("gb_condition_3_3/in"));
            Assert.Empty(EngineHost.errors);
        }

        [Fact]
        public void TheDiverterFollowsTheBlocksLinkedToItsShownExits()
        {
            using GameRun run = new GameRun().Editor();
            run.Place("ActionoMove", 6, 2, "move_up", "speed_2");
            run.Place("ActionoTurn", 6, 4, "turn_left");
            run.Place("DiverterButton", 3, 3, "controllerdiv_random");
            run.Do("click gb_diverter_3_3/out_3", "click gb_turn_6_4/in", "click gb_diverter_3_3/out_1", "click gb_move_6_2/in");
            // The blocks come in the order of the exits, out_1 first, not in the order the links
            // were made.
            Assert.Equal(new[] { GameRun.At(6, 2), GameRun.At(6, 4) }, GameRun.At(3, 3).GetNext());
            // A line's first tile, the exit's, is closed to the lines drawn after it.
            Assert.False(PathFinder.singleton().GetTile(new Vector2(19, 18))._walkable);

            // Nothing may touch the exits.
            Assert.Contains(run.Do("drag ConditionButton " + GameRun.Cell(4, 3)), l => l.StartsWith("popup: ERRORE"));
            // Changing the number of exits drops the old links: three exits, none linked.
            run.Do("click popup_ok", "click gb_diverter_3_3/cmd_nexit", "click nexit_3");
            Assert.Equal(new Block[3], GameRun.At(3, 3).GetNext());
            Assert.Empty(EngineHost.errors);
        }

        // A join stacked on the start leaves the exit's link no room for a line: it is not kept, and
        // the exit links elsewhere.
        [Fact]
        public void TheDiverterDoesNotFollowALinkLeftWithNoLine()
        {
            using GameRun run = new GameRun().Editor();
            run.Place("DemuxButton", 1, 3, "nexit_2");
            run.Place("DiverterButton", 3, 3, "controllerdiv_random");
            run.Place("ActionoMove", 6, 3, "move_up", "speed_2");
            // The join stacked on the start leaves no room for a line, so this link is not kept.
            run.Do("click gb_diverter_3_3/out_3", "click gb_demux_1_3/in_3");
            Assert.Empty(LinkManager.activeLinks);
            Assert.Equal(new Block[2], GameRun.At(3, 3).GetNext());
            run.Do("click gb_diverter_3_3/out_3", "click gb_move_6_3/in");
            // The first exit stays unlinked and the second now holds the move.
            Assert.Equal(new[] { null, GameRun.At(6, 3) }, GameRun.At(3, 3).GetNext());
        }
    }
}
