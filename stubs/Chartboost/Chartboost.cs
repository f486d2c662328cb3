// Stand-in for the Chartboost SDK: showMoreApps only logs, as no ad network is here.
using UnityEngine;

namespace ChartboostSDK
{
	public class CBLocation
	{
		public static readonly CBLocation Default = new CBLocation("Default");

		readonly string name;

		CBLocation(string name) { this.name = name; }

		public override string ToString() { return name; }
	}

	public static class Chartboost
	{
		public static void showMoreApps(CBLocation location) { Debug.Log("Chartboost.showMoreApps " + location); }
	}
}
