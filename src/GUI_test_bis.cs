/*
 * Keyboard harness for the popups. Start initializes the sound collector, and each frame L opens
 * the load popup, S the save popup and F the FAQ popup through SystemPopup. E does nothing, and
 * Responsed only logs a popup answer.
 */
using SimpleJSON;
using UnityEngine;
public class GUI_test_bis : MonoBehaviour {

    public GameObject A;
    public GameObject B;
    
    // Use this for initialization
    void Start () {
        SoundCollector.singleton().Initialize();
    }
	
	// Update is called once per frame
	void Update () {

        if (Input.GetKeyDown(KeyCode.L))
        {
            SystemPopup.OpenLoad();
        }

        if (Input.GetKeyDown(KeyCode.S))
        {
            SystemPopup.OpenSave();
        }

        if (Input.GetKeyDown(KeyCode.E))
        {
            
        }

        if (Input.GetKeyDown(KeyCode.F))
        {
            SystemPopup.OpenFaqPopUp();
        }
    }

    void Responsed(RESPONSE_POPUP rp)
    {
        Debug.Log(" Responsed popup :: " + rp);
    }
}
