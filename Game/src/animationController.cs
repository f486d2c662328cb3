/*
 * Sends gameplay flags to an Animator. Other code sets the public bool flags, and OnAnimatorMove
 * fires each one as the Animator trigger of the same name once, then clears it. The same method
 * sets speed to 1 while charCon is in Move and 0 otherwise. A timer fires a random bored animation
 * after 150 to 210 seconds without an action, and each action restarts it.
 */
using UnityEngine;

public class animationController : MonoBehaviour {
	internal Animator animator;
	
	public bool attackTrigger = false;
	public bool hitTrigger = false;
	public bool spawnTrigger = false;
	public bool jumpTrigger = false;
	public bool dodgeTrigger = false;
	public characterController charCon;
	public string myName = string.Empty;
	
	private float boredTimer = 0;
	/// <summary>
	/// Awake replaces this value with a random goal before the first Update.
	/// </summary>
	private float boredTimerGoal = 3;

	void Awake () {
		animator = (Animator)GetComponent(typeof(Animator));		
		
		resetBoredTimer();
	}

	void Update () {
		boredTimer += Time.deltaTime;
		if(boredTimer > boredTimerGoal) {
			// The integer Range excludes its upper bound, so boredID is 0, 1 or 2.
			animator.SetInteger ("boredID", Random.Range (0, 3));
			animator.SetTrigger ("boredTrigger");
			
			resetBoredTimer();
		}

	}
	
	void OnAnimatorMove() {
		// Without charCon, flags stay set and never fire, and speed is never updated.
		if(charCon != null) {
			float speed = 0;
			if(charCon.playerState == playerStateEnum.Move) speed = 1.0f;
			animator.SetFloat("speed", speed);
			if (attackTrigger == true ) {
				animator.SetTrigger("attackTrigger");
				attackTrigger = false;
				resetBoredTimer();
			}
			if (hitTrigger == true ) {
				animator.SetTrigger("hitTrigger");
				hitTrigger = false;
				resetBoredTimer();
			}
			if (spawnTrigger == true ) {	
				animator.SetTrigger("spawnTrigger");
				spawnTrigger = false;
				resetBoredTimer();
			}
			
			if (jumpTrigger == true ) {	
				animator.SetTrigger("jumpTrigger");
				jumpTrigger = false;
				resetBoredTimer();
			}
			
			if (dodgeTrigger == true ) {	
				animator.SetTrigger("dodgeTrigger");
				dodgeTrigger = false;
				resetBoredTimer();
			}						
		}
	}
	
	public void setMoveId(int id) 
	{
		animator.SetInteger("moveID", id);
	}
	
	public void resetMoveId() 
	{
		animator.SetInteger("moveID", 0);
	}
	
	public void backToIdle() 
	{
		animator.SetTrigger("idleTrigger");
	}	
	
	public void resetBoredTimer() 
	{
		boredTimer = 0;
		// For example, an offset of 12.5 gives a goal of 192.5 seconds.
		boredTimerGoal = 180 + Random.Range(-30.0f, 30.0f);
	}	
}
