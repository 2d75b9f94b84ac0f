/*
 * Runs the remote-control screen. Start shows the sensor and motor panels flagged in the selected
 * robot description, overridden by the static ROBOT variant string the main menu sets, fills the
 * sound dropdown and switches BLE to realtime mode. Update lights the IR and pressure indicators
 * from live readings, and the button handlers send move, motor, clamp and sound commands through
 * RobotControllerBLE. Photo and video share _btn_ico_camera as the "recording" flag, which blocks
 * leaving, switching the camera layer and taking photos. Leaving waits, restores the background,
 * releases the device camera and loads the main menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A dropdown option that carries a sound's id alongside its short name, so the selection can be
/// mapped back to a sound.
/// </summary>
public class XDDOPtionData : Dropdown.OptionData{
	public int _id;

	public XDDOPtionData(SoundSource ss) : base(){
		text = ss.short_name;
		_id = ss.id;
	}
}

public class GUI_remote_controller : MonoBehaviour {
	public static GUI_remote_controller s_current;
	public static string ROBOT;

	public GameObject _debug;

	public GameObject _sensor_pression;
	public GameObject _sensor_ir0;
	public GameObject _sensor_ir1;

	public GameObject _nipper_motor; //PinzaMotors
	public GameObject _move_motor; //MoveMotors
	public GameObject _generic_motor; //MotorsLayer	

	public GameObject _camera_layer;
	public GameObject _bkg;

	public Dropdown _dp_sound;

	public TakeCameraScreenshot screenshot;
    public Capture videoCapture;
	public GameObject _btn_camera;
    public GameObject _btn_photo;
	public GameObject _btn_ico_camera;
	public GameObject _panel_txt_sec;
	public Button[] _btns_disable_when_videocapturing;
	
	Vector2 _actual_state_move;
	int _actual_sound;
	private Timer _timer_pinza;
	bool goToMain = false;
	

	void Awkae(){		
	}

	// Use this for initialization
	void Start () {
		// s_current is set in Start, so ExitToMainMenu needs Start to have run.
		s_current = this;

		_timer_pinza = new Timer();

		_debug.SetActive(false);
		_btn_ico_camera.SetActive(false);	
		_actual_state_move = Vector2.zero;
		
		RobotDescription rd = PlayerRobot.selected_robot_decription;

		// The generic motor layer shows only when the robot has neither clamp nor direct-drive
		// motors.
		_move_motor.SetActive(rd._direct_drive_motor);	
		_generic_motor.SetActive(!rd._clamp_motors && !rd._direct_drive_motor);
		
		_sensor_ir0.SetActive(rd._ir_0);
		// The variant overrides the description: GUARDIAN hides IR 1, SENTINEL hides pressure, and
		// PREDA and SENTINEL hide the clamp.
		if(ROBOT == "GUARDIAN")_sensor_ir1.SetActive(false);
		else _sensor_ir1.SetActive(rd._ir_1);
		
		if(ROBOT == "SENTINEL") _sensor_pression.SetActive(false);
		else _sensor_pression.SetActive(rd._pression);

		if(ROBOT == "PREDA" || ROBOT == "SENTINEL") _nipper_motor.SetActive(false);
		else _nipper_motor.SetActive(rd._clamp_motors);		

		SoundCollector.singleton().Initialize();
		List<SoundSource> lss = SoundCollector.singleton().GetAllSoundSorecs();
		// Options are appended to whatever the dropdown already holds, and setActualSound casts
		// option 0 to XDDOPtionData, so the dropdown must start with no plain options.
		for(int i=0; i<lss.Count; i++){
			_dp_sound.options.Add(new XDDOPtionData(lss[i]));
		}
		_dp_sound.value = 0;
		_dp_sound.RefreshShownValue();
		setActualSound();

		RobotControllerBLE.RealtimeMode(true);
		
		string title = rd._rt.ToTranslation().ToUpper();
		GUI_Main_Base.sSetTitle(Localization.getTranslation("$003$CONTROLLA", '$') + " - " + title);		
    }

    private void Update(){
		RobotDescription rd = PlayerRobot.selected_robot_decription;
		if(rd == null)return;

		if(rd._ir_0){
			_sensor_ir0.transform.Find("light").gameObject.SetActive(RobotControllerBLE.CheckVisibilityIR(0) == 1);
		}
		if(rd._ir_1){
			_sensor_ir1.transform.Find("light").gameObject.SetActive(RobotControllerBLE.CheckVisibilityIR(1) == 1);
		}
	
		if(rd._pression){
			_sensor_pression.transform.Find("light").gameObject.SetActive(WelnotoRobotBLE.singleton().TouchPressed());
		}
	}

	public void ShowImage(bool b_show){
		_debug.SetActive(b_show);
	}

	/// <summary>
	/// The input is "x,y" as integers. The step is added to the current state and each axis is
	/// clamped to -1..1. For example, state (0,1) plus "1,0" gives (1,1), UP_RIGHT, and then "0,1"
	/// gives (1,2), clamped back to (1,1).
	/// </summary>
	public void ButtonMove(string direction){
		string[] splitted = direction.Split(',');
		Vector2 step = new Vector2(int.Parse(splitted[0]), int.Parse(splitted[1]));
		// PREDA reverses controls, so "0,1" becomes (0,-1).
		if(ROBOT == "PREDA")step *= -1F;
		_actual_state_move = _actual_state_move + step;		
		_actual_state_move = ClampDirection(_actual_state_move);
		SendMove();
	}
	public Vector2 ClampDirection(Vector2 value){
		value.x = Mathf.Clamp(value.x, -1F, 1F);
		value.y = Mathf.Clamp(value.y, -1F, 1F);
		return value;
	}

	public void SingleMotorForward(int id){ PlaySingleMotor(id, 1); }
	public void SingleMotorBack(int id){ PlaySingleMotor(id, -1); }
	public void SingleMotorStop(int id){ PlaySingleMotor(id, 0); }
	void PlaySingleMotor(int id, int command){	
        RobotControllerBLE.RealtimeMotorCommand(id, command);
	}

	void SendMove(){
		STATE_MOVE sm = STATE_MOVE.STOP;

		// Only the eight exact unit-grid directions map to a move; (0,0) stays STOP.
		if(_actual_state_move == Vector2.up) sm = STATE_MOVE.UP;
		else if(_actual_state_move == Vector2.one) sm = STATE_MOVE.UP_RIGHT;
		else if(_actual_state_move == new Vector2(-1F, 1F)) sm = STATE_MOVE.UP_LEFT;
		else if(_actual_state_move == Vector2.left) sm = STATE_MOVE.LEFT;
		else if(_actual_state_move == new Vector2(-1F, -1F)) sm = STATE_MOVE.DOWN_LEFT;
		else if(_actual_state_move == Vector2.down) sm = STATE_MOVE.DOWN;
		else if(_actual_state_move == new Vector2(1F, -1F))sm = STATE_MOVE.DOWN_RIGHT;
		else if(_actual_state_move == Vector2.right)sm = STATE_MOVE.RIGHT;

		RobotControllerBLE.MoveAction(sm);
	}

	public void SendPinzaMotors(int pm){
		RobotControllerBLE.RealtimePinzaCommand((PINZA_MOVE)pm);
	}

	public void GUI_PlaySound(){
		Debug.Log("_actual_sound :: " + _actual_sound);
		RobotControllerBLE.PlaySound(_actual_sound, false);
	}

	public void setActualSound(){
		// This throws InvalidCastException if the selected option was not created as
		// XDDOPtionData.
		XDDOPtionData xdd_s = (XDDOPtionData)_dp_sound.options[_dp_sound.value];
		_actual_sound = xdd_s._id;
		Debug.Log(" --- > " + _actual_sound);
	}

	public static void ExitToMainMenu(){
		// Leaving is refused while a capture runs. GoToMainMenu also refuses while the recording
		// icon shows or a load is already pending.
		if(s_current.videoCapture.isRunning)return;
		s_current.GoToMainMenu();
	}

	public void GoToMainMenu(){
		if(_btn_ico_camera.activeSelf) return;
		if(goToMain) return;
		PlayerRobot.selected_robot = RobotType.NONE;
		//Cambio scena

		goToMain = true;
		StartCoroutine(LoadMainMenu());
	}

	IEnumerator LoadMainMenu(){
		yield return new WaitForSeconds(0.6F);
		// If the background is hidden (camera view shown), toggle it back before releasing the
		// device camera.
		if(!_bkg.activeSelf)SwitchCameraLayer();
		
		DeviceCameraController dcc = FindObjectOfType<DeviceCameraController>();		
		if(dcc != null){
			dcc.PreDestroyCamera();
		}

		// One frame passes before the flag is cleared and the menu scene loads.
		yield return new WaitForEndOfFrame();

		goToMain = false;
	
		UnityEngine.SceneManagement.SceneManager.LoadScene("scenes/MainMenu");
	}

	/// <summary>
	/// Pausing releases the camera. Resuming always resets the robot and reloads the main menu.
	/// </summary>
	void OnApplicationPause(bool pauseStatus){
		if(pauseStatus){
			DeviceCameraController dcc = FindObjectOfType<DeviceCameraController>();		
			if(dcc != null){
				dcc.PreDestroyCamera();
			}
		}else{			
			PlayerRobot.selected_robot = RobotType.NONE;
			UnityEngine.SceneManagement.SceneManager.LoadScene("scenes/MainMenu");
		}
	}
	
	public void openPopup(){
        GUI_PopUp.openPopup();
    }
	

	public void SwitchCameraLayer(){
		if(_btn_ico_camera.activeSelf) return;
		// The photo and camera buttons show only while the background is hidden.
		_bkg.SetActive(!_bkg.activeSelf);
		_btn_photo.SetActive(!_bkg.activeSelf);
		_btn_camera.SetActive(!_bkg.activeSelf);
	}

	public void TakePhoto(){
		if(_btn_ico_camera.activeSelf) return;
		// The whole controller UI is hidden so the screenshot excludes it; the callback shows it
		// again.
		this.gameObject.SetActive(false);
		screenshot.TakeScreenshot(TakePhotoCallback, true);
	}

	private void TakePhotoCallback(Texture2D photo){
		this.gameObject.SetActive(true);
		screenshot.SaveImage();
		//Mandare Msg Popup
		SystemPopup.OpenSimplePopUp("$408$Acquisizione Foto", "$409$Hai acquisito l'immagine del tuo Robot. Vai nella galleria del tuo device per vederla", ResponsedPhoto);
	}

	public static void ResponsedPhoto(RESPONSE_POPUP rp){}

	public void StartVideo(){
		// The same button starts and stops recording. An active icon means recording, so the
		// auto-stop timer, countdown and capture are stopped.
		if(_btn_ico_camera.activeSelf){
            StopCoroutine(co_video);
			GUI_countdown.StopCD();
            StopCapturing();
        }else{
			TORDAZA.Sounds.PlayClip("Camera_start");
            StartCoroutine(RealStartVideo());
        }
	}
	Coroutine co_video;
	IEnumerator RealStartVideo(){
		yield return new WaitForEndOfFrame();
		videoCapture.StartCapturing();
		_btn_ico_camera.SetActive(true);		
		// The 10-second auto-stop is kept in co_video so a manual stop can cancel it.
		co_video = StartCoroutine(WaitVideo());
		foreach(Button b in _btns_disable_when_videocapturing)b.enabled = false;
		GUI_countdown.StartCD();
	}

	IEnumerator WaitVideo(){
		yield return new WaitForSeconds(10F);
		StopCapturing();
	}

	void StopCapturing(){	
		// This returns if the icon is already inactive, so the manual stop and the timer never run
		// the stop steps twice.
		if(!_btn_ico_camera.activeInHierarchy)return;	
		TORDAZA.Sounds.PlayClip("Camera_stop");
		_btn_ico_camera.SetActive(false);
		videoCapture.StopCapturing();
		foreach(Button b in _btns_disable_when_videocapturing)b.enabled = true;
		SystemPopup.OpenSimplePopUp("$410$Acquisizione Video", "$411$Hai acquisito il filmato del tuo Robot. Vai nella galleria del tuo device per vederlo", ResponsedPhoto);
	}

	public void PlayButtonSound() {    		
		TORDAZA.Sounds.PlayClip("Button");
	}
	public void PlayPhotoSound() {    		
		TORDAZA.Sounds.PlayClip("Click_photo");
	}

}
