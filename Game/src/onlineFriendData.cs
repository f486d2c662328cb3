/*
 * Stores a friend id on a list row object, defaulting to -1.
 */
using UnityEngine;

[System.Serializable]
public class onlineFriendData : MonoBehaviour {

	public int		friendId = -1;
}
