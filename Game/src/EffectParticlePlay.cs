/*
 * On startEmitter, emits numParticles[n] particles at once from each emitters[n], pairing the two
 * arrays by index.
 */
using UnityEngine;

[System.Serializable]
public class EffectParticlePlay : MonoBehaviour {

public GameObject[] emitters;

public int[] numParticles;


	public virtual void startEmitter(  ){

		for(int n=0; n<emitters.Length; n++){
			emitters[n].GetComponent<ParticleSystem>().Emit(numParticles[n]);
		}

	}
	

	public virtual void Main(){}
}
