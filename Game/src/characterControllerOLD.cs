using UnityEngine;

// All movement code for each character

// An object is only considered to be on a single field at any one time
// An object can only ever occupy one field at a time 

[System.Serializable]
public class characterControllerOLD : MonoBehaviour
{

	//---------- animations variables ----------//
	
	internal Animator animator;
	
	public int moveID=1;
	public int attackID=1;
	public int hitID=1;
	private int opponentHitID=1;
	private float attackDelay=0.2f;
	
	/// <summary>
	/// Flags for the animation triggers.
	/// </summary>
	public bool attackTrigger;
	public bool hitTrigger;	
	public bool spawnTrigger;
	public bool jumpTrigger;
	public bool dodgeTrigger;

	public int pawnId;
}
