/*
 * Exercises debug scenes and helpers outside the activities. These cover path search on TestPath's
 * grid (by the S and D keys and by single steps), placing a block through the selector, drag-drawn
 * lines in RectLine and test_input, and the Editors file and process helpers. They also cover a
 * collider raycast extension, AutoCenterButtonInfo layout and the Drawing.DrawLine matrix. Most
 * tests load a scene through GameRun and read results back from named objects: slot colours, the
 * children of "lines", and Text and Image components. SlotColor reads a grid cell's Image colour
 * by its "slot_x_y" name.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using TORDAZA;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Xunit;

namespace Tests
{
    public class DebugTests
    {
        static Color SlotColor(int x, int y)
        {
            return GameRun.Find("slot_" + x + "_" + y).GetComponent<Image>().color;
        }

        [Fact]
        public void TestPathSearchesOnSAndDrawsThePathOnD()
        {
            using var run = new GameRun("TestPath");
            // S runs the search from (0,4) to (12,6): the start turns green, the goal red, and
            // explored cells such as (1,4) cyan.
            run.Do("key S");
            Assert.Equal(Color.green, SlotColor(0, 4));
            Assert.Equal(Color.red, SlotColor(12, 6));
            Assert.Equal(Color.cyan, SlotColor(1, 4));
            // D draws the found path as one RectTransform per tile under "lines" and paints the
            // path tiles green.
            run.Do("key D");
            List<RectTransform> lines = GameRun.Find("lines").transform.Cast<Transform>().Cast<RectTransform>().ToList();
            // 15 tiles from (12,6) back to (0,4): 14 segments of one cell step (110) and the start.
            Assert.Equal(15, lines.Count);
            // A segment's length is taken as its longer side, whichever axis it lies along, so the
            // first 14 must add up to 14 × 110 = 1540.
            Assert.Equal(14 * 110f, lines.Take(14).Sum(l => Mathf.Max(l.sizeDelta.x, l.sizeDelta.y)));
            // All 15 path tiles, start included, must be green after D.
            Assert.Equal(15, GameRun.Find("grid").GetComponentsInChildren<GridSlot>().Count(s => s.GetComponent<Image>().color == Color.green));
            Assert.Empty(EngineHost.errors);
        }

        // block_ref moves the selector onto itself and puts a new Block_A in it, where the selector is.
        [Fact]
        public void TestPathBlockRefPutsANewBlockInTheSelector()
        {
            using var run = new GameRun("TestPath");
            // The selector must end at block_ref's position with exactly one child at that same
            // position.
            run.Do("click block_ref");
            Transform selected = GameRun.Find("selected").transform;
            Assert.Equal(GameRun.Find("block_ref").transform.position, selected.position);
            Assert.Equal(selected.position, Assert.Single(selected.Cast<Transform>()).position);
            Assert.Empty(EngineHost.errors);
        }

        [Fact]
        public void AStepByStepSearchReachesItsGoal()
        {
            using var run = new GameRun("TestPath");
            // SetupParameters takes the start, the goal and the grid; each AvanzaStepbyStep call
            // advances the search by one step.
            SearchParameters.singleton().SetupParameters(new Vector2(0, 4), new Vector2(12, 6), DynamicGrid.s_current);
            // Fourteen steps must be enough to reach (12,6) from (0,4).
            for (int i = 0; i < 14; i++)
                SearchParameters.singleton().AvanzaStepbyStep();
            Assert.Equal(Color.red, SlotColor(12, 6));
            Assert.Equal(Color.green, SlotColor(0, 4));
            // Cells (12,5) and (6,4) turning cyan show cells explored on the way.
            Assert.Equal(Color.cyan, SlotColor(12, 5));
            Assert.Equal(Color.cyan, SlotColor(6, 4));
            // A second search starts from its own start alone, not from the nodes of the one before.
            SearchParameters.singleton().SetupParameters(new Vector2(2, 0), new Vector2(2, 6), DynamicGrid.s_current);
            // Six steps must carry the new search down column 2 from (2,0) to its goal at (2,6).
            for (int i = 0; i < 6; i++)
                SearchParameters.singleton().AvanzaStepbyStep();
            Assert.Equal(Color.red, SlotColor(2, 6));
            // A start with no open neighbour ends its search at once; no step goes on from the last one.
            GameRun.Find("slot_1_0").GetComponent<GridSlot>().is_walkable = false;
            GameRun.Find("slot_0_1").GetComponent<GridSlot>().is_walkable = false;
            // With (1,0) and (0,1) closed, the start (0,0) has no open neighbour.
            SearchParameters.singleton().SetupParameters(new Vector2(0, 0), new Vector2(12, 6), DynamicGrid.s_current);
            SearchParameters.singleton().AvanzaStepbyStep();
            // Slot (2,6), the previous goal, still being red shows the step did not carry on the
            // earlier search.
            Assert.Equal(Color.red, SlotColor(2, 6));
            Assert.Empty(EngineHost.errors);
        }

        [Fact]
        public void RectLineTouchDragBetweenCellsDrawsAStraightLine()
        {
            using var run = new GameRun("RectLine");
            // The two drags must leave exactly one line object, 900 long and 6 thick, placed at
            // cell_0_1's local position.
            run.Do("drag cell_3_1 500 550", "drag cell_1_0 1000 100");
            Transform lines = GameRun.Find("lines").transform;
            RectTransform line = (RectTransform)Assert.Single(lines.Cast<Transform>());
            Assert.Equal(new Vector2(900f, 6f), line.sizeDelta);
            Assert.Equal(GameRun.Find("cell_0_1").transform.localPosition, line.localPosition);
        }

        [Fact]
        public void TestInputTouchDragDrawsALine()
        {
            using var run = new GameRun("test_input");
            // The drag must give a UILineRenderer whose two points run from (960,540) to the drop
            // point (1200,800).
            run.Do("drag area 1200 800");
            UILineRenderer line = GameRun.Find("lines").GetComponentInChildren<UILineRenderer>();
            Assert.Equal(new[] { new Vector2(960f, 540f), new Vector2(1200f, 800f) }, line.Points);
        }

        [Fact]
        public void TheEditorsFileHelpersRoundTrip()
        {
            using var run = new GameRun("TestPath");
            // The a/b folders are never created by the test, so SaveText must succeed in a folder
            // that did not exist.
            string dir = Path.Combine(run.dataPath, "a", "b");
            Assert.True(Editors.SaveText(Path.Combine(dir, "t.txt"), "ciao"));
            Assert.Equal("ciao", Editors.LoadText(Path.Combine(dir, "t.txt")));
            // Asking for a missing file with true must yield an empty string.
            Assert.Equal("", Editors.LoadText(Path.Combine(dir, "new.txt"), true));
            Assert.True(Editors.Save(Path.Combine(run.dataPath, "c", "v.bin"), new SerializableVector2(3, 4)));
            // The vector must survive a binary save and load through SerializableVector2 and its
            // conversion to Vector2.
            Assert.Equal(new Vector2(3, 4), (Vector2)(SerializableVector2)Editors.Load(Path.Combine(run.dataPath, "c", "v.bin")));
            Assert.NotEmpty(Editors.LoadBinary(Path.Combine(run.dataPath, "c", "v.bin")));
            // Only t.txt and v.bin may be found across both subfolders; they are sorted by name
            // because the listing order is not fixed.
            List<string> files = Editors.CollectFiles(null, run.dataPath, "*.txt;*.bin", true, "new");
            Assert.Equal(new[] { "t.txt", "v.bin" }, files.Select(Path.GetFileName).OrderBy(f => f));
            string got = null;
            // LoadFromURL is a coroutine, so it is started on the grid's MonoBehaviour, and the
            // 0.1 s wait lets it call back.
            DynamicGrid.s_current.StartCoroutine(Editors.LoadFromURL(Path.Combine(dir, "t.txt"), w => got = w.text));
            run.Do("wait 0.1");
            Assert.Equal("ciao", got);
            // Sys returns the command's output wrapped after a "stdout:[" marker.
            Assert.Contains("stdout:[ hi", Editors.Sys("echo", "hi"));
            // An output larger than the pipe holds is read while the command runs.
            Task<string> big = Task.Run(() => Editors.Sys("seq", "100000"));
            // The 20 s limit makes a blocked read fail the test instead of hanging it.
            Assert.True(big.Wait(20000), "seq never ended");
            Assert.EndsWith("99999\n100000\n]\n", big.Result);
            // Either file may be files[0]; removing either leaves a single match.
            Editors.RemoveFile(files[0]);
            Assert.Single(Editors.CollectFiles(null, run.dataPath, "*.txt;*.bin", true, "new"));
        }

        [Theory]
        [InlineData(0.95f, true)]
        [InlineData(0f, false)]
        public void RaycastReverseIfFailHitsTheNearFaceFromInside(float z, bool hits)
        {
            using var run = new GameRun("TestPath");
            BoxCollider box = new GameObject("box").AddComponent<BoxCollider>();
            box.size = new Vector3(2f, 2f, 2f);
            // The box spans -1 to 1 on each axis, so a ray from z = 0.95 starts inside it, 0.05
            // short of the face at z = 1.
            Assert.Equal(hits, box.RaycastReverseIfFail(new Ray(new Vector3(0f, 0f, z), Vector3.forward), out RaycastHit hit));
            if (hits)
                Assert.Equal(1f, hit.point.z, 4);
        }

        // No icon, a label 280 wide, a limit 200 wide: the label is narrowed to 180 and ends at 100.
        [Fact]
        public void AutoCenterNarrowsALabelWiderThanTheLimit()
        {
            using var run = new GameRun("TestPath");
            // The object is built 200 wide and 60 tall and serves as the limit.
            GameObject go = Host.Build.Go("info", null, 0f, 0f, 200f, 60f);
            AutoCenterButtonInfo info = go.AddComponent<AutoCenterButtonInfo>();
            info.limit = (RectTransform)go.transform;
            info.img = Host.Build.Image("icon", go);
            info.text = Host.Build.Text("label", go, new string('a', 40));
            // The short wait lets the component lay out the label during a frame.
            run.Do("wait 0.02");
            Assert.Equal(new Vector2(10f, 0f), info.text.rectTransform.anchoredPosition);
            Assert.Equal(new Vector2(180f, 40f), info.text.rectTransform.sizeDelta);
        }

        [Fact]
        public void DrawLineStretchesAndTurnsTheTextureOntoTheSegment()
        {
            // The segment from (0,0) to (3,4) is 5 long.
            Drawing.DrawLine(new Vector2(0f, 0f), new Vector2(3f, 4f), Color.red, 1f);
            Matrix4x4 m = GUI.lastDrawnMatrix;
            // A unit step along x, taken at mid-height (y = 0.5), must map through the drawn
            // matrix onto the segment vector (3,4). This shows the texture was both stretched and
            // turned onto the segment.
            Vector3 along = m.MultiplyPoint3x4(new Vector3(1f, 0.5f, 0f)) - m.MultiplyPoint3x4(new Vector3(0f, 0.5f, 0f));
            Assert.Equal(3f, along.x, 4);
            Assert.Equal(4f, along.y, 4);
            // After drawing, GUI.matrix and GUI.color must be back to identity and white.
            Assert.Equal(Matrix4x4.identity, GUI.matrix);
            Assert.Equal(Color.white, GUI.color);
        }
    }
}
