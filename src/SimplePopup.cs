/*
 * DataPopup holds what a popup shows: its type, localized title and body, an optional object, info
 * and light flags, and a callback. SimplePopup displays it. Show copies a DataPopup into the view,
 * and SetAndOpenPopUp fills the texts and turns on the buttons for the type. ClosePopup records
 * the pressed answer and fires the close trigger. ClosedPopUp then reports the answer to both
 * callbacks, resets the state and hides the popup; subclasses extend it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;


public class DataPopup
{
    public string _title;
    public string _body;
    public POPUP_TYPE _p_type;

    public bool _info;
    public GameObject _go;
    public bool _light;

    public Action<RESPONSE_POPUP> _callback_popup;

    public void SetQuestion(string title, string body, System.Action<RESPONSE_POPUP> response)
    {
        // A question uses SIMPLE_YES, which later shows buttons 1 and 2.
        _p_type = POPUP_TYPE.SIMPLE_YES;
        SetGenericData(title, body, response);
    }


    public void SetSimple(string title, string body, System.Action<RESPONSE_POPUP> response)
    {
        _p_type = POPUP_TYPE.SIMPLE;
        SetGenericData(title, body, response);
    }

    public void SetSimpleImage(string title, string body, GameObject p_go, System.Action<RESPONSE_POPUP> response)
    {
        _p_type = POPUP_TYPE.SIMPLE;
        _go = p_go;
        SetGenericData(title, body, response);
    }

    void SetGenericData(string title, string body, System.Action<RESPONSE_POPUP> response)
    {
        // Only text for which Localization.hasDelimiter is true is translated, and titles are also
        // upper-cased. Other text passes through unchanged.
        if (Localization.hasDelimiter(title)) {
            title = Localization.getTranslation(title,'$').ToUpper();
        }

        if (Localization.hasDelimiter(body)) {
            body = Localization.getTranslation(body, '$');
        }

        this._title = title;
        this._body = body;
        this._callback_popup = response;
    }

    public void SetFaqPopUp()
    {
        this._p_type = POPUP_TYPE.FAQ;
        // A FAQ popup has no callback, and OpenPopup shows no buttons for this type.
        this._callback_popup = null;
    }

    public void SetLight()
    {
        this._light = true;
    }
}

public class SimplePopup : MonoBehaviour
{
    public Text _txt_title;
    public Text _txt_body;
    public Text _txt_image_body;
    public List<Button> _buttons;
    public GameObject _go_to_add;

    public delegate void ButtonResponse(RESPONSE_POPUP rp);
    /// <summary>
    /// Show sets this callback and closing does not clear it, while _action_response is reset after
    /// each close.
    /// </summary>
    public ButtonResponse _callback_popup;


    [HideInInspector]
    public Action<RESPONSE_POPUP> _action_response;
    public Animator _anim;
    public RESPONSE_POPUP _last_rp;

    Color originalBkgColor;


    private void Awake()
    {
        _anim = transform.GetComponent<Animator>();
        // NONE means no button has been pressed yet.
        this._last_rp = RESPONSE_POPUP.NONE;

        // The background color is kept so an info popup, which makes it clear, does not stop the
        // next Show from restoring it.
        originalBkgColor = this.GetComponent<Image>().color;
    }

    private void Update()
    {
        // While layer 0 transitions into the named state, the ButtonResponse callback receives the
        // last answer.
        if (this._anim.IsInTransition(0))
        {
            if (this._anim.GetNextAnimatorStateInfo(0).IsName(" animController.stateA"))
            {
                // Avviene un istante prima
                if (_callback_popup != null)
                {
                    _callback_popup(this._last_rp);
                }
                Debug.Log(" -- Update --");
            }
        }
    }

    public void Show(DataPopup dp, ButtonResponse cp)
    {
        _callback_popup = cp;

        Image main_img = GetComponent<Image>();

        // An info popup lets clicks through, has a transparent background and hides button 0 after
        // opening.
        main_img.raycastTarget = !dp._info;
        main_img.color = dp._info ? Color.clear : this.originalBkgColor;

        SetAndOpenPopUp(dp._title, dp._body, dp._callback_popup, dp._p_type);
        // This runs after SetAndOpenPopUp has cleared _go_to_add, so the new object is not
        // destroyed.
        if (dp._go != null)
        {
            SetGameObjectAndImage(dp._go, dp._body);
        }

        if (dp._info)
        {
            this._buttons[0].gameObject.SetActive(false);
        }
    }

    public void SetAndOpenPopUp(string title, string body, System.Action<RESPONSE_POPUP> act_res, POPUP_TYPE popup_type = POPUP_TYPE.SIMPLE)
    {
        if (_txt_title != null)
        {
            this._txt_title.text = title;
        }

        if (_txt_body.text != null)
        {
            _txt_body.gameObject.SetActive(true);
            _txt_body.text = body;
        }
        if (_txt_image_body != null)
        {
            _txt_image_body.gameObject.SetActive(false);
        }

        // Children left from an earlier popup are destroyed before anything new is added.
        this.CleanGoToAdd();

        this._action_response = act_res;
        this.OpenPopup(popup_type);
    }

    public void SetGameObjectAndImage(GameObject go, string body)
    {
        if (_txt_body.text != null)
        {
            _txt_body.gameObject.SetActive(false);
        }
        if (_txt_image_body != null)
        {
            _txt_image_body.gameObject.SetActive(true);
            _txt_image_body.text = body;
        }

        // The object is reparented at unit scale and the container's origin, and CleanGoToAdd
        // destroys it on close.
        go.transform.parent = this._go_to_add.transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
    }

    private void OpenPopup(POPUP_TYPE popup_type)
    {
        this.gameObject.SetActive(true);

        // All buttons start hidden. SIMPLE shows button 0 only, SIMPLE_YES shows buttons 1 and 2,
        // and any other type shows none, so the list needs at least three entries.
        foreach (var b in this._buttons) { b.gameObject.SetActive(false); }

        if (popup_type == POPUP_TYPE.SIMPLE)
        {
            this._buttons[0].gameObject.SetActive(true);
        }

        else if (popup_type == POPUP_TYPE.SIMPLE_YES)
        {
            this._buttons[1].gameObject.SetActive(true);
            this._buttons[2].gameObject.SetActive(true);
        }
    }

    public void ClosePopup(int n_response)
    {
        // n_response is cast straight to RESPONSE_POPUP, so it must be a valid enum value.
        this._last_rp = (RESPONSE_POPUP)n_response;

        this._anim.SetTrigger("close");
    }

    public virtual void ClosedPopUp()
    {
        Debug.Log("ClosedPopUp " + _txt_title.text);
        // The action callback hears only real answers, but the ButtonResponse callback is called
        // even with NONE.
        if ((_action_response != null) && (this._last_rp != RESPONSE_POPUP.NONE))
        {
            this._action_response(this._last_rp);
        }
        if (_callback_popup != null)
        {
            this._callback_popup(this._last_rp);
        }

        // The answer and action are reset after the callbacks, so the next opening starts clean.
        this._last_rp = RESPONSE_POPUP.NONE;
        this._action_response = null;
        this.CleanGoToAdd();
        this.gameObject.SetActive(false);
    }

    private void CleanGoToAdd()
    {
        if (this._go_to_add != null)
        {
            foreach (Transform trn in this._go_to_add.transform)
            {
                Destroy(trn.gameObject);
            }
        }
    }

    public void PlayButtonSound()
    {
        TORDAZA.Sounds.PlayClip("Button", false);
    }

    public void PlayBackButton()
    {
        TORDAZA.Sounds.PlayClip("Cancel", false);
    }
}
