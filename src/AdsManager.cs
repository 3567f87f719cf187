/*
 * Shows ads from three providers and rewards coins for finished video ads. Awake finds the
 * GameController, starts Unity Ads and preloads both a Google Mobile Ads interstitial and a
 * StartApp ad. ShowAdsUnity tries the rewarded zone, then the video zone, and otherwise shows a
 * toast; its result handler adds coins and saves them to the user. ShowAds_Intersitial shows the
 * loaded interstitial or falls back to StartApp, and closing an interstitial loads the next one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using StartApp;
using GoogleMobileAds.Api;


public class AdsManager : MonoBehaviour 
{
	public InterstitialAd interstitial;
	public  ShareManager sharemanager;

	private AdRequest request;

    GameController gameController;

	private string zoneId="rewardedVideo";
	private string zoneId1="video";

	private string gameId="YOUR_UNITY_ADS_GAME_ID";
	private int rewardQty =300;

	void Awake()
	{
		gameController = FindObjectOfType(typeof(GameController)) as GameController;

		Advertisement.Initialize (gameId, false);

        RequestInterstitial();
		StartAppWrapper.init ();
		StartAppWrapper.loadAd ();
	}

	public IEnumerator ShowAdsUnity()
	{
		ShowOptions options = new ShowOptions ();
		options.resultCallback = HandleShowResult;



		// The rewarded zone comes first; the plain video zone is tried only when it is not ready.
		// Both use the same result callback.
		if (Advertisement.IsReady (zoneId)) 
		{
			Advertisement.Show (zoneId, options);
		}
		else if (Advertisement.IsReady(zoneId1))
		{
			Advertisement.Show(zoneId1,options);
		}
		else
		{
			sharemanager.ShowToast ("Video ads is not ready, please try again");
		}
        yield return null;
	}

	void HandleShowResult(ShowResult result)
	{
		switch (result) 
		{
		case ShowResult.Finished:
			ScoreManager.SetMoney(rewardQty);
			sharemanager.ShowToast ("YOU EARNED " + rewardQty + " COIN");		

			User user = gameController.GetUser ();

            // Copies the updated ScoreManager.money total onto the user so that SaveUser stores
            // it.
            user.Money = ScoreManager.money;

            gameController.SaveUser (user);
			break;

		case ShowResult.Skipped:
			Debug.LogWarning ("Video was skipped.");
			break;

		case ShowResult.Failed:
			Debug.LogError ("Video failed to show.");
			break;
		}
	}

	void RequestInterstitial() 
	{
		string adUnitId = "YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID";

		// Initialize an InterstitialAd.
		interstitial = new InterstitialAd(adUnitId);
		// Register for ad events.
		interstitial.OnAdFailedToLoad += AdFailedToLoad;
		interstitial.OnAdClosed += OnAdClosed;
		// Load an interstitial ad
		request = new AdRequest.Builder().Build();
		interstitial.LoadAd(request);
	}
		
	public IEnumerator ShowAds_Intersitial () 
	{
		Application.runInBackground=true;
		if( interstitial.IsLoaded())
		{
			interstitial.Show();
		}
		else
		{
			Application.runInBackground=true;
			StartAppWrapper.showAd ();
			// Requests the next StartApp ad right after showing one, so a later fallback has one
			// to show.
			StartAppWrapper.loadAd ();
		}
        yield return null;
	}

	void AdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
	{
	}

	// Load ad when  Ad close by player
	void OnAdClosed(object sender, System.EventArgs e)
	{
		// Loads a new request after each close, so the next ShowAds_Intersitial call can show an
		// interstitial instead of falling back to StartApp.
		request = new AdRequest.Builder ().Build ();
		interstitial.LoadAd(request);
	}
}
