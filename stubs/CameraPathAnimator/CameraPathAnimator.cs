// Stand-in for Camera Path Animator's CameraPathAnimator: a camera path that plays for its time, then reports its end.
using System;
using UnityEngine;

public class CameraPathAnimator : MonoBehaviour
{
	public float animationTime = 8f;

	public event Action AnimationFinished;

	float endTime = -1f;

	public void Play() { Debug.Log("CameraPathAnimator.Play " + name); endTime = Time.time + animationTime; }

	// Sent as the message "Stop".
	public void Stop() { Debug.Log("CameraPathAnimator.Stop " + name); endTime = -1f; }

	void Update()
	{
		if (endTime < 0f || Time.time < endTime)
			return;
		endTime = -1f;
		if (AnimationFinished != null)
			AnimationFinished();
	}
}
