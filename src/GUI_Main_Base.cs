/*
 * Runs the shared header bar, and Awake stores the newest instance in s_current so the static
 * helpers (Debug_text, sSetTitle, ShowExitButton) can reach it from other screens; calling them
 * before any Awake throws on null. Every frame, Update polls BLE readiness to swap the icon sets
 * and polls whether a connection is enabled to set the switch graphic. Start first forces the
 * icons to the "off" set. GoBack sends the exit to the routine of whichever screen
 * PlayerRobot.last_active_status_game names.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class GUI_Main_Base : MonoBehaviour {
	public static GUI_Main_Base s_current;

	public GameObject[] iconBle_on;
	public GameObject[] iconBle_off;

	public GameObject switch_ble_on;
	public GameObject switch_ble_off;

	public GameObject _button_exit;

	public Text _txt_title;
	public Image _img_title;
	public Sprite[] _sprites_title;

	// Use this for initialization
	void Awake () {
		s_current = this;
	}

	void Start(){
		BLEActive(false);		
	}

	// Update is called once per frame
	void Update () {
		BLEActive(WelnotoRobotBLE.singleton().isConnectionReady());		
		BLESwitch(!RobotControllerBLE.isConnectionEnabled());
	}

	void BLEActive(bool active){		
		foreach(GameObject go in iconBle_on) go.SetActive(active);
		foreach(GameObject go in iconBle_off) go.SetActive(!active);
	}

	public static void Debug_text(string str){
		s_current._txt_title.text = str;
	}

	/// <summary>
	/// Update passes the negated enabled flag, so switch_ble_on shows while a connection is enabled
	/// and switch_ble_off while it is not.
	/// </summary>
	void BLESwitch(bool connect){
		switch_ble_on.SetActive(!connect);
		switch_ble_off.SetActive(connect);
	}

	public void SetTitle(string str){
		_txt_title.text = Localization.getTranslation(str, '$');
	}

	public static void sSetTitle(string str){
		s_current._txt_title.text = str.ToUpper();
		

		// Sprites are indexed by the enum values cast to int, so the array must be at least as
		// long as the highest status or panel value used. A null entry falls back to the
		// main-panel index, and if that is null too the old sprite stays even though the text has
		// changed.
		Sprite title_sprite = s_current._sprites_title[(int)PlayerRobot.last_active_status_game];
		if(title_sprite == null)title_sprite = s_current._sprites_title[(int)PlayerRobot.last_active_main_panel];
		if(title_sprite == null)return;

		s_current._img_title.sprite = title_sprite;
		s_current._img_title.SetNativeSize();
	}	

	public void StartBleConnection(bool connect = true){
		// The connection is toggled only when the request differs from the current enabled state.
		// For example, connect=true while disabled proceeds, unless the device already reports
		// ready, in which case nothing happens.
		if(connect == RobotControllerBLE.isConnectionEnabled())return;
		if(connect && WelnotoRobotBLE.singleton().isConnectionReady())return;
		RobotControllerBLE.ToggleConnection();
	}

	public void Save_Build(){
		SystemPopup.OpenSave();
	}

	public void Load_Build(){
		SystemPopup.OpenLoad();
	}

	public void GoBack(){
		// Any status not listed here does nothing.
		if(PlayerRobot.last_active_status_game == STATUS_GAME.MAIN_MENU) GUI_main_menu.BackInMainMenu();		

		if(PlayerRobot.last_active_status_game == STATUS_GAME.REMOTE_CONTROLLER) GUI_remote_controller.ExitToMainMenu();
		if(PlayerRobot.last_active_status_game == STATUS_GAME.BUILD) PlayerModelTimeline.GotoHome();
		if(PlayerRobot.last_active_status_game == STATUS_GAME.MAKE_ACTIVITY || PlayerRobot.last_active_status_game == STATUS_GAME.MAKE_FREE) GUI_Crea.ExitMainMenu();
	}

	public void FaqButton(){
		SystemPopup.OpenFaqPopUp();
	}

	public static void ShowExitButton(bool active){
		s_current._button_exit.SetActive(active);
	}

	public void PlayButtonSound() {    		
		TORDAZA.Sounds.PlayClip("Button");		
	}
	
	public void PlayBackButton() {    		
		TORDAZA.Sounds.PlayClip("Cancel");
	}

	public void PlayBLESwitchOn(){

	}
	public void PlayBLESwitchOff(){

	}

}
