using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's controls: the step slider and its "step/count" text, play or stop.
/// </summary>
public class HUDPlayer : MonoBehaviour
{
    public Slider _slider;
    public Text _txt_step;
    public GameObject _btn_play;
    public GameObject _btn_stop;

    int _steps_num;

    public void SetStepNum(int n)
    {
        _steps_num = n;
        _slider.minValue = 0;
        _slider.maxValue = n;
        _slider.wholeNumbers = true;
        SetStep(0);
    }

    // Set by the player, so the slider's callback must be off while it changes
    public void SetStep(int i)
    {
        _slider.value = i;
        _txt_step.text = i + "/" + _steps_num;
        _txt_step.gameObject.SetActive(i > 0);
    }

    // Nothing on the way: back to play, no step number
    public void Hide()
    {
        Stop();
        _txt_step.gameObject.SetActive(false);
    }

    public void Play()
    {
        _btn_play.SetActive(false);
        _btn_stop.SetActive(true);
    }

    public void Stop()
    {
        _btn_play.SetActive(true);
        _btn_stop.SetActive(false);
    }
}
