// Stand-in for the AudioController audio toolkit: logs the sounds and music it is asked to play.
using UnityEngine;

public class AudioController : MonoBehaviour
{
	public static void Play(string audioID) { Debug.Log("AudioController.Play " + audioID); }

	public static void Stop(string audioID) { Debug.Log("AudioController.Stop " + audioID); }

	public static void PlayMusic(string audioID) { Debug.Log("AudioController.PlayMusic " + audioID); }

	public static void PauseMusic(float fadeOut) { Debug.Log("AudioController.PauseMusic"); }

	public static void SetCategoryVolume(string name, float volume) { Debug.Log("AudioController.SetCategoryVolume " + name + " " + volume); }
}
