// Stand-in for NGUI's NGUITools: AddChild, SetChildLayer, Destroy and PlaySound (which only logs).
using UnityEngine;

public static class NGUITools
{
	// A copy of the prefab under the parent, at its origin, on the parent's layer.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab);
		go.transform.SetParent(parent.transform, false);
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
		go.layer = parent.layer;
		return go;
	}

	public static void SetChildLayer(Transform t, int layer)
	{
		for (int i = 0; i < t.childCount; i++) {
			t.GetChild(i).gameObject.layer = layer;
			SetChildLayer(t.GetChild(i), layer);
		}
	}

	// Taken off its parent at once, so a table repositioned right after no longer holds it.
	public static void Destroy(Object obj)
	{
		if (obj == null)
			return;
		GameObject go = obj as GameObject;
		if (go != null)
			go.transform.SetParent(null);
		Object.Destroy(obj);
	}

	public static void PlaySound(AudioClip clip) { PlaySound(clip, 1f, 1f); }

	public static void PlaySound(AudioClip clip, float volume, float pitch)
	{
		Debug.Log("NGUITools.PlaySound: " + (clip != null ? clip.name : "none") + " volume " + volume + " pitch " + pitch);
	}
}
