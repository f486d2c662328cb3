/*
 * Holds per-platform Chartboost app IDs and signatures plus readiness flags as Inspector fields,
 * with no logic of its own.
 */
using UnityEngine;
using ChartboostSDK;
using UnityEngine.Analytics;

[System.Serializable]
public class VideoRewardsChartboost : MonoBehaviour
{
	public bool chartboostVideoReady;
	bool videoWatchedFinished;
	public bool initFromHere=true;

	public string androidAppID=string.Empty;
	public string androidSignature=string.Empty;
	public string iosAppID=string.Empty;
	public string iosSignature=string.Empty;

	public virtual void Main(){}
}
