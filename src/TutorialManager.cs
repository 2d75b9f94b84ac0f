using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Guide of the learn mode. In free building there is no tutorial: every placement and link is
/// accepted and nothing is hinted.
/// </summary>
public class TutorialManager : MonoBehaviour
{
    public static string ACTIVITY = "";

    static AnimationCurve s_glow_curve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 1.1f));

    public static bool isActive { get { return false; } }
    public static bool isActivity { get { return false; } }
    public static bool isActivityEnded { get { return false; } }
    public static bool isEnableDrag { get { return true; } }
    public static Color GlowColor { get { return Color.green; } }
    public static AnimationCurve GlowCurve { get { return s_glow_curve; } }

    public static bool BlockPlaced(Block block, Vector2 cell) { return true; }
    public static bool LinkCreating(LinkSlot start, LinkSlot end) { return true; }
    public static void LinkCanceled() { }
    public static void OnValueInserted(float value) { }
    public static void OnTooltipClosed() { }
    public static void CallbackPopup(RESPONSE_POPUP rp) { }
    public static void sSkipTutorial(Button b) { }
    public static bool IRLineFollowingUseBaseVersion(IRLineFollowingLogic logic) { return true; }
}
