/*
 * Keeps the local PlayerPrefs "data" string in step with the server value "sis". The "nso" flag
 * records whether local data still has to reach the server (1) or not (0). saveData uploads only
 * for a logged-in username starting with "A@_" or "I@_", and otherwise sets nso to 1. loadData
 * fetches "sis" and either adopts it locally or, if nso is 1, pushes the local data instead. Each
 * DBManager update triggers saveData unless a load is still pending.
 */
using UnityEngine;
using SIS;
using SimpleJSON;

public class SaveGameDataOnline : MonoBehaviour {
	public GameObject dbManager;
	private bool loadingFromServer = false;

	void Start () {
		if(!PlayerPrefs.HasKey("nso")) {
			PlayerPrefs.SetInt("nso", 0);  //'not saved online'
			PlayerPrefs.Save();
		}
	}

	void OnEnable() {
		DBManager.updatedDataEvent += updatedDataEvent;
	}
	
	void OnDisable() {
		DBManager.updatedDataEvent -= updatedDataEvent;
	}

	public void saveData() {
		// Every path ends by writing nso, so the flag always reflects the most recent save
		// attempt.
		if (ServerLogin.IsLoggedIn()) { 	//SAVE
			if(OnlinePlay.username.Substring(0, 3) == "A@_" || OnlinePlay.username.Substring(0, 3) == "I@_") { //has login, save data		
				PlayerPrefs.SetInt("nso", 0);
				ServerPlayer.SetValue("sis", PlayerPrefs.GetString("data"));
			}
			else {
				PlayerPrefs.SetInt("nso", 1);
			}
		}
		else {	
			PlayerPrefs.SetInt("nso", 1);
		}
		PlayerPrefs.Save();
	}
	
	public void loadData() { 	//LOAD
		bool saveSIS = false;

		Debug.Log ("LOAD_DATA: Start");

		if (ServerLogin.IsLoggedIn() && (OnlinePlay.username.Substring(0, 3) == "A@_" || OnlinePlay.username.Substring(0, 3) == "I@_")) {
			Debug.Log ("LOAD_DATA: username check OK");

			loadingFromServer = true;
			// The delegate runs when the server answers, so loadingFromServer stays true until
			// then and blocks event-driven saves.
			ServerPlayer.GetValue("sis", delegate( string sis ) {
				if(sis != null) {
					Debug.Log("LOAD_DATA: SIS=" + sis);
					// A missing or short server value of 50 characters or fewer is ignored, and
					// local data is left alone.
					if(sis.Length > 50) {
						Debug.Log("LOAD_DATA: nso=" + PlayerPrefs.GetInt("nso"));
						// Local changes that never reached the server win over the server copy and
						// are uploaded after the callback.
						if(PlayerPrefs.GetInt("nso") == 1) { //'not saved online'
							saveSIS = true;
						}
						else {
							PlayerPrefs.SetString("data", sis);
							PlayerPrefs.Save();
							// Init makes the DBManager reread the replaced "data" string.
							dbManager.SendMessage("Init");
						}
					}
				}
				// This is cleared for every answer, including null or short ones, so later updates
				// save again.
				loadingFromServer = false;

				if(saveSIS) {  //only when signin, if sis are not empty	
					saveData();
				}
			});
		}		

	}

	public void updatedDataEvent() {
		if(!loadingFromServer) {
			saveData();
		}
	}
	
	public void registerDeviceId () {}
}
