/*
 * Builds and switches the tabbed block palette. Awake stores the instance in s_current, which
 * every static method here depends on. Start fills the "pink" tab with one draggable button per
 * sound source and the "green" tab with one button per block id of the current robot, then opens
 * "green". Switching tabs closes the active tab, opens the requested one and recolors the shared
 * line image. ValidatePosition compares a block's bottom edge with this panel's height in screen
 * pixels.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GUI_TabManager : MonoBehaviour {

    public Image _img_line;
    public Transform _grid;
    public SingleTab[] _single_tabs;
    public Canvas _canvas;
    public Canvas _canvasGrid;
    public GameObject _button_play;

    SingleTab _st_active;
    public static GUI_TabManager s_current; 

    // Use this for initialization
    void Awake () {
        // Awake runs before any Start, so other objects' Start methods and the static helpers find
        // this instance.
        s_current = this;
    }

    void Start () {

        SoundCollector.singleton().Initialize();
        List<SoundSource> list_sounds = SoundCollector.singleton().GetAllSoundSorecs();

        if (list_sounds != null) {
            
            // The index i picks the slot "loc_i" in the pink tab, so the i-th sound goes into slot
            // i.
            for (int i = 0; i < list_sounds.Count; ++i) {
                CreateSoundButton (list_sounds[i], i);
            }
        }

        ReloadActionTab ();
        ActivateTabById ("green");    
	}

    private void Update()
    {
        // This is checked every frame, and the play button stays hidden while the tutorial is
        // active.
        _button_play.SetActive (!TutorialManager.isActive);
    }

	public static void ResetTab()
	{
		s_current.ReloadActionTab ();
	}

    public void ReloadActionTab()
    {
        this.ClearAllMotorButton();
        string[] list_id_blocks = PlayerRobot.GetBlocksByID(GUI_Crea.ROBOT,RobotType.NONE);

        if (list_id_blocks != null)
        {
            for (int i = 0; i < list_id_blocks.Length; ++i)
            {
                // In the MAKE_ACTIVITY status, "MotorLineButton" is left out. Its index is still
                // consumed, so slot loc_i stays empty.
                if (PlayerRobot.last_active_status_game == STATUS_GAME.MAKE_ACTIVITY && list_id_blocks[i] == "MotorLineButton")
                    continue;
                this.CreatMotorButton(i, list_id_blocks[i]);
            }
        }
    }


    /// <summary>
    /// Returns the panel height in screen pixels: sizeDelta height times the canvas scale factor,
    /// for example 200 × 1.5 = 300. The other computed values are only logged.
    /// </summary>
    public static float GetY()
    {
		float scale = s_current._canvas.scaleFactor;
        RectTransform rt = s_current.transform.GetComponent<RectTransform>();
        Vector3 pos = s_current.transform.position;

        float h = rt.sizeDelta.y * rt.lossyScale.y;

        Debug.Log(" G ----> " + rt.sizeDelta.y * scale);

        float wP = pos.y - (h * rt.pivot.y) * scale;
        Debug.Log(" G2 ----> " + wP);

        return rt.sizeDelta.y * scale;
    }

	/// <summary>
	/// The block's bottom edge is its y minus height × pivot × grid scale. For example, y 500,
	/// height 100, lossy scale 1, pivot 0.5 and scale 1 give 450. Against a GetY of 200, that
	/// returns true.
	/// </summary>
	public static bool ValidatePosition(Transform t_block)
    { 

		float scale = s_current._canvasGrid.scaleFactor;

        RectTransform rt = t_block.GetComponent<RectTransform>();
        Vector3 pos = t_block.position;

        float h = rt.sizeDelta.y * rt.lossyScale.y;

		float wP = pos.y - (h * rt.pivot.y) * scale;

        Debug.Log(" :: B2 ----> " + wP);
        Debug.Log(" :: B3 ----> " + GetY());

        return wP > GetY();
    }



    /// <summary>
    /// Each child of the green container is a slot. Only what sits inside each slot is destroyed,
    /// so the loc_ slots survive for CreatMotorButton.
    /// </summary>
    void ClearAllMotorButton()
    {
        SingleTab s_t = this.getSingleTabById("green");
        foreach (Transform trn in s_t._cnt.transform)
        {
            foreach (Transform tr2 in trn)
            {
                Destroy(tr2.gameObject);
            }
        }
    }

    void CreatMotorButton(int n_pos, string id)
    {
        SingleTab s_t = this.getSingleTabById("green");

        Transform t_loc = s_t._cnt.transform.Find("loc_" + n_pos);
        // The prefab is loaded by block id, and the name drops "Button". For example,
        // "MotorLineButton" becomes "ActionoMotorLine".
        GameObject motor = Instantiate(Resources.Load("Prefabs/" + id, typeof(GameObject))) as GameObject;
        motor.name = "Actiono" + id;
        motor.name = motor.name.Replace("Button", string.Empty);

        motor.transform.parent = t_loc;
        motor.transform.localScale = Vector3.one;
        motor.transform.localPosition = Vector3.zero;
        motor.transform.tag = "ElementGreen";
		
        // DRAGGABLE
		DraggableInstantiator drg_i = motor.transform.GetComponent<DraggableInstantiator>();
		// The spawner receives the slot index and the shared _grid transform.
		drg_i.setButton (n_pos, _grid);
    }

    void CreateSoundButton(SoundSource ss, int n_pos)
    {
        SingleTab s_t = this.getSingleTabById("pink");

        Transform t_loc = s_t._cnt.transform.Find("loc_" + n_pos);
        GameObject sound_button = Instantiate(Resources.Load("Prefabs/SoundButton", typeof(GameObject))) as GameObject;
        sound_button.name = "sound";

        sound_button.transform.parent = t_loc;
        sound_button.transform.localScale = Vector3.one;
        sound_button.transform.localPosition = Vector3.zero;

        // DRAGGABLE
        DraggableInstantiator drg_i = sound_button.transform.GetComponent<DraggableInstantiator>();
        // Sound buttons pass the sound source's id instead of the slot index.
        drg_i.setButton(ss.id, _grid);
    }

    public static void ActivateTabById(string p_id)
    {
        SingleTab st = s_current.getSingleTabById(p_id);
        // Asking for the tab that is already open returns early, so nothing is closed and
        // reopened.
        if (st == s_current._st_active) 
            return;
  
        s_current.CloseCurrentTab();
        st._btn.OpenButton();
        // The visible panel of a tab is the grandparent of _cnt, and that object is what is shown
        // and hidden.
        st._cnt.transform.parent.parent.gameObject.SetActive(true);
        s_current._img_line.color = st._color;
        s_current._st_active = st;

    }

    public void CloseCurrentTab()
    {
        // Nothing is open before the first ActivateTabById call.
        if (this._st_active == null) return;
        this._st_active._btn.CloseButton();
        this._st_active._cnt.transform.parent.parent.gameObject.SetActive(false);
	}

    /// <summary>
    /// This is a linear search where the first matching id wins, and an unknown id gives null.
    /// </summary>
    public SingleTab getSingleTabById(string p_id)
    {
        foreach(SingleTab st in this._single_tabs)
        {
            if (st.id == p_id)
                return st;
        }
        return null;
    }

    public void PlayButtonSound()
    {
        TORDAZA.Sounds.PlayClip("Button", false);
    }
}
