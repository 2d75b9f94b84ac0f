/*
 * Runs the main menu. Awake makes sure a PlayerRobot exists, and Start fills each robot panel with
 * its translated name and sprite, then replays the last open section. MoveTo fires the section's
 * animator trigger, records the panel and updates the header title. GoTo takes a robot choice and
 * either loads a scene directly or opens a two-option popup whose callback (build, activity, make
 * or controller) picks the build or learn entry and loads the matching scene. The chosen values
 * are handed to other scenes through static fields such as GUI_Crea.ROBOT,
 * TutorialManager.ACTIVITY, LoaderModelTimeline.MODEL_SELECTED and GUI_remote_controller.ROBOT.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using System;

public class GUI_main_menu : MonoBehaviour {
	public static GUI_main_menu s_current;

	//Animator di tutte le sezioni
	public Animator _animator_main;

	//le sezioni Robot dentro sel_controller	
	public GameObject _panel_robot;
	public GameObject[] _selection_panels;
	public GameObject _logo_torvedor;


	private GameObject _free_robot;

	/// <summary>
	/// Being static, it stays false across later menu loads, so only the very first PlaySlide call
	/// is silent.
	/// </summary>
	private static bool s_first_time_slide = true;

	// Use this for initialization
	void Awake () {
		// The AudioListener access below reads PlayerRobot.s_current right away, so the PLAYER
		// prefab must set it while it is instantiated.
		if(PlayerRobot.s_current == null) Instantiate(Resources.Load("PLAYER"));

		s_current = this;

		if(PlayerRobot.first_start)_logo_torvedor.SetActive(true);

		//Per test audio
		PlayerRobot.s_current.GetComponent<AudioListener>().enabled = true;
	}

	void Start () {
		PlayerRobot.last_active_status_game = STATUS_GAME.MAIN_MENU;

		// Covers every RobotType below NONE and finds its panel by name, e.g. index 2 gives "sel
		// robot_2". Missing panels are skipped.
		for(int i=0; i<(int)RobotType.NONE; i++){
			Transform panel_robot = _panel_robot.transform.Find("sel robot_" + i);
			if(panel_robot == null)continue;

			Transform robot_name = panel_robot.Find("robot/name/Text");
			string n_robot = ((RobotType)i).ToString().ToLower();

			if(robot_name != null)robot_name.GetComponent<Text>().text =  ((RobotType)i).ToTranslation();

			Transform image_obj = panel_robot.Find ("robot/image");
			if(image_obj != null){	
				// The spider's sprite is stored under a different file name, so the name is
				// swapped before loading.
				if(n_robot == "spider") {
					n_robot = "predatore";
				}

				Image ri = image_obj.GetComponent<Image>();				
				Sprite img = Resources.Load<Sprite>("sprite/" + n_robot);

				// A robot with no sprite gets the placeholder at 0.7 scale and becomes
				// _free_robot, the panel MoveTo hides in LEARN and BUILD. If several lack a
				// sprite, the last one wins. Robots with a sprite use 0.75.
				if(img == null) {
					ri.enabled = true;
					img = Resources.Load<Sprite>("sprite/work_in_progress");
					ri.sprite = img;
					ri.SetNativeSize();
					image_obj.localScale = new Vector3(.7F, .7F, 1F);
					_free_robot = panel_robot.gameObject;
				}else{
					ri.enabled = true;
					ri.sprite = img;
					ri.SetNativeSize();
					image_obj.localScale = new Vector3(.75F, .75F, 1F);
				}
			}
		}		
		Debug.Log(" -- " + PlayerRobot.last_active_main_panel.ToString());
		// Only panels whose enum value is above MAIN are restored, using the "_start" trigger
		// variant.
		if(PlayerRobot.last_active_main_panel > MAIN_PANEL.MAIN)MoveTo(PlayerRobot.last_active_main_panel.ToString(), true);
	}

	public static void BackInMainMenu(){
		s_current.BackButton();
	}
	public void BackButton(){
		// Back works only from the four sub-section states; in any other animator state, such as
		// mid-transition, the call is ignored.
		if(
			_animator_main.GetCurrentAnimatorStateInfo(0).IsName("anim_enter_sel_controller") ||
			_animator_main.GetCurrentAnimatorStateInfo(0).IsName("anim_enter_learn") ||
			_animator_main.GetCurrentAnimatorStateInfo(0).IsName("anim_enter_build") ||
			_animator_main.GetCurrentAnimatorStateInfo(0).IsName("anim_test_sound")
		)
		{
			_animator_main.SetTrigger("back");
			PlayerRobot.last_active_main_panel = MAIN_PANEL.MAIN;
		}
	}


	public void GoToRemoteControllerSel(){
		PlayerRobot.last_active_status_game = STATUS_GAME.REMOTE_CONTROLLER; 
		SceneManager.LoadScene("scenes/RemoteController");		
	}

	public void GoToActivitySel(int n_activity){
		GameObject go = new GameObject();
		go.name = "ACTIVITY";
		// The component type is built from the number, e.g. 3 gives "Activity3", and added to a
		// new ACTIVITY object before the scene load.
		System.Type type = System.Type.GetType("Activity" + n_activity);
		go.AddComponent(type);
		SceneManager.LoadScene("ATTIVITA");
	}

	public void GoToTestAudio(){
		if(_animator_main.GetCurrentAnimatorStateInfo(0).IsName("anim_enter_main")){
			_animator_main.SetTrigger("test_sound");
		}
	}

	public void GoToMake(int n = 0){
		// n indexes the selected robot's builds and must be in range.
		RobotDefinition rd = PlayerRobot.selected_robot_decription._builds[n];

		//Anche se non è un activity per forza di cose vengono chiamate cosi tutte le robo 
		GUI_Crea.ROBOT = rd._id_activity;
		PlayerRobot.last_active_status_game = STATUS_GAME.MAKE_FREE;
		SceneManager.LoadScene("scenes/CreateFlowBlock");
	}

	public void openPopup(){
		SystemPopup.OpenSimplePopUp("Prova", "Prova", Response);
	}

	public void Response(RESPONSE_POPUP rp){}

	/// <summary>
	/// Blocks repeated clicks once a viewer load has started.
	/// </summary>
	bool gotoTimeline = false;
	public void GoToViewer(Text text){
		if(gotoTimeline)return;
		gotoTimeline = true;
		// Spaces are stripped from the label, e.g. "Robot One" becomes "RobotOne".
		LoaderModelTimeline.MODEL_SELECTED = text.text.Replace(" ", string.Empty);		
		StartCoroutine(LoadTimeLine());		
	}

	IEnumerator LoadTimeLine(){
		// The half-second wait runs before the status change and scene load.
		yield return new WaitForSeconds(0.5F);
		PlayerRobot.last_active_status_game = STATUS_GAME.BUILD;
		SceneManager.LoadScene("TIMELINE/Viewer");
	}

	//SWITCH
	public void MoveTo(string s_mp){ MoveTo(s_mp, false); }
	void MoveTo(string s_mp, bool start){
		// Enum.Parse is case-sensitive and throws if the string names no MAIN_PANEL member.
		MAIN_PANEL mp = (MAIN_PANEL)Enum.Parse( typeof(MAIN_PANEL), s_mp);
		
		// This needs _free_robot to have been set in Start, which happens only when some robot
		// sprite is missing.
		if(mp == MAIN_PANEL.LEARN || mp == MAIN_PANEL.BUILD){
			_free_robot.SetActive(false);
		}else{
			_free_robot.SetActive(true);
		}

		// Each section has its own trigger: its name in lower case.
		string extra = mp.ToString().ToLower();
		// For example, LEARN restored from Start fires "learn_start" instead of "learn".
		if(start)extra += "_start";
		_animator_main.SetTrigger(extra);

		PlayerRobot.last_active_main_panel = mp;		
		GUI_Main_Base.sSetTitle(GetTitleById(mp));
	}

	string GetTitleById(MAIN_PANEL mp){
		// Every panel other than BUILD, LEARN and REMOTE_CONTROLLER, including MAIN and MAKE, gets
		// the CREA title.
		if(mp == MAIN_PANEL.BUILD) return Localization.getTranslation("$000$COSTRUISCI", '$');
		if(mp == MAIN_PANEL.LEARN) return Localization.getTranslation("$002$IMPARA", '$');
		if(mp == MAIN_PANEL.REMOTE_CONTROLLER) return Localization.getTranslation("$003$CONTROLLA", '$');
		return Localization.getTranslation("$001$CREA", '$');
	}

	public void GoTo(int n_robot){
		RobotType n_r = (RobotType)n_robot;
		// Values at or past NONE clear the selection and stop.
		if(n_r >= RobotType.NONE) {
			PlayerRobot.selected_robot = RobotType.NONE;
			return;
		}

		PlayerRobot.selected_robot = n_r;		
		GUI_remote_controller.ROBOT = string.Empty;

		// In the controller panel, robots other than GUARDIAN and SPIDER go straight to the scene.
		// Those two open a variant popup that ResponseSelectController answers.
		if(
			PlayerRobot.last_active_main_panel == MAIN_PANEL.REMOTE_CONTROLLER &&
			!(PlayerRobot.selected_robot == RobotType.GUARDIAN || PlayerRobot.selected_robot == RobotType.SPIDER)
		){
			GoToRemoteControllerSel();
			return;
		}

		// These robots skip the popup in BUILD and MAKE and use entry 0; in other panels they fall
		// through to the popup.
		if(
			PlayerRobot.selected_robot == RobotType.LAB ||
			PlayerRobot.selected_robot == RobotType.DROID ||
			PlayerRobot.selected_robot == RobotType.FREE
		){
			if(PlayerRobot.last_active_main_panel == MAIN_PANEL.BUILD){
				SetBuild(0);
				return;
			}else if(PlayerRobot.last_active_main_panel == MAIN_PANEL.MAKE){
				GoToMake(0);
				return;
			}
		}
		
		// The default popup picks a build using robot names. LEARN switches to activity selection
		// with descriptions instead, and MAKE and REMOTE_CONTROLLER then replace only the
		// callback, keeping the robot-name buttons.
		Action<RESPONSE_POPUP> response = ResponseSelectBuild;
		String message = "$437$SELEZIONA IL ROBOT";
		bool robot_name = true;
		if (PlayerRobot.last_active_main_panel == MAIN_PANEL.LEARN) {
			message = "$039$SELEZIONA L'ATTIVITà";
			message = message.ToUpper();
			response = ResponseSelectActivity;
			robot_name = false;
		}

		// Both buttons are built from learn entries 0 and 1, so the robot description needs at
		// least two learns.
		GameObject go1 = GetLearnButton(0, robot_name);
		GameObject go2 = GetLearnButton(1, robot_name);
		
		if(PlayerRobot.last_active_main_panel == MAIN_PANEL.MAKE) response = ResponseSelectMake;
		if(PlayerRobot.last_active_main_panel == MAIN_PANEL.REMOTE_CONTROLLER) response = ResponseSelectController;

		SystemPopup.OpenSelect(message, go1, go2, response);
	}

	//Apre il Popup di scelta versioni robo
	public void ResponseSelectController(RESPONSE_POPUP rp){
		// For GUARDIAN, A gives GUARDIAN and anything else gives SENTINEL. For SPIDER, only A sets
		// PREDA; B leaves ROBOT empty as GoTo cleared it.
		if(rp == RESPONSE_POPUP.CLOSE)return;

		if(PlayerRobot.selected_robot == RobotType.GUARDIAN){
			if(rp == RESPONSE_POPUP.SELECT_A) GUI_remote_controller.ROBOT = "GUARDIAN";
			else GUI_remote_controller.ROBOT = "SENTINEL";
		}
		if(PlayerRobot.selected_robot == RobotType.SPIDER){		
			if(rp == RESPONSE_POPUP.SELECT_A) GUI_remote_controller.ROBOT = "PREDA";
		}
		
		GoToRemoteControllerSel();
	}

	public void ResponseSelectActivity(RESPONSE_POPUP rp){
		if(rp == RESPONSE_POPUP.CLOSE)return;
		
		int n_select = 0;
		// Any answer other than CLOSE or SELECT_B picks entry 0.
		if(rp == RESPONSE_POPUP.SELECT_B) n_select = 1;

		string activity  = PlayerRobot.selected_robot_decription._learns[n_select]._id_activity;
		TutorialManager.ACTIVITY = activity;

		// If there are fewer builds than learns, fall back to build 0. For example, SELECT_B with
		// one build gives index 1, which is at least 1, so it becomes 0.
		if(n_select >= PlayerRobot.selected_robot_decription._builds.Length) n_select = 0;
		GUI_Crea.ROBOT = PlayerRobot.selected_robot_decription._builds[n_select]._id_activity;
		PlayerRobot.last_active_status_game = STATUS_GAME.MAKE_ACTIVITY;
		SceneManager.LoadScene("scenes/CreateFlowBlock");
	}

	string NameRobot(string id){
		switch(id){
			case "activity_3": return "$439$";
			case "activity_4": return "$440$";
			case "activity_5": return "$441$";
			case "activity_6": return "$442$";
			case "activity_7": return "$443$";
			case "activity_8": return "$444$";
		}
		return string.Empty;
	}

	GameObject GetLearnButton(int i, bool robot_name, bool build = false){
		// Indices 0 to 2 are accepted; others return null.
		if(i < 0 || i > 2)return null;
		RobotDescription re_de = PlayerRobot.selected_robot_decription;
		RobotDefinition rd = re_de._learns[i];
		if(build) rd = re_de._builds[i];

		GameObject prefab = Resources.Load("Prefabs/sel_generic") as GameObject;
		GameObject go = Instantiate(prefab) as GameObject;
		SelectGeneric sg = go.transform.GetComponent<SelectGeneric>();
		if(sg != null){
			// With robot_name, ids activity_3 to activity_8 show their translation key and other
			// ids show empty text; otherwise the entry's description is shown.
			sg.SetupSelection("sprite/" + rd._image, robot_name ? NameRobot(rd._id_activity) : rd._description);
		}
		
		return go;
	}

	public void SetBuild(int n = 0){
		// Build n's id becomes the model the viewer loads after the delayed coroutine.
		RobotDefinition rd = PlayerRobot.selected_robot_decription._builds[n];
		LoaderModelTimeline.MODEL_SELECTED = rd._id_activity;
			
		StartCoroutine(LoadTimeLine());
	}

	//Apre il Popup di scelta versioni robo
	public void ResponseSelectBuild(RESPONSE_POPUP rp){
		if(rp == RESPONSE_POPUP.CLOSE)return;		
		int n_select = 0;
		if(rp == RESPONSE_POPUP.SELECT_B) n_select = 1;

		SetBuild(n_select);
	}

	public void ResponseSelectMake(RESPONSE_POPUP rp){
		if(rp == RESPONSE_POPUP.CLOSE)return;
		int n_select = 0;
		if(rp == RESPONSE_POPUP.SELECT_B) n_select = 1;

		GoToMake(n_select);
	}

	public void PlaySlide() {    		
		// The first call only clears the flag.
		if(s_first_time_slide) {
			s_first_time_slide = false;
			return;
		}
		TORDAZA.Sounds.PlayClip("slide");
	}
	
}
