using UnityEngine;
using UnityEngine.UI;

public class TutorialManager : MonoBehaviour
{
    public static string ACTIVITY = "";
    public static bool isActive { get { throw new System.NotImplementedException(); } }
    public static bool isActivity { get { throw new System.NotImplementedException(); } }
    public static bool isActivityEnded { get { throw new System.NotImplementedException(); } }
    public static bool isEnableDrag { get { throw new System.NotImplementedException(); } }
    public static Color GlowColor { get { throw new System.NotImplementedException(); } }
    public static AnimationCurve GlowCurve { get { throw new System.NotImplementedException(); } }

    public static bool BlockPlaced(Block block, Vector2 cell) { throw new System.NotImplementedException(); }
    public static bool LinkCreating(LinkSlot start, LinkSlot end) { throw new System.NotImplementedException(); }
    public static void LinkCanceled() { throw new System.NotImplementedException(); }
    public static void OnValueInserted(float value) { throw new System.NotImplementedException(); }
    public static void OnTooltipClosed() { throw new System.NotImplementedException(); }
    public static void CallbackPopup(RESPONSE_POPUP rp) { throw new System.NotImplementedException(); }
    public static void sSkipTutorial(Button b) { throw new System.NotImplementedException(); }
    public static bool IRLineFollowingUseBaseVersion(IRLineFollowingLogic logic) { throw new System.NotImplementedException(); }
}
