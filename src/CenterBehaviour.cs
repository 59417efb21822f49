/*
 * Each frame, hides this object's renderer while the linked focus is set and shows it otherwise.
 */
using UnityEngine;

public class CenterBehaviour : MonoBehaviour {
 public FocusBehaviour focus_behaviour;
 void Update () {
	
	if (focus_behaviour != null){
		if (focus_behaviour.focus){
			during_focus();
		}else{
			un_focus();
		}
	}else{
		// Unlinked objects stay hidden.
		during_focus();
	}
 }
 
 void during_focus(){
	 gameObject.GetComponent<Renderer>().enabled = false;
 }
 
 void un_focus(){
	 gameObject.GetComponent<Renderer>().enabled = true; 
 }
	
}
