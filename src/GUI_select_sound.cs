/*
 * Toggles a selector. The Animator is cached on first use, "open" fires from closed_selected, and
 * "close" fires from any other state.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUI_select_sound : MonoBehaviour {
	Animator anim_slected;

	void Start () {
	}
	
	public void OpenSelector(){
		if(anim_slected == null) anim_slected = transform.GetComponent<Animator>();
		if(anim_slected.GetCurrentAnimatorStateInfo(0).IsName("closed_selected")){
			anim_slected.SetTrigger("open");
		}else{
			anim_slected.SetTrigger("close");
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
