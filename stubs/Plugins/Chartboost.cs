// Stand-in for the Chartboost ad network (src/ChartboostSDK holds its enums), with only the calls
// AndroidPackage makes. It records and logs what is shown; a rewarded video completes at once.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK
{
	public class CBLocation
	{
		public static readonly CBLocation Default = new CBLocation ("Default");
		readonly string name;

		CBLocation (string name)
		{
			this.name = name;
		}

		public override string ToString ()
		{
			return name;
		}
	}

	public static class Chartboost
	{
		public static List<string> shown = new List<string> ();
		public static bool bannerVisible;
		public static event Action<CBLocation, int> didCompleteRewardedVideo;

		public static void showInterstitial (CBLocation location)
		{
			shown.Add ("interstitial " + location);
			Debug.Log ("Chartboost: interstitial " + location);
		}

		public static void showRewardedVideo (CBLocation location)
		{
			shown.Add ("rewarded video " + location);
			Debug.Log ("Chartboost: rewarded video " + location + " completed");
			if (didCompleteRewardedVideo != null)
				didCompleteRewardedVideo (location, 0);
		}

		public static void showBanner ()
		{
			shown.Add ("banner");
			Debug.Log ("Chartboost: banner shown");
			bannerVisible = true;
		}

		public static void hideBanner ()
		{
			bannerVisible = false;
			Debug.Log ("Chartboost: banner hidden");
		}
	}
}
