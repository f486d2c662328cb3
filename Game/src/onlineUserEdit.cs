/*
 * Handles friend-list row actions: deleting a friend after a yes/no question and inviting a friend
 * to a game. deleteFriend finds the row object by username under friendsScrollView/Table, keeps
 * its username and id in the public fields, and opens the yes/no panel with answerDeleteFriend as
 * the reply method. answerDeleteFriend reads those kept fields, so a second delete request before
 * the answer replaces the pending target.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class onlineUserEdit : MonoBehaviour {

	// User request deletion
	//
	public	string				requestedDeleteFriendUsername;
	public	int					requestedDeleteFriendId;

	// User request deletion
	//
	// A row's delete button sends its username only, so the shown name is made here.
	void deleteFriend (string username) 
		{
		// Drops the first three characters for display, so "a@_bob" becomes "bob".
		string stripedUsername = username.Substring(3);
		Debug.Log("username="+username);
		requestedDeleteFriendUsername = username;
		onlineFriendData onlineFriendDataScript = (onlineFriendData) GameObject.Find("friendsScrollView/Table/"+username).GetComponent(typeof(onlineFriendData));
		requestedDeleteFriendId = onlineFriendDataScript.friendId;
		// Ids of -1 or lower open no question and do nothing further.
		if (requestedDeleteFriendId > -1)
			{
			Hashtable	yesno = new Hashtable();
			yesno.Add("Info", I2.Loc.LocalizationManager.GetTermTranslation("LOBBY_REALLYDELETE")+" '"+stripedUsername+"' ?");
			yesno.Add("Go", gameObject);
			yesno.Add("Func", "answerDeleteFriend");
			yesno.Add("Height", 200);
			GameObject.Find("Panel-RequesterYesNo").SendMessage("open",yesno);
			}
		}

	// Yes / No of question "Delete Friend Permanently?"
	//
	void answerDeleteFriend(bool delete)
		{
		if (delete)
			{
			// Removes the friend on the server, then destroys its row and repositions the table so
			// no gap is left.
			ServerPlayer.DelFriend ((uint) requestedDeleteFriendId);
			NGUITools.Destroy(GameObject.Find("friendsScrollView/Table/"+requestedDeleteFriendUsername));
			
			// Reposition list
			//
			UITable ft = (UITable) GameObject.Find("friendsScrollView/Table").GetComponent(typeof(UITable));
			ft.Reposition();
			
			GameObject.Find("LudoGame").SendMessage("deleteFriend", requestedDeleteFriendId);
			
			Debug.Log("User '"+requestedDeleteFriendUsername+"' deleted.");
			}
		}

	// Invite user to game
	//
	void sendInvite(int friendId)
		{
		int			friendIndex;
		OnlinePlay 	onlineP = (OnlinePlay) GameObject.Find("LudoGame").GetComponent(typeof(OnlinePlay));
		bool		isOnline = false;
		string		fname = "";
		
		// The loop runs to the end, so the last matching id wins; with no match isOnline stays
		// false and fname stays empty, and the not-online notice shows with no name.
		for (friendIndex = 0; friendIndex < onlineP.friendsIds.Length; friendIndex++)
			if (onlineP.friendsIds[friendIndex] == friendId)
				{
				isOnline = onlineP.friendsOnlineStatus[friendIndex];
				fname = onlineP.friendsNames[friendIndex];
				if (fname.Substring (1,2) == "@_") fname = fname.Substring (3);
				}
		
		if (isOnline) GameObject.Find("LudoGame").SendMessage("invitePlayerToGame", friendId);
			else
				{
				Hashtable pinfo = new Hashtable();
				pinfo.Add ("Info", fname+ " "+I2.Loc.LocalizationManager.GetTermTranslation("ISNOTONLINE"));
				GameObject.Find("Panel-RequesterInfoOK").SendMessage("open",pinfo);
				}
		}

	void test(int friendId)
		{
		Debug.Log ("friendId" + friendId);
		}
}
