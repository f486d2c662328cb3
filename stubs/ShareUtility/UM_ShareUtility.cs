// Stand-in for the mobile plug-in's UM_ShareUtility: logs what would go to the native share sheet.
using UnityEngine;

public static class UM_ShareUtility
{
	public static void ShareMedia(string caption, string message, Texture2D texture)
	{
		Debug.Log("UM_ShareUtility.ShareMedia " + caption + ": " + message + (texture != null ? " (with image)" : ""));
	}
}
