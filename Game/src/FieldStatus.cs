using UnityEngine;




[System.Serializable]
public class FieldStatus : MonoBehaviour {

//field state for check
public fieldStateEnum fieldState;

public fieldTypeEnum fieldType;
//the field color, can change 
public fieldColorEnum fieldColor;

public GameObject objectOnField;

//the real color, that the game uses for the checker - do not use field_color
public fieldColorEnum gameBoardColor;

	// Use this for initialization
	public virtual void Start () {
	
		restart();

	}
	public virtual void restart (  ){

		// Home fields keep their color and occupant across restart; all other fields become
		// neutral and empty.
		if(fieldType != fieldTypeEnum.Home){
			
			fieldColor = fieldColorEnum.Neutral;
			objectOnField = null;//unoccupied
			
			
			//deactivate field flash (if flashing currently)
			transform.GetChild(0).gameObject.SendMessage("stopFlash");
			
		}
	}

	public virtual void Main(){}
}
