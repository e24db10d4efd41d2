// Stand-in for the ad SDKs MobFox and FGLEnhance: each ad prints that it is shown, and a rewarded
// ad always rewards. Its failed and unavailable paths are reached by calling the callbacks.
using System;
using UnityEngine;

public class MobFox : MonoBehaviour
{
	public void ShowMobFoxBanner ()
	{
		print ( "MobFox: banner shown" );
	}
}

public static class FGLEnhance
{
	public enum RewardType { NEUTRAL }

	public static void ShowInterstitialAd ( string placement )
	{
		Debug.Log ( "FGLEnhance: interstitial ad shown at " + placement );
	}

	public static void ShowRewardedAd ( string type, Action<RewardType, int> onReward, Action onFailed, Action onUnavailable )
	{
		Debug.Log ( "FGLEnhance: rewarded ad shown" );
		onReward ( Enum.Parse<RewardType> ( type ), 1 );
	}
}
