// Stand-in for Camera Path Animator's CameraPathAnimator: logs Play and Stop of a camera path.
using UnityEngine;

public class CameraPathAnimator : MonoBehaviour
{
	public void Play() { Debug.Log("CameraPathAnimator.Play " + name); }

	// Sent as the message "Stop".
	public void Stop() { Debug.Log("CameraPathAnimator.Stop " + name); }
}
