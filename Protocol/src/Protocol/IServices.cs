/*
 * Contracts of the four game-server services. Each service pairs a listener interface, for the
 * events the server pushes, with a call interface. Its calls either return an rpc object that
 * callers wait on or return nothing to wait for. NetworkDispatcher makes one service of each kind
 * with ids 0 to 3. ServerLogin.Dispatcher sets the player and room listeners when it makes the
 * dispatcher, and Connect sets the time listener for each new connection.
 */
using System.Collections.Generic;
using Igor;

namespace Protocol
{
	public interface IServiceLoginListener
	{
	}

	public interface IServiceLogin
	{
		IServiceLoginListener Listener { get; set; }
		/// <summary>
		/// ServerLogin.Login calls this only after the socket is connected, and it marks the
		/// dispatcher LoggedIn only when this rpc responds.
		/// </summary>
		ServiceLogin.IRpc_Login Login(Account account, string auth);
	}

	public interface IServicePlayerListener
	{
		void FriendOnlineStatus(uint id, bool online);
		void PlayerMessage(uint fromPlayer, string messageName, string messageData);
	}

	public interface IServicePlayer
	{
		IServicePlayerListener Listener { get; set; }
		ServicePlayer.IRpc_GetData GetData();
		ServicePlayer.IRpc_GetValue GetValue(string key);
		void SetValue(string key, string value);
		ServicePlayer.IRpc_FindPlayer FindPlayer(Account account);
		ServicePlayer.IRpc_GetAccount GetAccount(uint id);
		ServicePlayer.IRpc_GetPlayerValue GetPlayerValue(uint id, string key);
		ServicePlayer.IRpc_GetFriends GetFriends();
		void AddFriend(uint id);
		void DelFriend(uint id);
		/// <summary>
		/// The same name and data go to every id in players; each receiving client finds its
		/// handler by messageName.
		/// </summary>
		void PlayerMessage(List<uint> players, string messageName, string messageData);
	}

	public interface IServiceRoomListener
	{
		void UpdateRoomData(uint roomId, Dictionary<string, string> data);
		void UpdatePlayerData(uint roomId, uint playerId, Dictionary<string, string> data);
		void PlayerJoin(uint roomId, uint playerId);
		void PlayerLeave(uint roomId, uint playerId);
		void RoomMessage(uint roomId, uint playerId, string messageName, string messageData);
	}

	public interface IServiceRoom
	{
		IServiceRoomListener Listener { get; set; }
		ServiceRoom.IRpc_JoinRoom JoinRoom(uint roomId);
		void LeaveRoom(uint roomId);
		ServiceRoom.IRpc_CreateRoom CreateRoom(string roomName);
		void LockRoom(uint roomId, bool isLock);
		ServiceRoom.IRpc_GetRoomList GetRoomList();
		ServiceRoom.IRpc_GetData GetData(uint roomId);
		ServiceRoom.IRpc_GetValue GetValue(uint roomId, string key);
		void SetValue(uint roomId, string key, string value);
		ServiceRoom.IRpc_GetPlayers GetPlayers(uint roomId);
		/// <summary>
		/// Takes no player id, unlike the listener's UpdatePlayerData, which reports whose data
		/// changed.
		/// </summary>
		void SetPlayerValue(uint roomId, string key, string value);
		void RoomMessage(uint roomId, string messageName, string messageData);
	}

	public interface IServiceTimeListener
	{
		/// <summary>
		/// Handled by the ServerTime component that Connect adds for each connection and Close
		/// destroys.
		/// </summary>
		void SetOrigin(long currentServerTime);
	}

	public interface IServiceTime
	{
		IServiceTimeListener Listener { get; set; }
		ServiceTime.IRpc_Sync Sync();
	}
}
