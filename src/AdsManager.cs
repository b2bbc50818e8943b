/*
 * Shows ads from Heyzap and a cross-promotion interstitial from Chartboost, and ties their
 * outcomes to the game. Awake resets the cross-promotion flags, subscribes to Chartboost cache
 * events, starts caching the session-start interstitial and installs display listeners for both
 * Heyzap ad kinds. Both ad kinds pause the music while their audio plays. A completed rewarded ad
 * restarts the run from the current score, while an incomplete or unavailable one sends the player
 * to game over.
 */
using UnityEngine;
using UnityEngine.UI;
using ChartboostSDK;
using System;
using Heyzap;

public class AdsManager : MonoBehaviour
{
    public static bool rewarded;

    public static bool crossPromoteShown;                                                                                              
    public static bool crossPromoteCanShow;
										
    public SceneManager sceneManager;
    public SoundManager soundManager;

    void Awake ()
    {
        crossPromoteShown = false;
        crossPromoteCanShow = false;

        Chartboost.didCacheInterstitial += didCacheInterstitial;
        Chartboost.didFailToLoadInterstitial += didFailToLoadInterstitial;

        Chartboost.cacheInterstitial(CBLocation.locationFromName("mathHopperSessionStart"));

        HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", 0);

        // A shown video ad zeroes the scene manager's ad counters and fetches the next video so
        // one stays ready.
        HZVideoAd.SetDisplayListener((string adState, string adTag) =>
            {
                if (adState.Equals("show"))
                {
                    SceneManager.sessionSinceLastAds = 0;
                    SceneManager.timeSinceLastAds = 0;
                    HZVideoAd.Fetch();
                }
                if (adState.Equals("audio_starting"))
                {
                    soundManager.music.Pause();
                }
                if (adState.Equals("audio_finished"))
                {
                    soundManager.music.UnPause();
                }
            });

        HZIncentivizedAd.SetDisplayListener((string adState, string adTag) =>
            {
                // Fetching again after either result keeps a rewarded ad loaded for the next
                // request.
                if (adState.Equals("incentivized_result_complete"))
                {
                    GiveReward();
                    HZIncentivizedAd.Fetch();
                }
                if (adState.Equals("incentivized_result_incomplete"))
                {
                    HZIncentivizedAd.Fetch();
                    sceneManager.LoadGameOver();
                }
                if (adState.Equals("audio_starting"))
                {
                    soundManager.music.Pause();
                }
                if (adState.Equals("audio_finished"))
                {                
                    soundManager.music.UnPause();
                }
            });
    }

    public void GiveReward()
    {
        sceneManager.CleanObjects();
        // The reached score is stored as startScore before Init re-initializes the scene.
        SceneManager.startScore = SceneManager.score;
        sceneManager.Init();
        rewarded = true;
        SceneManager.timeSinceLastAds = 0;
    }

    public void TriggerCachVideos()
    {
        // GetInt returns 0 for a missing key, so plain video ads are fetched unless RemoveAds
        // holds a nonzero value; rewarded ads are fetched regardless.
        if (PlayerPrefs.GetInt("RemoveAds") == 0)
        {
            HZVideoAd.Fetch();
        }
        HZIncentivizedAd.Fetch();
    }

    public void TestHeyzap()
    {
        HeyzapAds.ShowMediationTestSuite();
    }

    public void ShowCrossPromotion()
    {
        Chartboost.showInterstitial(CBLocation.locationFromName("mathHopperSessionStart"));
    }

    void didCacheInterstitial(CBLocation location)
    {
        if (location == CBLocation.locationFromName("mathHopperSessionStart")) {
            crossPromoteCanShow = true;
        }
        else
        {
            Chartboost.cacheInterstitial(CBLocation.locationFromName("mathHopperSessionStart"));
        }
    }

    void didFailToLoadInterstitial(CBLocation location, CBImpressionError error)
    {
        // Caching is retried after a failure only while the cross-promotion has not been shown.
        if (location == CBLocation.locationFromName("mathHopperSessionStart") && !crossPromoteShown) {
            Chartboost.cacheInterstitial(CBLocation.locationFromName("mathHopperSessionStart"));
        }
    }

    public void ShowInterstitialAds()
    {
        if (HZVideoAd.IsAvailable())
        {
            HZVideoAd.Show();
        }
    }

    public void ShowRewardAds()
    {
        if (HZIncentivizedAd.IsAvailable())
        {
            HZIncentivizedAd.Show();
        } else
        {
            sceneManager.LoadGameOver();
        }
    }

}
