using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

/// <summary>
/// Guide of the learn mode (STATUS_GAME.MAKE_ACTIVITY). The activity's reference program
/// (StreamingAssets/Tutorial/&lt;activity&gt;.lab) is walked one block or link at a time, in the order it
/// was made, and each step shows the hints of its guide (&lt;activity&gt;.tut). Only the expected block
/// at the expected cell, configured as in the program, and the expected link are accepted; when no
/// step remains the program can be run. In free building every placement and link is accepted and
/// nothing is hinted.
/// </summary>
public class TutorialManager : MonoBehaviour
{
    public static string ACTIVITY = "";

    const string FOLDER = "/Tutorial/";
    const string TITLE = "$004$TUTORIAL";

    static TutorialManager s_current;
    static AnimationCurve s_glow_curve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.5f, 1.1f), new Keyframe(1f, 1f));

    // Highlight of the cell where the next block goes (a child of the grid).
    public TutorialGlow _glow;

    bool _learn;
    bool _replaying;
    SchemeSerializer _serializer;
    JSONNode _tut;
    int _step;
    // The step's block once placed, until it is configured as in the program.
    Block _pending;
    LinkSlot[] _ping;
    // Blocks in step order (the start first) and the links accepted so far.
    List<Block> _placed = new List<Block>();
    List<LinkSlot[]> _links = new List<LinkSlot[]>();

    static bool learn { get { return s_current != null && s_current._learn; } }

    public static bool isActive { get { return learn && s_current.Current != null; } }
    public static bool isActivity { get { return learn; } }
    public static bool isActivityEnded { get { return learn && s_current.Current == null; } }
    public static bool isEnableDrag { get { return !learn || s_current.Current != null; } }
    public static Color GlowColor { get { return Color.green; } }
    public static AnimationCurve GlowCurve { get { return s_glow_curve; } }

    object Current { get { return _serializer.GetNextSerializedObject(); } }

    void Awake()
    {
        s_current = this;
        _learn = PlayerRobot.s_current != null && PlayerRobot.last_active_status_game == STATUS_GAME.MAKE_ACTIVITY;
    }

    void Start()
    {
        if (_glow != null)
        {
            _glow.gameObject.SetActive(false);
        }
        if (!_learn)
        {
            return;
        }

        _serializer = FindObjectOfType<SchemeSerializer>();
        string path = Application.streamingAssetsPath + FOLDER + ACTIVITY;
        SchemeSerializer.DeserializePrjFromDisk(path + ".lab", false);
        _tut = SchemeSerializer.LoadTutorial(path + ".tut");

        // The program's first block is the start block, already on the grid.
        _serializer.StepDone(Current);
        _placed.Add(BlockGrid.instance.blockList[0]);
        BeginStep();
    }

    void Update()
    {
        if (_ping != null)
        {
            foreach (LinkSlot s in _ping)
            {
                s.UpdatePing(Time.time % 1f);
            }
        }

        if (_pending != null)
        {
            GraphicBlock gb = _pending.GetComponent<GraphicBlock>();
            if (gb._actual_state == StateGraphicBlock.PLACED && Mismatch(gb.GetParamsGraphicBlock()) < 0)
            {
                NextStep(Current);
            }
        }
    }

    void NextStep(object o)
    {
        _serializer.StepDone(o);
        _step++;
        BeginStep();
    }

    void BeginStep()
    {
        _pending = null;
        StopPing();
        _glow.gameObject.SetActive(false);

        object o = Current;
        if (o == null)
        {
            Hint("$704$Well done, the program is complete! Connect the robot and press Play.");
            return;
        }
        ShowHints(0, 1);

        SerializedBlock sb = o as SerializedBlock;
        if (sb != null)
        {
            _glow.positionGlow = BlockGrid.instance.CellCenterPosition((int)sb.position.x, (int)sb.position.y);
            _glow.sizeGlow = Vector2.one * BlockGrid.instance.cell_size;
            _glow.gameObject.SetActive(true);
            _glow.timerGlow.Start(_glow.timerGlow.duration);
        }
        else
        {
            _ping = _serializer.GetDeserializeLinkSlots((SerializedLink)o);
        }
    }

    void StopPing()
    {
        if (_ping == null)
        {
            return;
        }
        foreach (LinkSlot s in _ping)
        {
            s.SetActive(true);
            s.SetActive(false);
        }
        _ping = null;
    }

    // The step's hints from..to-1; the first is shown when the step begins, the others once its
    // block is placed.
    void ShowHints(int from, int to)
    {
        JSONNode hints = _tut == null ? null : _tut["steps"][_step]["tutorials"];
        for (int i = from; hints != null && i < hints.Count && i < to; i++)
        {
            Hint(hints[i]);
        }
    }

    static void Hint(string text)
    {
        SystemPopup.OpenSimplePopUp(TITLE, text, CallbackPopup);
    }

    // Index of the first parameter that differs from the program's, -1 when all match.
    int Mismatch(object[] vars)
    {
        object[] expected = ((SerializedBlock)Current).parameters;
        for (int i = 0; i < expected.Length; i++)
        {
            if (vars == null || i >= vars.Length || !expected[i].Equals(vars[i]))
            {
                return i;
            }
        }
        return -1;
    }

    // The value typed into the block, when its program has one (timer seconds, counter turns).
    object TypedValue()
    {
        object[] expected = ((SerializedBlock)Current).parameters;
        if (expected.Length > 1 && (expected[1] is float || expected[1] is int))
        {
            return expected[1];
        }
        return null;
    }

    public static bool BlockPlaced(Block block, Vector2 cell)
    {
        if (!learn)
        {
            return true;
        }
        return s_current.Placed(block, cell);
    }

    bool Placed(Block block, Vector2 cell)
    {
        // A block of an earlier step moved elsewhere keeps its place in the list, which the links
        // of the program count on; once the program is complete blocks move freely.
        if (Current == null)
        {
            return true;
        }
        int i = _placed.IndexOf(block);
        if (i >= 0)
        {
            BlockGrid.instance.blockList.Remove(block);
            BlockGrid.instance.blockList.Insert(i, block);
            return true;
        }

        SerializedBlock sb = Current as SerializedBlock;
        if (_pending == null && sb != null && sb.prefabName == block.prefabName && (Vector2)sb.position == cell)
        {
            _pending = block;
            _placed.Add(block);
            _glow.gameObject.SetActive(false);
            ShowHints(1, int.MaxValue);
            return true;
        }

        // The refused block goes, and so does the tooltip its placement opened; links its
        // neighbours lost or handed to it are made again.
        UITooltip.KillTooltip();
        PinchZoom.ScrollEnabled(true);
        block.Delete();
        Block.ReleaseCurrentBlock();
        _replaying = true;
        foreach (LinkSlot[] l in _links)
        {
            LinkSlot linked;
            if (LinkManager.activeLinks.TryGetValue(l[0], out linked) && linked == l[1])
            {
                LinkSlot OUT = l[0].linkType == LinkType.OUT ? l[0] : l[1];
                OUT.parentBlock.LinkCreated(OUT == l[0] ? l[1] : l[0], OUT);
            }
            else
            {
                l[0].ClickCallback(null);
                l[1].ClickCallback(null);
            }
        }
        _replaying = false;
        block.UpdateLinksSlots();

        Hint(_pending != null ? "$705$First finish setting up the block you placed." : "$700$Not this block or not this cell: look at the glowing cell.");
        return false;
    }

    public static bool LinkCreating(LinkSlot start, LinkSlot end)
    {
        if (!learn || s_current._replaying)
        {
            return true;
        }

        LinkSlot[] ping = s_current._ping;
        if (ping != null && ((start == ping[0] && end == ping[1]) || (start == ping[1] && end == ping[0])))
        {
            s_current._links.Add(new LinkSlot[] { start, end });
            s_current.NextStep(s_current.Current);
            return true;
        }

        Hint("$701$Not this link: join the two blinking dots.");
        return false;
    }

    public static void LinkCanceled()
    {
    }

    // Only a typed value is hinted: the timer's default is written while its tooltip closes.
    public static void OnValueInserted(float value)
    {
        if (!learn || s_current._replaying || s_current._pending == null || UITooltip.IsOpen())
        {
            return;
        }

        object expected = s_current.TypedValue();
        if (expected != null && System.Convert.ToSingle(expected) != value)
        {
            Hint(Localization.getTranslation("$702$Write this number in the box:", '$') + " " + expected);
        }
    }

    // A tooltip choice that is not the program's gets a hint; a typed value has its own.
    public static void OnTooltipClosed()
    {
        if (!learn || s_current._pending == null)
        {
            return;
        }

        GraphicBlock gb = s_current._pending.GetComponent<GraphicBlock>();
        if (gb._actual_state != StateGraphicBlock.PLACED)
        {
            return;
        }
        int i = s_current.Mismatch(gb.GetParamsGraphicBlock());
        if (i >= 0 && !(i == 1 && s_current.TypedValue() != null))
        {
            Hint("$703$Not this choice: tap the block's option and choose again.");
        }
    }

    public static void CallbackPopup(RESPONSE_POPUP rp)
    {
    }

    // Skip builds the remaining steps of the program at once.
    public static void sSkipTutorial(Button b)
    {
        if (!learn)
        {
            return;
        }
        s_current.Skip();
        if (b != null)
        {
            b.gameObject.SetActive(false);
        }
    }

    void Skip()
    {
        if (Current == null)
        {
            return;
        }

        UITooltip.KillTooltip();
        PinchZoom.ScrollEnabled(true);
        _replaying = true;
        if (_pending != null)
        {
            _pending.GetComponent<GraphicBlock>().LoadGraphicBlock(((SerializedBlock)Current).parameters);
            _serializer.StepDone(Current);
        }
        while (Current != null)
        {
            _serializer.DeserializeNextStep();
        }
        _replaying = false;
        BeginStep();
    }

    // The line version of the IR condition is the line follower's.
    public static bool IRLineFollowingUseBaseVersion(IRLineFollowingLogic logic)
    {
        return !(isActivity && ACTIVITY == "activity_5");
    }
}
