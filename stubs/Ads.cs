// Stand-in for the ad SDKs (Unity Ads, Chartboost, AdMob), not the SDKs: no ad is fetched or shown;
// each call prints which ad would show and keeps it in the list.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Ads : MonoBehaviour
{
	public static Ads instance;

	/// <summary>The ads asked for in this scene, in order.</summary>
	public List<string> shown = new List<string>();

	void Awake()
	{
		instance = this;
	}

	public void ShowUnityAd() { Show("Unity Ads"); }
	public void ShowChartboost() { Show("Chartboost"); }
	public void ShowAdmobInterstitialAd() { Show("AdMob interstitial"); }

	void Show(string ad)
	{
		shown.Add(ad);
		Console.WriteLine("ad: " + ad);
	}
}
