/*
 * Plays a particle effect by turning on a dedicated effect camera, firing the chosen emitter group
 * and its optional sound, then turning the camera off after a delay. Effect 2 is a staged
 * sequence: after half a second it fires effect 3, and half a second later fires effect 2 again.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class EffectController : MonoBehaviour {

public GameObject effectCamera;
public GameObject[] effects;
public AudioClip[] sound;

	// Use this for initialization
	public virtual void Start () {
	
	
	}
	

	public virtual void playEffect( int id  ){
		


		effectCamera.SetActive(true);
		effects[id].SendMessage("startEmitter");


		// sound must have an entry for every effect id; a null entry plays no sound.
		if(sound[id] != null)
			NGUITools.PlaySound(sound[id]);
		
		StartCoroutine(waitAndExit(id));
	}



	/// <summary>
	/// The camera stays on 4 s for effect 2 (0.5 + 0.5 + 3) and 3 s for any other effect.
	/// </summary>
	public virtual IEnumerator waitAndExit( int id  ){

	if(id == 2){
		yield return new WaitForSeconds(0.5f);
		
		effects[3].SendMessage("startEmitter");

		yield return new WaitForSeconds(0.5f);

		effects[2].SendMessage("startEmitter");
	}
		yield return new WaitForSeconds(3.0f);


		effectCamera.SetActive(false);
			
	}



	public virtual void test(){

		playEffect(2);	

	}



	public virtual void Main(){}
}
