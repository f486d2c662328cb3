using UnityEngine;

/// <summary>
/// Panel-UpdateAvailable: a requester like Panel-RequesterInfoOK that also tells what kind of
/// update is out. "online" keeps the player out of online play and game invites.
/// </summary>
[System.Serializable]
public class RequesterUpdateAvailable : Requester {

	public string	updateType = string.Empty;
}
