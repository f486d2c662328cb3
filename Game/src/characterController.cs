using UnityEngine;
using System.Collections;

// All movement code for each character

// An object is only considered to be on a single field at any one time
// An object can only ever occupy one field at a time 

[System.Serializable]
public class characterController : MonoBehaviour
{

	//---------- animations variables ----------//
	
	public int moveID=1;
	public int attackID=1;
	public int hitID=1;
	private int opponentHitID=1;
	private float attackDelay=0.2f;

	public int pawnId;
	private float moveSpeed=4;
	private float turnSpeed=5;

	public fieldColorEnum playerColor;
	public playerStateEnum playerState;
	public playerStatusEnum playerStatus;

	public Transform[] homeField;	// array for the 4 spawn/respawn fields

	public Transform startField;	// normal move fields
	public Transform[] playerPath;	// move fields and home road

	public int currentIndex;			// index of player path array - position on game board
	public int targetIndex;				// index of player path array for the dice roll result - limit of attack
	public int myHomeID;
	private Vector3 characterAdjust = new Vector3(0, 0.12f, 0);
	private bool footStepPlaying;

	private Transform moveToField;
	private Vector3 moveDirection = Vector3.zero;
	private Vector3 rotDirection = Vector3.zero;

	//-------- character prefabs --------//

	public GameObject deadPrefab;

	//------------ child items ------------//
	public GameObject animationGO;

	public virtual void Update()
	{	
		if (playerState == playerStateEnum.Move || playerState == playerStateEnum.Jump)
		{
			bool validMove = true;

			// Moves one field per frame toward the next path entry; on the last entry it keeps
			// easing onto that field itself. An index past the end stops movement.
			if (currentIndex < playerPath.Length-1)
				moveToField = playerPath[currentIndex + 1];
			else if (currentIndex == playerPath.Length-1)
				moveToField = playerPath[currentIndex]; 
			else 
				validMove = false;

			if (validMove)
			{
				float moveSpeedUse = moveSpeed;
				
				// Jump speed scales with home slot: slot 0 uses base speed 4, slot 1 uses 6, slots
				// 2 and 3 use 8, since farther home fields have longer jumps to the start field.
				if (playerState == playerStateEnum.Jump)
				{
					if (myHomeID == 1)
						moveSpeedUse *= 1.5f;
					
					if (myHomeID >= 2)
						moveSpeedUse *= 2.0f;
				}
				
				// step through each point from current field to the 'moveToField'
				moveDirection =  Vector3.MoveTowards(transform.position, moveToField.position + characterAdjust, moveSpeedUse * Time.deltaTime);
				rotDirection =  Vector3.RotateTowards(transform.forward, moveToField.forward,  turnSpeed * Time.deltaTime, 0);
				
				transform.position = moveDirection;
				transform.rotation = Quaternion.LookRotation (rotDirection);
			}		
		}
	}
	
	/// <summary>
	/// Runs as a coroutine so the capture pause can delay the turn handover. Each field entered
	/// updates currentIndex by matching the collider name against the path, so field names along a
	/// path must be unique.
	/// </summary>
	public virtual IEnumerator OnTriggerEnter(Collider other)
	{		
		for (int i = 0; i < playerPath.Length; i++)
		{
			if (other.name == playerPath[i].name)
				currentIndex = i;
		}

		// The move ends only on the target field while still moving; entering any other field just
		// checks whether the next one needs a dodge.
		if ((currentIndex == targetIndex) && (playerState == playerStateEnum.Move || playerState == playerStateEnum.Jump))
		{
			bool otherPlayerHit = false;
			// Capture must be checked before this pawn claims the field below, because it reads
			// the occupant that is still recorded there.
			if (isOtherPlayerHit())
				otherPlayerHit = true;

			playerState = playerStateEnum.Idle;

			if (footStepPlaying)
				AudioController.Stop ("footsteps");

			animationGO.GetComponent<animationController>().resetMoveId();

			((FieldStatus)playerPath[targetIndex].GetComponent(typeof(FieldStatus))).fieldColor = playerColor;	// set field to players color
			((FieldStatus)playerPath[targetIndex].GetComponent(typeof(FieldStatus))).objectOnField = gameObject;	// set self to current field
			
			// Do different actions here if its an online or local game

			if (otherPlayerHit)
				yield return new WaitForSeconds(3f);

			if  (GameObject.Find("LudoGame").GetComponent<LudoGame>().playMode == "Local")
				GameObject.Find("LudoGame").SendMessage("playerTurnOver");
			else
				GameObject.Find("LudoGame").SendMessage("playerTurnOverOnline");
		}
		else
		{
			checkDodgeNeeded();
		}			
	}
	
	public virtual void OnTriggerExit(Collider other)
	{

	}
	
	/// <summary>
	/// A field counts as occupied when its colour is not Neutral; Goal fields never capture. The
	/// occupant gets hitID 0, which takes the plain death-effect path.
	/// </summary>
	public virtual bool isOtherPlayerHit()
	{
		bool hitYes = false;

		if (((FieldStatus)playerPath[targetIndex].GetComponent(typeof(FieldStatus))).fieldColor != fieldColorEnum.Neutral && ((FieldStatus)playerPath[targetIndex].GetComponent(typeof(FieldStatus))).fieldType != fieldTypeEnum.Goal)
		{
			GameObject othercharacter = ((FieldStatus)playerPath[targetIndex].GetComponent(typeof(FieldStatus))).objectOnField;

			Hashtable ht = new Hashtable();

			ht.Add ("hitID", 0);

			othercharacter.SendMessage("iAmDead", ht);
			hitYes = true;
		}	

		return hitYes;
	}

	/// <summary>
	/// Frees this pawn's own field first so the attacker can claim it.
	/// </summary>
	public virtual IEnumerator iAmDead(Hashtable ht)
	{
		clearField (currentIndex);

		float hitID = System.Convert.ToSingle(ht["hitID"]);
		
		// The incoming hitID is overwritten with 0, so only the else branch runs and the effect
		// spawns at targetIndex.
		hitID = 0;
		
		if (hitID > 0)
		{
			gameObject.transform.Rotate (0, 180, 0);

			animationGO.GetComponent<animationController>().hitTrigger = true;		// start animation trigger
			
			playerState = playerStateEnum.Hit;
			
			if (hitID == 3)
				yield return new WaitForSeconds (3.5f);
			else
				yield return new WaitForSeconds (1f);
			
			GameObject animTarget  = GameObject.Find(gameObject.name + "/Extras-Armature/Base/Upperbody");

			// instantiate effect here
			Instantiate (deadPrefab, animTarget.transform.position, Quaternion.identity);
		}
		else
		{
			// This is this pawn's own targetIndex, which for an idle pawn equals the field it
			// stands on.
			Instantiate (deadPrefab,playerPath[targetIndex].position, Quaternion.identity);
		}

		// Plays the sound
		AudioController.Play("charTaken");
		
		// time for effect to play
		yield return new WaitForSeconds (0.6f);
		
		// then sets himself on his way home
		
		Hashtable iT = new Hashtable();
		// Lifts the pawn 7 units over 1.2 s, then goHome drops it onto its home field.
		iT.Add("y",7);
		iT.Add("time",1.2f);
		iT.Add("easetype","easeInCubic");
		iT.Add("oncomplete","goHome");
		iT.Add("oncompletetarget",gameObject);
		
		iTween.MoveTo(gameObject,iT);
	}

	public virtual void checkDodgeNeeded()
	{
		// check to see if we are passing another player - set dodge animation

		if (currentIndex < (targetIndex-1))		// if we have more than 1 field to move then check it
		{		
			if (((FieldStatus)playerPath[currentIndex+1].GetComponent(typeof(FieldStatus))).fieldColor != fieldColorEnum.Neutral)
			{
				GameObject oppCharacter = ((FieldStatus)playerPath[currentIndex+1].GetComponent(typeof(FieldStatus))).objectOnField;								
				// Child index 5 of the other pawn's transform must hold its animationController.
				oppCharacter.transform.GetChild(5).GetComponent<animationController>().dodgeTrigger = true;
			}
		}
	}

	/// <summary>
	/// A one-step move picks attack 1, 3 or 6 at random; 3 to 5 steps use attack 2. Other distances
	/// keep the previous attackID. Each attack maps to the opponent's hit animation.
	/// </summary>
	public virtual void setAttackParameters(int movePositions)
	{
		// random selection on the scissors paper stone attach type
		if (movePositions == 1)
		{
			// Random.Range(1, 3.99f) floored gives 1, 2 or 3 with nearly equal odds.
			int rnd = (int) Mathf.Floor(Random.Range(1,3.99f));

			attackID = 1;

			if (rnd == 2)
				attackID = 3;

			if (rnd == 3)
				attackID = 6;
		}
		else if ((movePositions > 2) && (movePositions < 6))
		{
			attackID = 2;
		}

		if (attackID == 1)
			opponentHitID = 5;

		if (attackID == 2)
		{
			opponentHitID = 2;
			// A longer run reaches the victim later: 3 steps give 0.6 s, 5 steps give 0.7 s.
			attackDelay = 0.45f + movePositions * 0.05f;
		}

		if (attackID == 3)
			opponentHitID = 4;

		if (attackID == 4)
			opponentHitID = 1;

		if (attackID == 5)
			opponentHitID = 6;

		if (attackID == 6)
		{
			opponentHitID = 3;
			attackDelay = 0.4f;
		}
	}

	public virtual IEnumerator doMovePlayer(int diceRoll)
	{
		// check its a valid dice roll, set target position 
		if (diceRoll <= (playerPath.Length - currentIndex - 1))
		{
			// From home, a 6 only moves the pawn onto path index 0, the start field.
			if ((currentIndex == -1) && (diceRoll == 6))
				diceRoll = 1;

			targetIndex = currentIndex + diceRoll;

			// Create a Message for the online server that makes all the other clients do the same move with this character. If it IS an online game etc

			if (GameObject.Find("LudoGame").GetComponent<LudoGame>().playMode == "Online")
				ServerRoom.RoomMessage(OnlinePlay.myRoomId, "moveplayerpawn", pawnId+ "|"+targetIndex);

			Debug.Log ("MOVE SEND: pawnId=" + pawnId +" , targetIndex=" + targetIndex);

			// if its a starting move we need to jump to our start field    

			if (currentIndex == -1)		// starting move
			{
				animationGO.GetComponent<animationController>().jumpTrigger = true;		// start animation trigger
				playerState = playerStateEnum.Jump;
			}
			else
			{
				if (checkDoAttack())
				{
					animationGO.GetComponent<animationController>().attackTrigger = true;		// start animation trigger
					
					if (opponentHitID == 2)
						gameObject.transform.Rotate (0, -15, 0);

					GameObject othercharacter = ((FieldStatus)playerPath[targetIndex].GetComponent(typeof(FieldStatus))).objectOnField;
					
					Hashtable ht = new Hashtable();
					
					ht.Add ("hitID", opponentHitID);
					
					// The victim is told after attackDelay so its hit lines up with the attack
					// animation.
					yield return new WaitForSeconds (attackDelay);
					
					othercharacter.SendMessage("iAmDead",ht);
					
					if (opponentHitID == 3) 
						yield return new WaitForSeconds (4f);
					else
						yield return new WaitForSeconds (1.5f);
				}
				else
				{
					if (diceRoll == 1)
						animationGO.GetComponent<animationController>().setMoveId(1);
					
					if (diceRoll == 6)
						animationGO.GetComponent<animationController>().setMoveId(2);			
				}
				
				// set target field for character to next move 

				checkDodgeNeeded();

				playerState = playerStateEnum.Move;

				playMoveSound(diceRoll);

				// The old field is freed only after the attack check, which reads the occupancy of
				// the path.
				clearField(currentIndex); 
			}
		}
	}

	/// <summary>
	/// Replays a move received from the room; no attack is decided here, and the capture follows
	/// from isOtherPlayerHit on arrival.
	/// </summary>
	public virtual void doMoveOnlinePlayer(int target)		// from the vector returned by one of the clients
	{
		targetIndex = target;

		checkDodgeNeeded();

		if (currentIndex == -1)		// starting move
		{
			animationGO.GetComponent<animationController>().jumpTrigger = true;		// start animation trigger
			playerState = playerStateEnum.Jump;
		}
		else
		{
			// A received move has no roll, so the step count stands in for it when picking sound
			// and move animation.
			int movePositions = targetIndex - currentIndex;

			playerState = playerStateEnum.Move;
			
			playMoveSound(movePositions);
			
			clearField(currentIndex); 

			Debug.Log ("MOVE RECEIVED (doMoveOnlinePlayer) targetIndex=" + targetIndex +" , currentIndex=" + currentIndex+ " , movePositions" + movePositions);

			if (movePositions == 1) 
				animationGO.GetComponent<animationController>().setMoveId(1);		// walk
			
			if (movePositions == 6) 
				animationGO.GetComponent<animationController>().setMoveId(2);			// skip
		}
	}

	public virtual void playMoveSound(int diceRoll)
	{

		if (diceRoll == 1)
			AudioController.Play("footsteps"); 		// play move sound walk
		else
			AudioController.Play("footsteps"); 		// play move sound jog
	
		footStepPlaying = true;
	}

	/// <summary>
	/// Decides whether the pawn plays an attack before moving. A single step attacks unless it
	/// starts on one of the listed safe indices; a run of 3 to 5 steps attacks only with no
	/// occupied field between and both ends inside one of the index bands listed below.
	/// </summary>
	public virtual bool checkDoAttack()
	{
		
		bool attackYes = false;

		// get current field
		int placeCheck = currentIndex;

		// walk one while standing on safe space
		if (((FieldStatus)playerPath[targetIndex].GetComponent(typeof(FieldStatus))).objectOnField != null)		// first check if next field is occupied and that its not the same color as ourselves
		{
			if (((FieldStatus)playerPath[targetIndex].GetComponent(typeof(FieldStatus))).fieldColor != playerColor)
			{
				if (targetIndex == currentIndex + 1)		// have safe spot check only on normal walk
				{
					switch (placeCheck) 
					{
						case 4:
							break;
						case 9:
							break;
						case 17:
							break;
						case 22:
							break;
						case 30:
							break;
						case 35:
							break;
						case 43:
							break;
						case 48:
							break;
						default:
							attackYes = true;
							break;
					}
				}
				else							// this is a run - CHECK for safe spot movement areas
				{
					int blockCount = 0;	// are there any occupied fields between us and the targeted field
					
					for (int i=currentIndex+1; i < targetIndex; i++) 
					{
						if (((FieldStatus)playerPath[i].GetComponent(typeof(FieldStatus))).objectOnField != null)		// first check if next field is occupied
							blockCount++;
					}

					if ((blockCount == 0) && (targetIndex - currentIndex > 2) && (targetIndex - currentIndex < 6)) 	// nothing in the way - and don't run if target field is next - has to be no blockers and min 3 space
					{
						if ((currentIndex >= 0) && (currentIndex <= 4) && (targetIndex<= 4))	// deal with safe no attack zone
							attackYes = true;

						if ((currentIndex >= 5) && (currentIndex <= 10) && (targetIndex<= 10))	// deal with safe
							attackYes = true;
						
						if ((currentIndex >= 12) && (currentIndex <= 17) && (targetIndex<= 17))	// deal with safe
							attackYes = true;
						
						if ((currentIndex >= 18) && (currentIndex <= 23) && (targetIndex<= 23))	// deal with safe
							attackYes = true;

						if ((currentIndex >= 25) && (currentIndex <= 30) && (targetIndex<= 30))	// deal with safe
							attackYes = true;
						
						if ((currentIndex >= 31) && (currentIndex <= 36) && (targetIndex<= 36))	// deal with safe
							attackYes = true;
						
						if ((currentIndex >= 38) && (currentIndex <= 43) && (targetIndex<= 43))	// deal with safe
							attackYes = true;
						
						if ((currentIndex >= 44) && (currentIndex <= 49) && (targetIndex<= 49))	// deal with safe
							attackYes = true;
						
						Debug.Log ("attack=" + attackYes + " , currentIndex=" + currentIndex);	
					}
					else
					{
						attackYes = false;
					}
				}
			}
		}		

		// movement options?
		if ( attackYes  == true)
			setAttackParameters(targetIndex - currentIndex);		// set move options
		else if (moveID != 1)
			moveID = 1;
		else
		{
			// Gives 1 to 10 with 1 about half the time, since results below 1 are raised to 1. A
			// non-default moveID is reset to 1 on the next call.
			moveID = (int) Mathf.Floor(Random.Range(1,20.99f) - 10);		
			
			if (moveID < 1)
				moveID = 1;
		}
		
		return attackYes;
	}

	/// <summary>
	/// Frees the field only if it is in this pawn's colour and records this pawn, so a field
	/// already taken by another pawn is left alone.
	/// </summary>
	public virtual void clearField(int index)
	{
		// this also prevents players from clearing fields they won't have passed over
		if  ((((FieldStatus)playerPath[index].GetComponent(typeof(FieldStatus))).fieldColor == playerColor) &&  (((FieldStatus)playerPath[index].GetComponent(typeof(FieldStatus))).objectOnField == gameObject))		// then object is on last field
		{
			((FieldStatus)playerPath[index].GetComponent(typeof(FieldStatus))).fieldColor = fieldColorEnum.Neutral;	// set last players field to available
			((FieldStatus)playerPath[index].GetComponent(typeof(FieldStatus))).objectOnField = null;					// remove object
		}
	}
	
	/// <summary>
	/// Called by iTween when the lift in iAmDead completes; reset(false) sets the pawn 7 units
	/// above home, then it eases down.
	/// </summary>
	public virtual void goHome()				// send pieces home
	{
		reset (false);
		
		Hashtable iT = new Hashtable();
		iT.Add("position",  homeField[myHomeID].position + characterAdjust);
		iT.Add("time",1.2f);
		iT.Add("easetype","easeOutCubic");
		
		iTween.MoveTo(gameObject,iT);

		animationGO.GetComponent<animationController>().spawnTrigger = true;		// start animation trigger

	}
	
	public virtual void reset(bool hide)
	{
		if (currentIndex > -1)
			clearField(currentIndex);
		
		currentIndex = -1;

		if (hide)
			transform.position = homeField[myHomeID].position + new  Vector3(0,100,0);		// repeitive
		else
			transform.position = homeField[myHomeID].position + new  Vector3(0,7,0);		// repeitive

		transform.rotation = Quaternion.LookRotation (homeField[myHomeID].forward);
		
		playerStatus = playerStatusEnum.Inactive;
		playerState = playerStateEnum.Idle;
		
		int hiddenHeight = 100;		// move it out of view
		// Child index 1 is moved 100 units up locally to hide it.
		Vector3 pos = transform.GetChild(1).transform.localPosition;
		
		pos.y = hiddenHeight;
		
		transform.GetChild(1).transform.localPosition = pos;
	}
	
	/// <summary>
	/// A position of -1 means the pawn is at home.
	/// </summary>
	public virtual void setCharacterPosition(int pos)	// sets character on load of saved game
	{
		
		currentIndex = pos;
		targetIndex =  currentIndex;
		
		if (currentIndex > -1)
		{
			transform.position = playerPath[currentIndex].position + characterAdjust; 
			transform.rotation = Quaternion.LookRotation (playerPath[currentIndex].forward);

			// clear field if anything exists there
			clearField(currentIndex);
			
			((FieldStatus)playerPath[currentIndex].GetComponent(typeof(FieldStatus))).fieldColor = playerColor;	// set field to players color
			((FieldStatus)playerPath[currentIndex].GetComponent(typeof(FieldStatus))).objectOnField = gameObject;	// set self to current field
		}
		else 
			goHome ();
		
		playerStatus = playerStatusEnum.Inactive;
		playerState = playerStateEnum.Idle;
	}

	public virtual int NameCompare(Transform a,Transform b) {
    	return a.name.CompareTo(b.name);
	}
	
	/// <summary>
	/// Builds this colour's path: fields are sorted by name, then 51 shared fields are read from
	/// this colour's start field, wrapping past the end, followed by this colour's Safe and Goal
	/// fields.
	/// </summary>
	public virtual void initCharacter()		// this is called from LudoGame and sets all variables
	{
		Transform fields = GameObject.Find("Fields").transform;
		
		UnityScript.Lang.Array tmpList = new UnityScript.Lang.Array();
		UnityScript.Lang.Array list = new UnityScript.Lang.Array();
		
		Transform[] childList = null;
		
		for (int i=0; i < fields.childCount; ++i) {
				tmpList.Push(fields.GetChild(i));
		}
		
		// The path order depends on field names sorting into board order.
		tmpList.Sort ((x, y) => NameCompare((Transform)x, (Transform)y));		// sort the children in the array
		
		childList = (tmpList.ToBuiltin(typeof(Transform)) as Transform[]);
		
		
		// loop through fields and locate the start field with my player tag type
		int startIndex =0;
		
		for (int i=0; i < childList.Length; i++) 
		{
			if ((((FieldStatus)childList[i].GetComponent(typeof(FieldStatus))).gameBoardColor == playerColor) && (((FieldStatus)childList[i].GetComponent(typeof(FieldStatus))).fieldType == fieldTypeEnum.Start))		// access and assign the target fields based on the player-field dictionary
				startIndex = i;
		}
		
		int counter = 0;
		
		for (int i=0; i  < childList.Length; i++) 
		{
			// The && binds before ||, so Start fields are added even after 51 Normal fields have
			// been collected.
			if ((counter < 51) && (((FieldStatus)childList[startIndex].GetComponent(typeof(FieldStatus))).fieldType == fieldTypeEnum.Normal) || (((FieldStatus)childList[startIndex].GetComponent(typeof(FieldStatus))).fieldType == fieldTypeEnum.Start))
			{
				list.Push(childList[startIndex]);  	// add the fields to my array - fill my array
				counter++;
			}
			
			startIndex++;
			
			if (startIndex >= childList.Length)
				startIndex = 0;
		}
		
		// adds home straight to array as well
		for (int i=0; i  < childList.Length; i++) 
		{
			if (((FieldStatus)childList[i].GetComponent(typeof(FieldStatus))).gameBoardColor == playerColor)		// access and assign the target fields based on the home
			{
				if ((((FieldStatus)childList[i].GetComponent(typeof(FieldStatus))).fieldType == fieldTypeEnum.Safe) || (((FieldStatus)childList[i].GetComponent(typeof(FieldStatus))).fieldType == fieldTypeEnum.Goal))
				{
					list.Push(childList[i]);  	// add the fields to my array - fill my array
				}
			}     
		}
		
		// create array from list
		playerPath = (list.ToBuiltin(typeof(Transform)) as Transform[]);
		
		// now we save a homefield (a single where a player is kept captive)
		int homeCount=0;	
		// Holds up to four home fields; a fifth Home field of this colour would overrun the array.
		homeField = new Transform[4];

		for (int i=0; i < childList.Length; i++) 
		{
			if (((FieldStatus)childList[i].GetComponent(typeof(FieldStatus))).fieldColor == playerColor)		// access and assign the target fields based on the player-field dictionary
			{
				
				if (((FieldStatus)childList[i].GetComponent(typeof(FieldStatus))).fieldType == fieldTypeEnum.Home)
				{
					homeField[homeCount] = childList[i];
					homeCount++;
				}

				if (((FieldStatus)childList[i].GetComponent(typeof(FieldStatus))).fieldType == fieldTypeEnum.Start)		// access and assign the target fields based on the player-field dictionary
				{
					startField = childList[i];
				}
				
			}
		}
		
		// pawn id is the last character of the object name
		string name = gameObject.name;
		// Only the last character is read, so pawn ids range from 0 to 9.
		pawnId = UnityScript.Lang.UnityBuiltins.parseInt(name.Substring(name.Length - 1, 1));
		
		// eg. MyObject-01, MyObject-02
		
		reset(true);
	}
}
