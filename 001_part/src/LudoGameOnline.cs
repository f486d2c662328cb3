using UnityEngine;

/// <summary>
/// LudoGame's online part.
/// </summary>
public partial class LudoGame {

	public void playerTurnOverOnline ()
	{
	}

	/// <summary>
	/// Sent by OnlinePlay when the other player left the room; username is his name, empty when
	/// he is not a friend.
	/// </summary>
	public void gameOverOnline (string username)
	{
	}
}
