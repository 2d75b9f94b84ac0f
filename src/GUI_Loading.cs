/*
 * Drives the loading screen: each frame it copies the timeline loader's progress into the slider,
 * and at exactly 1 it shows the HUD and destroys itself, while also swapping the BLE icon sets.
 */
using UnityEngine;
using UnityEngine.UI;


public class GUI_Loading : MonoBehaviour {
	[Space(5)]
	public GameObject HUD;
	public Slider loading;
	[Space(5)]
	public GameObject[] iconBleOn;
	public GameObject[] iconBleOff;

	bool connection;


	void Awake(){
		connection = WelnotoRobotBLE.singleton().isConnectionReady();
		BLEActive(connection);
	}
	
	// Update is called once per frame
	void Update () {
		loading.value = LoaderModelTimeline.loadingProgress;
		if(loading.value == 1F){
			HUD.SetActive(true);
			Destroy(this.gameObject);
		}

		bool ready = WelnotoRobotBLE.singleton().isConnectionReady();
		// Icons are reset only when readiness differs from the previous frame's value.
		if(ready != connection) BLEActive(ready);
		connection = ready;
	}

	void BLEActive(bool active){		
		foreach(GameObject go in iconBleOn) go.SetActive(active);
		foreach(GameObject go in iconBleOff) go.SetActive(!active);
	}
}
