using UnityEngine;

// No analytics service is named, so each event goes to the log.
public class Game_Analytics_Script : Singleton<Game_Analytics_Script>
{
	public void IntAdsCalled ( string placement )
	{
		Debug.Log ( "Analytics: interstitial ad called at " + placement );
	}

	public void LevelLoading ()
	{
		Debug.Log ( "Analytics: level loading" );
	}

	public void RewardedAdsCalled ( string placement )
	{
		Debug.Log ( "Analytics: rewarded ad called at " + placement );
	}
}
