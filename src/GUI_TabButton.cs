/*
 * Drives a tab header. Opening plays its animation and disables the Button so the open tab can't
 * be clicked again, and closing re-enables it. SelectTab hands the id to GUI_TabManager, and
 * SingleTab groups an id with its button, content and color.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUI_TabButton : MonoBehaviour {
	Animator _anim;
	Button _btn;

	void Awake(){
		_anim = GetComponent<Animator>();
		_btn = GetComponent<Button>();
	}

	void Update () {}	

	public void CloseButton(){
		if(_anim)_anim.Play("tab_btn_close");		
		if(_btn)_btn.enabled = true;
	}
	public void OpenButton(){
		if(_anim)_anim.Play("tab_btn_open");		
		if(_btn)_btn.enabled = false;
	}
	public void SelectTab(string id_tab){
		GUI_TabManager.ActivateTabById(id_tab);
	}
}

[System.Serializable]
public class SingleTab{
	public string id;
	public GUI_TabButton _btn;
	public GameObject _cnt;
	public Color _color;
}
