/*
 * Walks the player through tutorial steps 0 to 13 held in the static tutor, where 99 means
 * finished or disabled. doTutorial shows a message on steps 0, 2, 4, 8, 11, 12 and 13 and advances
 * the step, except on 11. setNextTutorID hides the current arrow, increments the step, maps 14 to
 * 99 and stores it. showTutorMessage opens the info requester with doneTutorMessage as its
 * callback. That callback shows the arrow again and moves step 11 to 12.
 */
using UnityEngine;
using System.Collections;

public class Tutorial : MonoBehaviour
{
	[System.NonSerialized]
	public static int tutor = 0;
	public bool enableTutorial = true;
	public GameObject[] arrows;
	private bool messageActive = false;
	public string[] tutorialChooseCharacters;
	private int tutCounter = 0;
	public GameObject tutorSkipButton;
	
	public void Start()
	{
		tutor = SIS.DBManager.GetPlayerData("Tutor").AsInt;
		// Saved progress only matters when it is 99, and any unfinished value restarts the
		// tutorial at 0.
		if(tutor != 99) tutor = 0;		
		if(!enableTutorial)  tutor = 99;		
	}
	
	public void setNextTutorID()
	{
		// arrows is indexed by step number, so it needs an entry, which may be null, for every
		// step reached.
		if(arrows[tutor] != null) arrows[tutor].SetActive(false);
		tutor++;
		if(tutor == 14) tutor = 99;		
		// While a message is open, the arrow is shown later by doneTutorMessage.
		if(tutor != 99 && messageActive == false) showArrors();
		
		SIS.DBManager.SetPlayerData("Tutor", new SimpleJSON.JSONData(tutor));
		
		if(tutor == 99) {
			tutorSkipButton.SetActive(false);
			UnityEngine.Analytics.Analytics.CustomEvent("TutorialDone");
		}
	}
	
	public void doTutorial()
	{
		if(tutor == 0) {
			showTutorMessage();
			tutorSkipButton.SetActive(true);
		}
		
		if(tutor == 2) showTutorMessage();
		if(tutor == 4) showTutorMessage();
		if(tutor == 8) showTutorMessage();
		if(tutor == 11) showTutorMessage();
		if(tutor == 12) showTutorMessage();
		if(tutor == 13) showTutorMessage();
		
		// Step 11 waits for its message to close, and doneTutorMessage then sets step 12 itself.
		if(tutor != 11) setNextTutorID();
	}	
		
	public void showTutorMessage()
	{
		messageActive = true;
		if(tutor < 10) GameObject.Find("LudoGame").SendMessage("showHideCharactersInPlayerSettings", false);
		
		// Pads to two digits, so step 4 looks up "TUTORIAL_04".
		string tut = "" + tutor;
		if(tut.Length == 1) tut = "0" + tut;		
		
		// Counts messages shown in this session for the "(n/7)" header, and seven steps show a
		// message.
		tutCounter++;

		GameObject.Find("Panel-RequesterInfoOK").SendMessage("open", new Hashtable { 
			{ "Header", I2.Loc.LocalizationManager.GetTermTranslation("TUTORIAL") + " ("+tutCounter+"/7)" },
			{ "Info", I2.Loc.LocalizationManager.GetTermTranslation("TUTORIAL_"+tut) },
			{ "Go", this.gameObject },
			{ "Func", "doneTutorMessage" },
			{ "Height", 360}
		});
	}	
	
	public IEnumerator doneTutorMessage()
	{
		if(tutor < 11) GameObject.Find("LudoGame").SendMessage("showHideCharactersInPlayerSettings", true);
		showArrors();
		messageActive = false;
		
		if(tutor == 11) {
			tutor = 12;
			// Pauses 0.6 seconds before showing the next step's message.
			yield return new WaitForSeconds(0.6f);
			doTutorial();
		}
	}	
	
	public void showArrors()
	{
		if(tutor < 11) {
			if(arrows[tutor] != null) arrows[tutor].SetActive(true);
		}
	}
	
	public void skipTutorial() 
	{
		if(arrows[tutor] != null) arrows[tutor].SetActive(false);
		if(tutor < 11) GameObject.Find("LudoGame").SendMessage("showHideCharactersInPlayerSettings", true);
		
		// Find only sees active objects, so an already closed requester is skipped.
		GameObject go = GameObject.Find("RequesterInfoOK");
		if(go != null) go.SetActive(false);		

		tutor = 99;
		SIS.DBManager.SetPlayerData("Tutor", new SimpleJSON.JSONData(tutor));		
		// Saved at once, so a skip survives a restart.
		SIS.DBManager.Save();
		tutorSkipButton.SetActive(false);
		UnityEngine.Analytics.Analytics.CustomEvent("Tutorial-Skipped");
	}

}
