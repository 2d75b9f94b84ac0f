/*
 * Queues popup requests and shows them one at a time through a singleton kept across scene loads.
 * The static Open* methods build a DataPopup and append it to the queue. Update shows the head of
 * the queue when nothing is displayed: FAQ entries go through faq, everything else through sp.
 * When the popup reports back, CallbackFromPopup waits for the end of the frame, then removes the
 * head and frees the slot. Reading s_current instantiates the SystemPopup prefab from Resources if
 * no instance has registered yet.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using SmartLocalization;

/// <summary>
/// System popup.
/// </summary>
public class SystemPopup : MonoBehaviour
{
	public SimplePopup sp;
	public SimplePopup sp_light;
	public LoadPopup lp;
	public SelectPopup selp;
	public FaqPopup faq;

	public GameObject _button_tutorial;

    //singleton
    [HideInInspector]
    public static SystemPopup current;

    //array Data_Popup
    private List<DataPopup> _data_popups;
    /// <summary>
    /// Index of the displayed entry. It is -1 when idle and 0 while the head of the queue is shown.
    /// </summary>
    int _current_popup;

    void Awake()
    {
        current = this;
        // Keeps the popup system and its queue alive across scene loads.
        DontDestroyOnLoad(this);

        _current_popup = -1;
        if (_data_popups == null)
        {
            _data_popups = new List<DataPopup>();
        }
    }

    void Update()
    {
        // The shown entry stays in the list while displayed and is removed only in WaitEndFrame.
        if (_current_popup == -1 && _data_popups.Count > 0)
        {
            _current_popup = 0;
            DataPopup dp = _data_popups[_current_popup];

            if (dp._p_type == POPUP_TYPE.FAQ)
            {
                faq.Show(CallbackFromPopup);
            }
            else
            {
                sp.Show(dp, CallbackFromPopup);
            }
        }
    }

    public static SystemPopup s_current
    {
        get{
            if(current == null)
            {
                // Instantiating runs the prefab's Awake, which assigns current, so the return
                // below sees the new instance.
                Instantiate(Resources.Load("SystemPopup"));
            }

            return current;
        }
    }

    public static bool isOpen
    {
        get {
            if (s_current == null) return false;
            // This reads s_current, so checking isOpen can create the popup system.
            return s_current._current_popup >= 0;
        }
    }

    public static bool isOpenFaq
    {
        get
        {
            if (s_current == null) return false;
            return s_current.faq.isActiveAndEnabled;
        }
    }

    /// <summary>
    /// The response is not used here. This method only advances the queue.
    /// </summary>
    public void CallbackFromPopup( RESPONSE_POPUP rp )
    {
        StartCoroutine(WaitEndFrame());
    }

    /// <summary>
    /// Removal and reset happen after the frame finishes, so the next queued entry is shown on a
    /// later Update.
    /// </summary>
    IEnumerator WaitEndFrame()
    {
        yield return new WaitForEndOfFrame();

        _data_popups.RemoveAt(0);
        _current_popup = -1;
    }

    public static void OpenQuestionPopUp(string title, string body, System.Action<RESPONSE_POPUP> callback)
    {
        DataPopup dp = new DataPopup();
        dp.SetQuestion(title, body, callback);
        s_current._data_popups.Add(dp);
    }

    public static void OpenLightPopUp( string title, string body, System.Action<RESPONSE_POPUP> callback)
    {
        DataPopup dp = OpenSimplePopUp( title, body, callback);
		dp.SetLight();
    }

    public static DataPopup OpenSimplePopUp( string title, string body, System.Action<RESPONSE_POPUP> callback)
    {
        DataPopup dp = new DataPopup();
        // A popup without a callback is flagged as informational.
        dp._info = (callback == null);
        dp.SetSimple(title, body, callback);
        s_current._data_popups.Add(dp);

        return dp;
    }

    public static void OpenImagePopUp( string title, string body, GameObject p_go, System.Action<RESPONSE_POPUP> callback )
    {
        DataPopup dp = new DataPopup();
        dp.SetSimpleImage(title, body, p_go, callback);
        s_current._data_popups.Add(dp);
    }

    public static void OpenImagePopUp(string title, string body, string name_sprite, System.Action<RESPONSE_POPUP> callback)
    {
        // The sprite is set on the loaded prefab asset before cloning, so the clone carries it.
        GameObject image_go = Resources.Load("Prefabs/clean_image") as GameObject;
        Image p_prefab_image = image_go.GetComponent<Image>();
        Sprite sprite = Resources.Load<Sprite>( name_sprite );
        if (p_prefab_image != null)
        {
            p_prefab_image.sprite = sprite;
            p_prefab_image.SetNativeSize();
        }

        image_go = Instantiate(image_go) as GameObject;
        // Passes the clone to the GameObject overload, which queues it.
        SystemPopup.OpenImagePopUp(title, body, image_go, callback);
    }

    public static void OpenFaqPopUp()
    {
        DataPopup dp = new DataPopup();
        dp.SetFaqPopUp();
        s_current._data_popups.Add(dp);
    }

    public static void CloseSimplePopUp()
    {
        // Does nothing while no popup is displayed.
        if (s_current._current_popup >= 0)
        {
			s_current.sp.ClosedPopUp();
        }
    }

    public static void OpenLoad()
    {
        if (s_current.lp != null)
        {
			s_current.lp.gameObject.SetActive(true);
            s_current.lp.OpenLoad();
        }
    }

    public static void OpenSave()
    {
        if (s_current.lp != null)
        {
			s_current.lp.gameObject.SetActive(true);
            s_current.lp.OpenSave();
        }
    }

    public static void tempOpen()
    {
        s_current.sp.gameObject.SetActive(true);
    }

    public static void OpenSelect( string title, GameObject sel_A, GameObject sel_B, System.Action<RESPONSE_POPUP> callback )
    {
        s_current.selp.gameObject.SetActive(true);
        s_current.selp.Show(title, sel_A, sel_B, callback);
    }

    public void GoBackForTutorial()
    {
        CloseSimplePopUp();
        TORDAZA.Sounds.PlayClip("Cancel", false);
        GUI_Crea.ExitMainMenu();
    }

    public void GoSkipForTutorial(Button b)
    {
        PlaySoundClick();
        CloseSimplePopUp();
        TutorialManager.sSkipTutorial(b);
    }

    public void PlaySoundClick()
    {
        TORDAZA.Sounds.PlayClip("Button", false);
    }

    /// <summary>
    /// Every direct child is activated, whatever the active flag says.
    /// </summary>
    public static void ShowButtonForTutorial( bool active = true )
    {
        GameObject go = s_current._button_tutorial;
        go.SetActive(active);

        foreach (Transform tr in go.transform)
        {
            tr.gameObject.SetActive(true);
        }
    }
}
