using UnityEngine;

/// <summary>
/// The game's store ids and links, set on the object named "GameFunctions" like an inspector
/// would: Social builds the share message from them, the shop prefixes product ids with
/// bundleIdentifier. The bitly links replace the store links when they are not empty.
/// </summary>
[System.Serializable]
public class GameFunctions : MonoBehaviour {

	public string	gameName = string.Empty;
	public string	bundleIdentifier = string.Empty;
	public string	androidID = string.Empty;
	public string	iTunesID = string.Empty;
	public string	bitlyAndroid = string.Empty;
	public string	bitlyIOS = string.Empty;
	public bool		isAmasonStore;
}
