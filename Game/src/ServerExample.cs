using UnityEngine;
using System.Collections;

[System.Serializable]
public class ServerExample : MonoBehaviour {
    /// <summary>
    /// The disconnect handler is set before Login, so a drop during login is also reported.
    /// </summary>
    void Start() {
        // Client-server communication starts by connecting to server:

        // First, set up connection handler (this is really optional if you don't want pop-ups etc)
        ServerLogin.SetDisconnectHandler(() => Debug.Log("EXAMPLE: Disconnected"));


        // Login with guest player, god willing connection gets established
        ServerLogin.Login("127.0.0.1", 30100, "test", Protocol.AccountSource.GUEST, string.Empty,

            //This callback is called upon SUCCESSFUL login, you get playerId and information about whether player was new or existing
            (playerId, isNew) => {
                if (isNew)
                    Debug.Log("EXAMPLE: login success NEW: " + playerId);
                else
                    Debug.Log("EXAMPLE: login success EXISTING: " + playerId);

                // Runs only inside the success callback, so playerId is valid and the room is
                // created only after login.
                DoSomethingWithPlayer(playerId);

                // Create room with default nickname, provides us with a callback that gives us a new room id
                ServerRoom.CreateRoom(
                    "Test Room",

                    //This callback is called upon SUCCESSFUL room creation. Room is not joined unless we call ServerRoom.JoinRoom(id)
                    newRoomId => DoSomethingWithRooms(newRoomId, playerId)
                );
            },

            //This callback is called upon FAILED login, you get the error string
            error => Debug.Log("EXAMPLE: login fail: " + error)
        );
    }

    /// <summary>
    /// Handlers are registered before any request is sent, so replies or messages arriving early
    /// are still caught.
    /// </summary>
    void DoSomethingWithPlayer(uint myPlayerId) {
        // This is how you set up a handler for messages that you receive from other players
        ServerPlayer.SetHandler_FriendOnlineStatus(
            (id, online) => Debug.Log("EXAMPLE: FriendOnlineStatus [" + id + "]: " + online)
        );
        // Handlers are keyed by message name. "wrong_message" below has none registered.
        ServerPlayer.SetHandler_PlayerMessage("test_message",
         (id, data) => Debug.Log("EXAMPLE: PlayerMessage [" + id + "]: " + data)
        );


        // This is a test server time request, for synchronizing clock etc
        Debug.Log("EXAMPLE: ServerTime: " + Singleton<IServerTime>.Instance.Time);



        // Set/Get player value, example:
        ServerPlayer.SetValue("test", "test_value");

        // Sent right after SetValue. Whether it sees "test_value" depends on the server handling
        // requests in the order sent.
        ServerPlayer.GetValue(
            "test",

            // Callback is called upon SUCCESS, but we handle failure scenario in special/optional failHandler
            value => Debug.Log("EXAMPLE: GetValue: " + value)
        );


        // Get player data example (data is hashtable of all game state variables associated with player):
        ServerPlayer.GetData((data) => Debug.Log("EXAMPLE: GetData: " + data["test"]));


        // Friends example:
        ServerPlayer.AddFriend(1);

        ServerPlayer.GetFriends(
            friends => Debug.Log("EXAMPLE: GetFriends: " + friends.Count)
        );

        // Send custom message (that we defined/handle) to other players:
        var targets = new System.Collections.Generic.List<uint>();
        // Fixed player ids 1 and 2. They must exist on the server for delivery.
        targets.Add(1);
        targets.Add(2);
        ServerPlayer.PlayerMessage(targets, "test_message", "test_data");

        // Test wrong message (not defined/handled anywhere)
        ServerPlayer.PlayerMessage(targets, "wrong_message");
    }

    void DoSomethingWithRooms(uint newRoomId, uint myPlayerId) {
        // Callback handle Room update from server:
        ServerRoom.SetHandler_UpdateRoomData(
            (roomId, update) => Debug.Log("EXAMPLE: UpdateRoomData [" + roomId + "]: " + update)
        );

        // Callback handle player update from server:
        ServerRoom.SetHandler_UpdatePlayerData(
            (roomId, playerId, update) => Debug.Log("EXAMPLE: UpdatePlayerData [" + roomId + "], player(" + playerId + "): " + update)
        );

        // Callback handle player joined:
        ServerRoom.SetHandler_PlayerJoin(
            (roomId, playerId) => Debug.Log("EXAMPLE: PlayerJoin [" + roomId + "], player(" + playerId + ")")
        );

        // Callback handle player left
        ServerRoom.SetHandler_PlayerLeave(
            (roomId, playerId) => Debug.Log("EXAMPLE: PlayerLeave [" + roomId + "], player(" + playerId + ")")
        );

        // Callback handle custom room message
        ServerRoom.SetHandler_RoomMessage("room_test_message",
            (roomId, playerId, data) => Debug.Log("EXAMPLE: RoomMessage [" + roomId + "], player(" + playerId + "): " + data)
        );


        // Join room callback
        ServerRoom.JoinRoom(
            newRoomId,
            (isSuccess, failReason) => {
                // failReason is null on success.
                Debug.Log("EXAMPLE: JoinRoom: " + isSuccess);
                if (failReason != null) Debug.Log("EXAMPLE: Join FAILED: " + failReason);
            }
        );

        // Lock room API call example
        ServerRoom.LockRoom(newRoomId, true);

        // Get room list API call example
        ServerRoom.GetRoomList(rooms => {
            Debug.Log("EXAMPLE: ROOMS:");

            foreach (Protocol.RoomInfo room in rooms)
                Debug.Log("EXAMPLE: room ID: " + room.RoomId);
        });

        // Get room "value" example
        ServerRoom.SetValue(newRoomId, "test_data", "123");
        // Sent right after SetValue without waiting, so it relies on request order to read "123".
        ServerRoom.GetValue(
            newRoomId,
            "test_data",
            value => Debug.Log("EXAMPLE: Room GetValue: " + value)
        );

        // Get room data example
        ServerRoom.GetData(newRoomId, data => Debug.Log("EXAMPLE: Room GetData: " + data["test_data"]));

        // Get player list example
        ServerRoom.SetPlayerValue(newRoomId, "test_prd", "foo");
        ServerRoom.GetPlayers(
            newRoomId,
            players => {
                // The entry at this player's own id holds a Hashtable of the values it set.
                Hashtable playerValues = players[(int)myPlayerId] as Hashtable;
                Debug.Log("EXAMPLE: Room GetPlayers player [" + myPlayerId + "]: " + playerValues["test_prd"]);
            }
        );

        // Test sending message to other players in the room
        ServerRoom.RoomMessage(newRoomId, "room_test_message", "bar");
    }
}
