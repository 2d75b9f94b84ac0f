using UnityEngine;

/// <summary>
/// Holds only empty Unity callbacks.
/// </summary>
public class GuidePopup : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
