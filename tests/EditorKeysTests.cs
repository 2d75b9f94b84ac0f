using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The editor's debug keys: tmpDebug N (walk the chain), K (a block at (5, 2)), C (clear);
    /// GraphicBlockManager A (configure its block); GUI_test_bis L, S, F (load, save, help).
    /// </summary>
    public class EditorKeysTests
    {
        [Fact]
        public void TheDebugKeysWalkPlaceClearConfigureAndOpenThePopups()
        {
            using GameRun run = new GameRun().Editor();
            run.Place("ActionoMove", 3, 3, "move_up", "speed_2");
            run.Place("ActionoTurn", 4, 3, "turn_left");
            run.Do("click gb_start_0_3/out", "click gb_move_3_3/in");

            Assert.Equal(new[] { "gb_move_3_3 (BloccoVerde)", "gb_turn_4_3" }, run.Do("key N").Take(2));
            run.Do("key K");
            Assert.Equal("gb_move_5_2", GameRun.At(5, 2).name);
            run.Do("key C");
            Assert.Empty(BlockGrid.instance.blockList);

            Assert.Contains("tooltip: turn_left turn_right turn_stop", run.Do("key A"));
            run.Do("click turn_right");
            Assert.Contains(run.Do("key L"), l => l.StartsWith("popup: load"));
            Assert.Contains(run.Do("click file_close", "key S"), l => l.StartsWith("popup: save"));
            Assert.Contains(run.Do("click file_close", "key F"), l => l.StartsWith("popup: Blocks"));
            Assert.Empty(EngineHost.errors);
        }
    }
}
