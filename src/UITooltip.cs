/*
 * Drives one shared tooltip through the static s_current. Show activates it, optionally replaces
 * its content, places it beside a reference object with a pointer, plays the open animation and
 * disables pinch scrolling. Closing stores an optional response, and Hide plays the close
 * animation. EndClose then hands the response to the callback, re-enables scrolling, notifies the
 * tutorial manager and clears the open flag. KillTooltip instead deactivates the tooltip at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITooltip : MonoBehaviour {

    public delegate void ResponseTooltip(string response);

    /// <summary>
    /// Set to the last instance whose Awake ran; every static method works on it.
    /// </summary>
    public static UITooltip s_current;

    public Canvas _canvas;
    public GameObject _content;
    public ResponseTooltip response_tooltip;
    
    private string _str_response = null;
    private const float marign = 10;
    private Animator _anim;
    private GameObject _up;
    private GameObject _down;
    private float _up_y; 
    private float _down_y;
    private GameObject _bkg;
    private RectTransform _rt_original;
    private bool OPENED;

    void Awake()
    {
        s_current = this;
        _anim = this.transform.GetComponent<Animator>();
        _up = this.transform.Find("pointer_up").gameObject;
        Debug.Log(" --- > " + this.transform.GetComponent<RectTransform>().sizeDelta.y + " :: " + this.transform.GetComponent<RectTransform>().pivot.y);
        Debug.Log(":: " + _up.transform.GetComponent<RectTransform>().anchoredPosition.y);
        // Stores the pointer's offset from the tooltip's edge rather than its raw position, so
        // SetupPosition can add back half of whatever height the tooltip has after new content.
        _up_y = _up.transform.GetComponent<RectTransform>().anchoredPosition.y - this.transform.GetComponent<RectTransform>().sizeDelta.y * 0.5f;
        Debug.Log(":: ==  " + _up_y);
        _down = this.transform.Find("pointer_down").gameObject;
        _down_y = _down.transform.GetComponent<RectTransform>().anchoredPosition.y + this.transform.GetComponent<RectTransform>().sizeDelta.y * 0.5f;
        _bkg = this.transform.Find("bkg").gameObject;
        Hide();
        SetupSfx();
        OPENED = false;
    }

    public void SetupSfx()
    {
    }

    public static void SetContent(GameObject content)
    {
        // Destroy is deferred to the end of the frame, so the old children are removed after the
        // new content is already attached.
        Transform trans = s_current._content.transform;
        foreach (Transform t in trans)
            Destroy(t.gameObject);
        
        s_current.AddContent(content);
    }

    public void AddContent(GameObject content)
    {
        content.transform.parent = _content.transform;
        content.transform.localScale = Vector3.one;
        content.transform.localPosition = Vector3.zero;
        // The tooltip and its background take the content size plus the margin on each axis; for
        // example, content of 200 by 80 gives 210 by 90.
        Vector2 new_size = content.transform.GetComponent<RectTransform>().sizeDelta + new Vector2(marign, marign);
        this.transform.GetComponent<RectTransform>().sizeDelta = new_size;
        _bkg.transform.GetComponent<RectTransform>().sizeDelta = new_size;
    }

    /// <summary>
    /// Works in screen pixels, scaling sizes by the canvas scale factor, and returns true when the
    /// tooltip goes below the reference with the up pointer.
    /// </summary>
    public bool SetupPosition(GameObject go)
    {
        float factor = _canvas.scaleFactor;
        RectTransform rt_go = go.transform.GetComponent<RectTransform>();
        Vector2 _go_size = new Vector2(rt_go.sizeDelta.x * rt_go.lossyScale.x, rt_go.sizeDelta.y * rt_go.lossyScale.y);
        Vector2 go_pivot = go.transform.GetComponent<RectTransform>().pivot;
        Vector2 _tooltip_size = this.transform.GetComponent<RectTransform>().sizeDelta;
        // X becomes the reference's horizontal center: with width 100, pivot x 0 and factor 1, a
        // reference at x 200 gives 250.
        Vector3 tooltip_pos = go.transform.position;
        tooltip_pos.z = 0;
        
        // X
        tooltip_pos.x = tooltip_pos.x - _go_size.x * go_pivot.x * factor + _go_size.x * 0.5f * factor;

        // Y
        float tooltip_y = tooltip_pos.y - _go_size.y * go_pivot.y * factor - _up.transform.GetComponent<RectTransform>().sizeDelta.y * factor;

        bool up = true;
        float new_y = _up_y;
        Transform new_pointer = null;
        // If placing below leaves less room than the tooltip's own height, it goes above the
        // reference with the down pointer. Example: reference bottom 80, pointer height 20,
        // tooltip height 150, factor 1 gives 60, which is below 150, so it flips.
        if (tooltip_y < _tooltip_size.y * factor)
        {
            tooltip_y = tooltip_pos.y + _go_size.y * (1f - go_pivot.y) * factor + _tooltip_size.y * factor + _down.transform.GetComponent<RectTransform>().sizeDelta.y * factor;
            up = false;
            new_pointer = _down.transform;
            new_y = _down_y;

        } else {
            new_pointer = _up.transform;
        }

        tooltip_pos.y = tooltip_y;
        // The pointer keeps the unclamped x so it still aims at the reference. A center at 30 with
        // width 100 pushes the tooltip to 50, while the pointer stays at 30.
        float pointe_pos_x = tooltip_pos.x;
        if (tooltip_pos.x - _tooltip_size.x * 0.5f * factor < 0)
        {
            tooltip_pos.x = _tooltip_size.x * 0.5f * factor;           
        }
        if (tooltip_pos.x + _tooltip_size.x * 0.5f * factor > Screen.width)
        {
            tooltip_pos.x = Screen.width - _tooltip_size.x * 0.5f * factor;
        }

        this.transform.position = tooltip_pos;
        Vector3 _pointer_pos = new_pointer.position;
        _pointer_pos.x = pointe_pos_x;
        new_pointer.position = _pointer_pos;

        Vector2 p_pos = new_pointer.transform.GetComponent<RectTransform>().anchoredPosition;
        // Re-attaches the pointer to the tooltip's current edge using the offset saved in Awake.
        if (up)
        {
            p_pos.y = new_y + this.transform.GetComponent<RectTransform>().sizeDelta.y * 0.5f;
        } else {
            p_pos.y = new_y - this.transform.GetComponent<RectTransform>().sizeDelta.y * 0.5f;
        }
        new_pointer.transform.GetComponent<RectTransform>().anchoredPosition = p_pos;
        return up;
    }

    public static void Show(GameObject reference, ResponseTooltip p_res_func = null, GameObject content = null)
    {
        s_current.gameObject.SetActive(true);
        // Clears any response left from the previous close.
        s_current._str_response = null;
        s_current.response_tooltip = p_res_func;
        if (content != null)
            SetContent(content);
        bool up = s_current.SetupPosition(reference);
        s_current._up.SetActive(up);
        s_current._down.SetActive(!up);
        s_current._anim.Play("UiToolTip_open");
        PinchZoom.ScrollEnabled(false);
        s_current.OPENED = true;
    }

    public void PlayBackButton()
    {
        TORDAZA.Sounds.PlayClip("Cancel", false);
    }

    public void Hide()
    {
        // Avoids restarting the close animation while the animator is already in the hideTooltip
        // state.
        if (_anim.GetCurrentAnimatorStateInfo(0).IsName("hideTooltip"))
            return;

        _anim.Play("UiToolTip_close");
    }

    public void EndClose()
    {
        if (response_tooltip != null)
            response_tooltip.Invoke(_str_response);
        _str_response = null;
        PinchZoom.ScrollEnabled(true);
        TutorialManager.OnTooltipClosed();
        OPENED = false;
    }

    public static bool IsOpen()
    {
        return s_current.OPENED;
    }

    public static void CloseTooltip(string p_res)
    {
        // Stored before Hide so that EndClose can deliver it.
        s_current._str_response = p_res;
        UITooltip.CloseTooltip();
    }

    /// <summary>
    /// Skips the animation and EndClose, so no callback runs and scrolling is not re-enabled here.
    /// </summary>
    public static void KillTooltip()
    {
        if (s_current == null)
            return;

        s_current.gameObject.SetActive(false);
        s_current.OPENED = false;
    }


    public static void CloseTooltip()
    {
        if (s_current == null)
            return;

        s_current.Hide();
    }

    public static void EnabledClickEverywhere(bool enabled)
    {
        GameObject obj_noclick = s_current.transform.Find("no_click").gameObject;
        obj_noclick.GetComponent<Button>().enabled = enabled;
    }
}
