/*
 * Switches the seasonal snow, snowy ground and Santa hats on or off and keeps each choice in
 * PlayerPrefs as 1 or 0. Start seeds all three keys to 1 on first run, reads them back, applies
 * them and mirrors them into the three checkboxes. Each toggle handler copies its checkbox value,
 * saves it and reapplies all states. With enable false, all three are forced off without reading
 * prefs and the in-game hat button is hidden.
 */
using UnityEngine;

[System.Serializable]
public class ChristmasSettings : MonoBehaviour {

	public bool enable 				= true;

	public GameObject settingsPanel;
	public GameObject snow;
	public GameObject snowGround;

	public GameObject inGameSantaHatButton;


	public GameObject ludoGO;

	bool enableSnow 				= true;
	bool enableSnowGround 			= true;
	bool enableSantaHat				= true;


	public UIToggle checkBoxSnow;
	public UIToggle checkBoxSnowGround;
	public UIToggle checkBoxSantaHat;



	// Use this for initialization
	public virtual void Start () {

		if(enable){
			// The christmasSnow key alone marks the first run; the other two keys are seeded
			// alongside it.
			if(!PlayerPrefs.HasKey("christmasSnow")){

				PlayerPrefs.SetInt("christmasSnow", 1);
				PlayerPrefs.SetInt("christmasSnowGround", 1);
				PlayerPrefs.SetInt("christmasSantaHat", 1);
				PlayerPrefs.Save();
			}


			if(PlayerPrefs.HasKey("christmasSnow")){

				// A missing or nonzero value leaves the flag at its default of true.
				if((PlayerPrefs.GetInt("christmasSnow") == 0)){
					enableSnow = false;
				}
			}

			if(PlayerPrefs.HasKey("christmasSnowGround")){

				if((PlayerPrefs.GetInt("christmasSnowGround") == 0)){
					enableSnowGround = false;
				}
			}
				
			if(PlayerPrefs.HasKey("christmasSantaHat")){
				
				if((PlayerPrefs.GetInt("christmasSantaHat") == 0)){
					enableSantaHat = false;
				}
			}


		}
		else{
			enableSnow = false;
			enableSnowGround = false;
			enableSantaHat = false;
		}





		setStates();


		// The checkboxes are filled from the loaded flags so the settings panel shows the stored
		// choices.
		checkBoxSnow.value = 		enableSnow;

		checkBoxSnowGround.value = 	enableSnowGround;

		checkBoxSantaHat.value = 	enableSantaHat;


	}

	public virtual void setStates(){

		snow.SetActive(enableSnow);
		
		snowGround.SetActive(enableSnowGround);
		
		// The hats are not switched here; the ludo object is asked to refresh them through
		// updateSantaHats.
		ludoGO.SendMessage("updateSantaHats");

		// The button follows the master enable flag, not enableSantaHat.
		inGameSantaHatButton.SetActive(enable);


	}
	

	public virtual void snowOnOff(){

		enableSnow = checkBoxSnow.value;

		saveState(enableSnow, "christmasSnow");

		setStates();
	}


	public virtual void snowGroundOnOff(){

		enableSnowGround = checkBoxSnowGround.value;

		saveState(enableSnowGround, "christmasSnowGround");

		setStates();
	}

	

	public virtual void santaHatOnOff(){

		enableSantaHat = checkBoxSantaHat.value;

		saveState(enableSantaHat, "christmasSantaHat");

		setStates();
	}

	/// <summary>
	/// The flag is stored as 1 or 0 and saved immediately.
	/// </summary>
	public virtual void saveState(bool state , string item){

		if(state)
			PlayerPrefs.SetInt(item, 1);
		else
			PlayerPrefs.SetInt(item, 0);

		PlayerPrefs.Save();
		
	}

	
	public virtual void showSettings(){
		
		settingsPanel.SetActive(true);
		
		// Pauses the game; hideSettings resumes it through continueGameFromPause.
		ludoGO.GetComponent<LudoGame>().gamePaused = true;
		ludoGO.GetComponent<LudoGame>().turnOverOnExitPause = false;

		
	}
	public virtual void hideSettings(){
		
		settingsPanel.SetActive(false);

		ludoGO.SendMessage("continueGameFromPause");
		
	}




	public virtual void Main(){}
}
