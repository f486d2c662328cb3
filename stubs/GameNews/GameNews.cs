// Stand-in for the cross-promotion on Panel-GameNews and GameNews-Persistent: no ad network, so it logs what it was asked.
using UnityEngine;

public class GameNews : MonoBehaviour
{
	public void showGameNewsIcon() { Debug.Log("GameNews: icon shown"); }

	public void hideIcon() { Debug.Log("GameNews: icon hidden"); }

	public void showCampaign() { Debug.Log("GameNews: no campaign to show"); }
}
