using UnityEngine;
using UnityEngine.UI;

public class GUI_PopUp : MonoBehaviour {
	public static GUI_PopUp s_current;

	public GameObject _panel_pop_up;


	// Use this for initialization
	void Awake () {
		s_current = this;
		Close();
	}

	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void Close(){
		_panel_pop_up.SetActive(false);
	}

	public static void openPopup(){
		s_current._panel_pop_up.SetActive(true);
	}

}
