// Stand-in for the Prime31 AdMob plugin for Android (an ad service): nothing is fetched or shown. A banner
// shown or hidden and an interstitial displayed are each a line on stdout, in place of the ad view; a
// requested interstitial arrives one second of game time later, and displaying it uses it up.
using System;
using UnityEngine;

namespace Prime31
{
	public enum AdMobAdPlacement
	{
		BottomCenter
	}

	public enum AdMobAndroidAd
	{
		smartBanner
	}

	public static class AdMobAndroid
	{
		static bool ready;

		public static void createBanner(string adUnitId, AdMobAndroidAd type, AdMobAdPlacement placement)
		{
			Console.WriteLine("ad banner " + type + " " + placement);
		}

		public static void hideBanner(bool shouldHide)
		{
			Console.WriteLine(shouldHide ? "ad banner hidden" : "ad banner shown");
		}

		public static void requestInterstitial(string adUnitId)
		{
			Engine.After(null, 1, () => {
				ready = true;
				AdMobAndroidManager.Received();
			});
		}

		public static bool isInterstitialReady()
		{
			return ready;
		}

		public static void displayInterstitial()
		{
			if(ready){
				ready = false;
				Console.WriteLine("ad interstitial");
			}
		}

		internal static void Clear()
		{
			ready = false;
			AdMobAndroidManager.Clear();
		}
	}

	/// <summary>
	/// In the plugin, the receiver of the native callbacks that raises these events.
	/// </summary>
	public class AdMobAndroidManager : MonoBehaviour
	{
		public static event Action interstitialReceivedAdEvent;

		internal static void Received()
		{
			interstitialReceivedAdEvent?.Invoke();
		}

		internal static void Clear()
		{
			interstitialReceivedAdEvent = null;
		}
	}
}
