/*
 * Holds a public array of character materials; Start does nothing.
 */
using UnityEngine;

[System.Serializable]
public class outfitController : MonoBehaviour {

	public Material[]	characterMaterials;

	void Start () {
		}
}
