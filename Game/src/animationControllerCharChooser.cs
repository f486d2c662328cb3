/*
 * Caches the Animator of its own object in animator during Awake, and Start is empty.
 */
using UnityEngine;

public class animationControllerCharChooser : MonoBehaviour {
	internal Animator animator;

	void Awake () {
		animator = (Animator)GetComponent(typeof(Animator));
	}
	
   	void Start () {
			
  	}		
	
}
