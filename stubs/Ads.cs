// Stand-ins for the ad services (AdsManager's AdMob banner and interstitial, AdBuddiz, Unity Ads),
// which cannot be had here: each keeps what a run can read and prints one line a call.
using System;

public static class AdsManager {

	public static bool bannerShown;
	public static int interstitialsShown;

	public static void ShowBanner(){
		bannerShown = true;
		Console.WriteLine ("[ads] banner shown");
	}

	public static void HideBanner(){
		bannerShown = false;
		Console.WriteLine ("[ads] banner hidden");
	}

	public static void ShowAdmobInterstitial(){
		interstitialsShown++;
		Console.WriteLine ("[ads] interstitial shown");
	}
}

public static class AdBuddizBinding {

	public static int adsShown;

	public static void ShowAd(){
		adsShown++;
		Console.WriteLine ("[ads] AdBuddiz ad shown");
	}
}

namespace UnityEngine.Advertisements {

	public static class Advertisement {

		public static bool initialized;
		public static int adsShown;

		public static void Initialize(string gameId, bool testMode){
			initialized = true;
			Console.WriteLine ("[ads] Unity Ads initialized for " + gameId);
		}

		public static bool isReady(){
			return initialized;
		}

		public static void Show(){
			adsShown++;
			Console.WriteLine ("[ads] Unity Ads video shown");
		}
	}
}
