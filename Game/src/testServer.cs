/*
 * Test component that on Start sets OnlinePlay's after-login hook to "testing", sends loginUser
 * with "admin" to this object, and also calls testing at once without waiting. testing asks the
 * server for the guest player "test" and logs whether an id came back. roomCreated joins a room,
 * waits two seconds as a coroutine, leaves it and logs the room list; printHashtable logs each key
 * and value.
 */
using UnityEngine;
using System;
using System.Collections;

[System.Serializable]
public class testServer : MonoBehaviour {

	private int roomId;
	
	void Start () {
		OnlinePlay.afterLoginFunction = "testing";
			gameObject.SendMessage("loginUser",  "admin");
			
		testing();
        }

	void testing () 
		{
        ServerPlayer.FindPlayer("test", Protocol.AccountSource.GUEST, playerId =>
            {
            Debug.Log("findPlayer");
            if (playerId == null) Debug.Log("Player does NOT exist!");
            else Debug.Log ("Player exist with id=" + (uint) playerId);
			});
		}
		
	// EXAMPLE OF METHOD CALLING SERVER
	
    IEnumerator roomCreated(uint newRoomId) {
        ServerRoom.JoinRoom(
            newRoomId,
            (isSuccess, failReason) => {
                Debug.Log("EXAMPLE: JoinRoom: " + isSuccess);
                if (failReason != null) Debug.Log("EXAMPLE: Join FAILED: " + failReason);
            }
        );
        yield return new WaitForSeconds(2);
        ServerRoom.LeaveRoom(newRoomId);
        ServerRoom.GetRoomList(rooms => {
            Debug.Log("Printing ROOM list:");
            foreach (Protocol.RoomInfo room in rooms)
                Debug.Log("EXAMPLE: room ID: " + room.RoomId);
        });
    }
    		
	
    public void printHashtable(Hashtable ht) {
        foreach (DictionaryEntry de in ht)
            Debug.Log("Key=" + de.Key + " , Value=" + de.Value);
    }
	
		
}
