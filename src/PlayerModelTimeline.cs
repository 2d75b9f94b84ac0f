/*
 * Drives step-by-step playback of an assembly timeline. The timeline is loaded from a
 * LoaderModelTimeline on the same object. Each frame, Update runs any part fade-out first, then
 * advances the step animation, then moves the camera. A step only animates once the camera flight
 * toward its pose has ended; when it finishes, it either chains the next step in continuous play
 * or stops and opens the end-of-step popup. HUD buttons and the slider change the index and state
 * through PlayOneStep, SetStep and the Start* helpers, which share the camera target, three timers
 * and a flag that drops slider events in frames where code set the step.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PlayerModelTimeline : MonoBehaviour
{
    /// <summary>
    /// Set in Awake so the static GotoHome can reach the live instance; each Awake overwrites it,
    /// so the last instance to wake is the one used.
    /// </summary>
    public static PlayerModelTimeline s_current = null;

    /// <summary>
    /// Duration handed to both the step timer and the part fade-out timer.
    /// </summary>
    const float TIME_UPDATE_STEP = 0.8f;

    enum STATE_PLAYBACK
    {
        STOP,
        PLAY,
        PLAY_ONE_STEP,
        END_PLAY,
        PAUSE,
    } 

    /// <summary>
    /// Starts as STOP, the enum's first value; Update advances the step animation only in PLAY,
    /// PLAY_ONE_STEP and END_PLAY.
    /// </summary>
    STATE_PLAYBACK state;

    LoaderModelTimeline timeline;

    public Light lightScene;
    public OrbitCamera orbit;
    public Camera cameraActive;

    Vector3 cameraToPos;
    Vector3 cameraToRot;
    Vector3 startCameraToPos;
    Vector3 startCameraToRot;

    [Space(5f)]
    public HUDPlayer hud;
    public GraphicRaycaster raycasterHUD;
    /// <summary>
    /// Cleared whenever code sets the step and set again in LateUpdate, so DragSlider ignores
    /// slider events for the rest of that frame.
    /// </summary>
    bool callbackSliderEnabled;

    /// <summary>
    /// Stays -1 until the timeline reports it is loaded; step work is guarded on the index being
    /// non-negative.
    /// </summary>
    int _currentStepIndex = -1;

    /// <summary>
    /// stepMove paces the parts of the current step, stepFadingOut paces the fade of a finished
    /// part, and cameraMove paces the camera flight that a step waits on.
    /// </summary>
    Timer stepMove = new Timer();
    Timer stepFadingOut = new Timer();
    Timer cameraMove = new Timer();

	void Awake()
	{
		PlayerModelTimeline.s_current = this;
    }

    void Start()
    {
        timeline = GetComponent<LoaderModelTimeline>();
        // The callback is assigned before LoadTimeline, so it is already in place if the loader
        // calls it during that call.
        timeline.modelTimelineInitialized = new LoaderModelTimeline.ModelTimelineInitialized(ModelTimelineInitialized);
        timeline.LoadTimeline();
    }

    void Update()
    {
        // A running fade-out or an open popup freezes both step playback and camera motion for
        // this frame.
        if (UpdateFadingOut())
            return;

        if (state == STATE_PLAYBACK.PLAY || state == STATE_PLAYBACK.PLAY_ONE_STEP || state == STATE_PLAYBACK.END_PLAY)
        {
            UpdateStepPlayback();
        }

        UpdateCameraMovement();
    }

    private void LateUpdate()
    {
        callbackSliderEnabled = true;
    }

    void ModelTimelineInitialized()
    {
        // The first camera pose is kept so Restart can fly back to it.
        cameraActive.transform.position = startCameraToPos = timeline.startCameraPosition;
        cameraActive.transform.eulerAngles = startCameraToRot = timeline.startCameraRotation;
        
        _currentStepIndex = 0;
        callbackSliderEnabled = false;
        
        hud.SetStepNum(timeline.steps_num);

        orbit.Init();
    }

    public static void GotoHome()
    {
        s_current.Home();
    }

    public void Home()
    {
        SystemPopup.CloseSimplePopUp();
        TORDAZA.Sounds.PlayClip("Cancel");

        SceneManager.LoadScene("scenes/MainMenu");
    }

    void UpdateStepPlayback()
    {
        // Parts do not move until the camera flight toward the step pose is over.
        if (cameraMove.ended)
        {
            // sincronizzare tempi
            float delta = state == STATE_PLAYBACK.PLAY_ONE_STEP ? Time.deltaTime : Time.deltaTime * 2f;
            // A true return is handled as the step finishing: parts snap to their final offset 0,
            // then the state decides between stopping with the end-of-step popup and chaining the
            // next step.
            if (stepMove.Update(delta))
            {
                PlaySoundBuild();

                if(_currentStepIndex >= 0)
                    timeline.UpdateStepPositions(_currentStepIndex, 0f, 0.2f, true);
                
                cameraMove.ForceEnd();
                stepMove.ForceEnd();

                if (state == STATE_PLAYBACK.PLAY_ONE_STEP || state == STATE_PLAYBACK.END_PLAY)
                {
                    state = STATE_PLAYBACK.STOP;
                    timeline.OpenPopupEndStep(_currentStepIndex);
                }
                else
                {
                    PlayNextStep();
                }
            }
            else if (stepMove.ended)
            {
                state = STATE_PLAYBACK.STOP;
            }
            else
            {
                // The parts' offset goes from 1 toward 0 as the timer runs; at progress 0.25 they
                // get 0.75.
                if (_currentStepIndex >= 0)
                    timeline.UpdateStepPositions(_currentStepIndex, 1f - stepMove.progress, 0.2f, true);
            }


        }
        else
        {
            // A camera move that is neither running nor ended has not been started, so the step
            // timer and the camera flight are started here from the step's stored pose.
            if (_currentStepIndex >= 0 && !cameraMove.running)
            {
                var s = timeline.step(_currentStepIndex);
                StartAnimationStep(s.cam_pos, s.cam_rot, s.cam_type);
                StartAnimationCamera(s.cam_pos, s.cam_rot, s.cam_type);
            }
        }

    }

    float FixComponentRotationCamera(float x, float toX)
    {
        // Brings toX within 180 degrees of x by adding or subtracting one turn, so the lerp takes
        // the short way: x 350 and toX 10 give a delta of 340, so toX becomes 370 and the camera
        // turns 20 degrees instead of 340.
        float delta = Mathf.Abs(x - toX);
        if (delta > 180f)
        {
            if (x > toX) toX += 360f;
            else toX -= 360f;
        }
        return toX;
    }

    Vector3 FixVector3RotationCamera(Vector3 v, Vector3 toV)
    {
        Vector3 res;
        res.x = FixComponentRotationCamera(v.x, toV.x);
        res.y = FixComponentRotationCamera(v.y, toV.y);
        res.z = FixComponentRotationCamera(v.z, toV.z);
        return res;
    }

    void UpdateCameraMovement()
    {
        var cameraTransform = cameraActive.transform;
        
        // The light copies the camera's rotation every frame, even when no move is running.
        lightScene.transform.eulerAngles = cameraTransform.eulerAngles;

        if (!cameraMove.running)
            return;

        cameraMove.Update(-1f);

        // Lerping from the current position each frame closes a progress-sized share of the
        // remaining gap, so the camera eases in and lands on the target when progress reaches 1.
        cameraTransform.position = Vector3.Lerp(cameraTransform.position, cameraToPos, cameraMove.progress);
        // Here the current angles are wrapped toward the target, so the interpolation does not
        // spin the long way round.
        var fixf = FixVector3RotationCamera(cameraToRot, cameraActive.transform.localEulerAngles);
        cameraTransform.localEulerAngles = Vector3.Lerp(fixf, cameraToRot, cameraMove.progress);

        // Orbit control returns once the flight has ended, if StartAnimationCamera turned it off.
        if (cameraMove.ended && !orbit.enabled)
        {
            orbit.Init();
        }
    }
    
    void SetCamera(Vector3 pos, Vector3 rot, MountingLine.CameraType camtype)
    {
        cameraToPos = pos;
        cameraToRot = rot;
        
        // The target is wrapped against the current angles here, and the current angles are
        // wrapped against the target on each frame of the move.
        cameraToRot = FixVector3RotationCamera(cameraActive.transform.localEulerAngles, cameraToRot);
    }

    public void StartAnimationStep(Vector3 pos, Vector3 rot, MountingLine.CameraType camtype)
    {
        SetCamera(pos, rot, camtype);
        // This only arms the step timer; the camera flight is started by StartAnimationCamera, or
        // by UpdateStepPlayback when it finds no flight started.
        stepMove.Start(TIME_UPDATE_STEP);
    }

    public void StartAnimationCamera(Vector3 pos, Vector3 rot, MountingLine.CameraType camtype = MountingLine.CameraType.LINEAR, float time = 1f)
    {
        SetCamera(pos, rot, camtype);
        cameraMove.Start(time);
        // Orbit input is switched off during a flight, except in continuous play.
        if (state != STATE_PLAYBACK.PLAY)
            orbit.enabled = false;
    }
    
    public void Restart()
    {
        SystemPopup.CloseSimplePopUp();
        TooltipPiece.Close();
        TORDAZA.Sounds.PlayClip("Cancel");
        timeline.Restart();
        callbackSliderEnabled = false;

        _currentStepIndex = 0;
        // Flies back to the pose saved in ModelTimelineInitialized, with the default 1 s duration.
        StartAnimationCamera(startCameraToPos, startCameraToRot);
        hud.SetStep(0);
        hud.Hide();

        state = STATE_PLAYBACK.STOP;
    }

    public void PressNext()
    {
        TORDAZA.Sounds.PlayClip("Button");
        Stop();
        
        PlayNextStep();
        
        timeline.OpenPopupStartStep(_currentStepIndex - 1);
    }

    void PlayNextStep()
    {
        // With steps_num 5, index 4 becomes 5, is played, and Stop lets it end there; from index
        // 5, a manual press wraps to step 1, while continuous play stops and hides the HUD.
        if(_currentStepIndex <= timeline.steps_num - 1)
        {
            _currentStepIndex++;
            PlayOneStep();
            if (_currentStepIndex > timeline.steps_num-1) Stop();
        }
        else
        {
            if(state != STATE_PLAYBACK.PLAY)
            {
                _currentStepIndex = 1;
                PlayOneStep();
            }
            else
            {
                state = STATE_PLAYBACK.STOP;
                hud.Hide();
            }
        }
    }

    public void PressPrev()
    {
        Stop();
        TORDAZA.Sounds.PlayClip("Cancel");

        if(_currentStepIndex > 1)
        {
            // While the fade timer runs or a popup is open, the index is kept, because
            // StartFadingOut has already stepped it back by one.
            if(!fadingPartEnded)
                _currentStepIndex--;
            
            PlayOneStep();
        }
        else
        {
            Restart();
        }

    }

    public void PressReplay()
    {
        stepFadingOut.ForceEnd();
        Stop();
        TORDAZA.Sounds.PlayClip("Button");
        PlayOneStep(false);

        float delta = (cameraToPos - cameraActive.transform.position).magnitude;

        // If the camera already sits at its target, a camera flight that SetStep may have started
        // for 1 s is replaced by a 0.01 s one, so the step animation is not held back.
        if(delta < 0.01f)
        {
            cameraMove.Start(0.01f);
        }

        timeline.OpenPopupStartStep(_currentStepIndex-1);
    }

    public void PressPlay()
    {
        // At the last step, Play starts over instead.
        if(_currentStepIndex == timeline.steps_num)
        {
            Restart();
            return;
        }

        SystemPopup.CloseSimplePopUp();
        stepFadingOut.ForceEnd();
        TORDAZA.Sounds.PlayClip("Button");

        TooltipPiece.Close();
        hud.Play();
        Vector3 stepcam_pos = timeline.currentStartCameraPosition;
        float delta = (stepcam_pos - cameraActive.transform.position).magnitude;

        // From STOP, Play moves to the next step and arms its timer at the current pose; from
        // other states, the current step carries on.
        if(state == STATE_PLAYBACK.STOP)
        {
            _currentStepIndex++;
            callbackSliderEnabled = false;
            hud.SetStep(_currentStepIndex);
            StartAnimationStep(cameraActive.transform.position, cameraActive.transform.eulerAngles, MountingLine.CameraType.LINEAR);
        }

        // The camera flies to the part's start pose, taking 0.01 s instead of 1 s when it is
        // already within 0.01 units of it.
        StartAnimationCamera(stepcam_pos, timeline.currentStartCameraRotation, MountingLine.CameraType.LINEAR, delta < 0.01f ? 0.01f : 1f);
        state = STATE_PLAYBACK.PLAY;
    }
    
    public void PressStop()
    {
        TORDAZA.Sounds.PlayClip("Button");
        Stop();
    }

    void Stop()
    {
        hud.Stop();
        // END_PLAY rather than STOP lets a step that is already animating finish;
        // UpdateStepPlayback then stops it and opens the end-of-step popup.
        state = STATE_PLAYBACK.END_PLAY;
    }

    public void DragSlider(float num)
    {
        // At most one slider event is handled per frame, and none in a frame where code set the
        // step.
        if (!callbackSliderEnabled)
            return;
        callbackSliderEnabled = false;
        
        Stop();

        // The slider value is truncated, and 0 maps to 1, so dragging never selects step 0.
        _currentStepIndex = (int)num;
        if (_currentStepIndex == 0) _currentStepIndex = 1;

        PlayOneStep(true, true);
    }

    public void PlayOneStep(bool tooltip = true, bool dragSlider = false)
    {
        // In continuous play the step starts from the current camera pose; only a change of part
        // flies the camera to that part's start pose, and otherwise a 0.01 s move lets the step
        // begin at once.
        if(state == STATE_PLAYBACK.PLAY)
        {
            SystemPopup.CloseSimplePopUp();
            int oldPart = timeline.currentPart;
            SetStep(_currentStepIndex);
            StartAnimationStep(cameraActive.transform.position, cameraActive.transform.eulerAngles, MountingLine.CameraType.LINEAR);
            if (oldPart != timeline.currentPart)
            {
                orbit.enabled = false;
                StartAnimationCamera(timeline.currentStartCameraPosition, timeline.currentStartCameraRotation, MountingLine.CameraType.LINEAR);
            }
            else StartAnimationCamera(cameraActive.transform.position, cameraActive.transform.eulerAngles, MountingLine.CameraType.LINEAR, 0.01f);
        }
        else
        {
            // Entering a new part first fades out the finished one, unless the step came from the
            // slider or a fade or popup is already under way.
            if (!dragSlider && timeline.thisStepChangePart(_currentStepIndex) && !fadingPartEnded)
            {
                StartFadingOut();
            }
            else
            {
                SystemPopup.CloseSimplePopUp();
                SetStep(_currentStepIndex);
                if (tooltip) timeline.Tooltip(_currentStepIndex);
                MountingLine.Step s = timeline.step(_currentStepIndex);
                StartAnimationStep(s.cam_pos, s.cam_rot, s.cam_type);

                // Overrides the STOP that SetStep just set, so the step animates once and then
                // stops.
                state = STATE_PLAYBACK.PLAY_ONE_STEP;
            }
        }
    }

    public void SetStep(int indexStep)
    {
        callbackSliderEnabled = false;

        // The index is clamped to 0..steps_num, but the loop below compares against the raw
        // argument.
        _currentStepIndex = Mathf.Clamp(indexStep, 0, timeline.steps_num);
        MountingLine.Step s = timeline.step(_currentStepIndex);


        // The loop covers 0..steps_num inclusive: with indexStep 3, steps 0 to 2 get offset 0 and
        // flag true, and step 3 onward gets offset 1, so the current step starts fully out.
        for (int i=0; i <= timeline.steps_num; i++)
            timeline.UpdateStepPositions(i, i < indexStep ? 0f : 1f, 0.2f, i < indexStep);

        hud.SetStep(_currentStepIndex);

        // In continuous play, the caller drives the camera and keeps the state.
        if (state != STATE_PLAYBACK.PLAY)
        {
            StartAnimationCamera(s.cam_pos, s.cam_rot, s.cam_type);
            state = STATE_PLAYBACK.STOP;
        }
    }

    bool fadingPartEnded
    {
        get
        {
            // True while the fade timer runs or any popup is open.
            return stepFadingOut.running || SystemPopup.isOpen;
        }
    }

    void StartFadingOut()
    {
        TooltipPiece.Close();
        // HUD clicks are blocked until the fade finishes and its popup opens.
        raycasterHUD.enabled = false;
        stepFadingOut.Start(TIME_UPDATE_STEP);
        // Stepping back one makes the next advance land on the part-changing step again, which
        // then plays normally because the popup is open.
        _currentStepIndex--;
    }

    bool UpdateFadingOut()
    {
        if (stepFadingOut.running)
        {
            // The fade only progresses once playback has reached STOP; until then, normal updating
            // continues.
            if (state != STATE_PLAYBACK.STOP)
                return false;
            
            orbit.enabled = false;
            
            if(stepFadingOut.Update(-1f))
            {
                raycasterHUD.enabled = true;
                SystemPopup.OpenLightPopUp("$020$BLOCCO COMPLETATO", "$021$Tieni da parte questo blocco, ti servirà in seguito.", null);
            }
                
            timeline.UpdateStepFadingOut(stepFadingOut.progress);
            return true;
        }

        // Without a fade, an open popup alone still pauses playback.
        return SystemPopup.isOpen;
    }

    public void OpenTutorial()
    {

    }

    public void CloseTutorial()
    {
        
    }

    void PlaySoundBuild()
    {
        if(_currentStepIndex == timeline.steps_num)
        {
            // Random.Range with int arguments excludes the maximum, so the suffix is 1 or 2; the
            // final step gets the special clip variant.
            TORDAZA.Sounds.PlayClip("Build_Special_0" + UnityEngine.Random.Range(1, 3));
        }
        else TORDAZA.Sounds.PlayClip("Build_0" + UnityEngine.Random.Range(1, 3));
    }
}
