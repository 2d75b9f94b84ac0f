using UnityEngine;

/// <summary>
/// Test harness: pressing A puts the assigned block into configuration.
/// </summary>
public class GraphicBlockManager : MonoBehaviour {

    public GraphicBlock _actual_gb;
    public GameObject _test;
    public GameObject _test_content;
	// Use this for initialization
	void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {
	    if(Input.GetKeyDown(KeyCode.A))
        {
            _actual_gb.SetState(StateGraphicBlock.CONFIG);
        }
	}
}
