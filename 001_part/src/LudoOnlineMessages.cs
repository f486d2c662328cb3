using UnityEngine;
using System.Collections;

/// <summary>
/// The seats of an online game on the object named "LudoOnlineMessages": per seat the player's
/// online id (-1 for an empty seat), username and character. prepareOnlineGame does not seat the
/// room's players yet: that and the room messages of the game are still to come.
/// </summary>
[System.Serializable]
public class LudoOnlineMessages : MonoBehaviour {

	public int[]		onlineIds = new int[] { -1, -1, -1, -1 };
	public string[]		onlineUsernames = new string[] { string.Empty, string.Empty, string.Empty, string.Empty };
	public string[]		onlineCharacterName = new string[] { string.Empty, string.Empty, string.Empty, string.Empty };
	public bool			rematchRequestSent;
	public bool			checkCharNames;

	/// <summary>
	/// Sent by OnlinePlay.isRoomFull with the room's players (player id to that player's values).
	/// </summary>
	public void prepareOnlineGame (Hashtable players)
	{
	}
}
