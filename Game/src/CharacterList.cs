/*
 * Holds parallel arrays of character prefabs and names, and tracks which secret characters are
 * still locked. Start sizes the lock and material arrays to characterNames, locks the "Egg" entry,
 * then clears any lock whose "<name>Unlocked" player data exists. secretEggRegisterEvent records
 * up to two distinct player ids in two slots. A third, different id unlocks the Egg, opens the
 * unlock panel and refreshes the locks.
 */
using UnityEngine;
using System;
using SIS;

[System.Serializable]
public class CharacterList : MonoBehaviour {



	public GameObject[] characterPrefabs;
	public string[] characterNames;

	public bool[] 		secretLocked;
	public Material[] 	originalMaterial;
	


	// Use this for initialization
	public virtual void Start () {
	
		// Recreated here so both arrays match the length of characterNames; any inspector values
		// are replaced.
		originalMaterial = new Material[characterNames.Length];
		secretLocked = new bool[characterNames.Length];

		for(int n=0; n < characterNames.Length; n++){

			if(characterNames[n] == "Egg"){
				secretLocked[n] = true;
			}
		}

		updateSecretUnlockedStates();
	}
	


	public virtual void updateSecretUnlockedStates(){

		for(int n = 0; n < characterNames.Length; n++){

			// Only locked entries are checked, and it is the presence of the key, not its value,
			// that unlocks them.
			if(secretLocked[n] && (DBManager.GetPlayerData(characterNames[n]+"Unlocked") != null)){
				secretLocked[n] = false;
			}

		}
	
	}

	
	public virtual void secretEggRegisterEvent( int playerId  ){


		if(DBManager.GetPlayerData("EggUnlocked").AsInt == 0){
		int id = 0;
		int dataFails = 0;
		bool eggRegistered = false;




		id = DBManager.GetPlayerData("Egg0").AsInt;

		// A slot counts as empty when its stored id is 0 or less, so a playerId of 0 is written
		// but still reads as empty next time.
		if(id > 0){ //slot has data

			if(id != playerId)
				dataFails++;
			else
				eggRegistered = true;
		}
		else{
			DBManager.SetPlayerData("Egg0", new SimpleJSON.JSONData(playerId));
			eggRegistered = true;
		}
		

		if(!eggRegistered){
			id = DBManager.GetPlayerData("Egg1").AsInt;
			
			if(id > 0){ //slot has data
				
				if(id != playerId)
					dataFails++;
				else
					eggRegistered = true;
			}
			else{
				DBManager.SetPlayerData("Egg1", new SimpleJSON.JSONData(playerId));
				eggRegistered = true;
			}	
		}




		// Example: the slots hold 3 and 5. A call with 7 fails both slots, dataFails reaches 2 and
		// the Egg unlocks. A call with 5 matches Egg1 and nothing unlocks.
		if(!eggRegistered && (dataFails == 2)){

			DBManager.SetPlayerData("EggUnlocked", new SimpleJSON.JSONData(1));

			DBManager.SetToPurchased("egg");


			Boo.Lang.Hash unlockData = new Boo.Lang.Hash();
			unlockData.Add("id" , characterNameToId("Egg"));


			GameObject.Find("Panel-UnlockCharacter").SendMessage("open", unlockData);

			updateSecretUnlockedStates();
			Debug.Log("EggUnlocked is Unlocked");
		}

			// Saving happens on every call while the Egg is locked, even when nothing changed.
			DBManager.Save();
		}

	}

	//returns character id from its name
	public virtual int characterNameToId( string charName  ){


		// The match is exact and case-sensitive; with duplicate names the last index wins, and -1
		// means not found.
		int charId = -1;

		for(int id=0; id < characterNames.Length; id++){

			if(charName == characterNames[id])
				charId = id;
		}

		return (charId);
	}






	public virtual void Main(){}
}
