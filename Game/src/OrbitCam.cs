using UnityEngine;

/// <summary>
/// Keeps the camera on a sphere around the board while enabled: Tilt is the angle down from the
/// horizon, Rotation the angle around the vertical axis, both in degrees, and Distance the radius.
/// The pivot is target, or the world origin when none is set.
/// </summary>
[System.Serializable]
public class OrbitCam : MonoBehaviour {

	public Transform	target;
	public float		Tilt = 30;
	public float		Distance = 20;
	public float		Rotation;

	void LateUpdate ()
	{
		Vector3 pivot = Vector3.zero;
		if (target != null) pivot = target.position;
		Quaternion rot = Quaternion.Euler(Tilt, Rotation, 0);
		transform.rotation = rot;
		transform.position = pivot - rot * Vector3.forward * Distance;
	}
}
