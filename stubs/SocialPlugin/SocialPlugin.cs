// Stand-in for the social plug-in that receives "doFacebook" and "doTwitter": it cannot post here, so it logs and reports nothing back.
using UnityEngine;

public class SocialPlugin : MonoBehaviour
{
	public void doFacebook(string message) { Debug.Log("SocialPlugin: post to Facebook: " + message); }

	public void doTwitter(string message) { Debug.Log("SocialPlugin: post to Twitter: " + message); }
}
