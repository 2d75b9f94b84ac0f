/*
 * Button handlers for tooltip content: StartAction closes the current tooltip and passes its
 * argument as the response, and two methods play named sound clips.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIButtomTooltip : MonoBehaviour {

    public void StartAction(string name_action)
    {
        UITooltip.CloseTooltip(name_action);
    }

    private void Start()
    {
        Debug.Log("startbutton tooltip " + this.name);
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
