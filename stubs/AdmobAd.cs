// Stand-in for the AdMob ad service plug-in: an ad request is logged and no ad is shown.
using UnityEngine;

public class AdmobAd
{
	static AdmobAd instance;

	public static AdmobAd Instance()
	{
		return instance ?? (instance = new AdmobAd());
	}

	public void LoadInterstitialAd()
	{
		Debug.Log("AdmobAd: interstitial ad asked for; none is shown");
	}
}
