/*
 * Loads and shows Google Mobile Ads interstitials and rewarded videos, and hands out the video
 * reward. Awake initializes the SDK and starts both loads. The interstitial is requested again
 * whenever it is closed or a show finds it not loaded. vedio_loadProcessing stays true while a
 * video request is in flight, so showVideoAd does not start a second one. A rewarded view
 * schedules reward_ad, which adds lives and resumes play from the open popup, and sponsors get
 * reward_ad at once with no ad.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using System;

public class SCR_Admob : MonoBehaviour
{
    #region Singleton
    public static SCR_Admob instance = null;
    public static SCR_Admob Instance
    {
        get
        {
            return instance;
        }
    }

    private void Awake()
    {
        if (instance)
        {
            DestroyImmediate(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);

        MobileAds.Initialize("ca-app-pub-0000000000000000~0000000000");
        RequestInterstitialAd();
        // LoadVideoAd assigns myrewardVideoAd, so the load handlers can only be attached after
        // this call.
        LoadVideoAd();
        // A finished load, filled or not, lets showVideoAd load again later.
        myrewardVideoAd.OnAdLoaded += HandleRewardBasedVideoLoadEnded;
        myrewardVideoAd.OnAdFailedToLoad += HandleRewardBasedVideoLoadEnded;
    }
    #endregion

    public string android_interstitial_id;
    public string android_reward_id;
    public string ios_interstitial_id;
    public string ios_reward_id;

    private BannerView bannerView;
    private InterstitialAd interstitialAd;
    private RewardBasedVideoAd myrewardVideoAd;

    public bool adTest;

    public bool vedio_loadProcessing;

    public void Start()
    {
    }

    public void RequestInterstitialAd()
    {
        string adUnitId = android_interstitial_id;

        interstitialAd = new InterstitialAd(adUnitId);
        AdRequest request = new AdRequest.Builder().Build();

        interstitialAd.LoadAd(request);
        // The handler is attached to each new object, because the old one is destroyed before
        // every new request.
        interstitialAd.OnAdClosed += HandleOnInterstitialAdClosed;
    }

    public void ShowInterstitialAd()
    {
        // When no ad is ready, this call shows nothing and only starts a fresh request.
        if (!interstitialAd.IsLoaded())
        {
            interstitialAd.Destroy();
            RequestInterstitialAd();
           return;
        }
        interstitialAd.Show();
    }

    public void HandleOnInterstitialAdClosed(object sender, EventArgs args)
    {
        print("HandleOnInterstitialAdClosed event received.");
        interstitialAd.Destroy();
        RequestInterstitialAd();
    }

    public void LoadVideoAd()
    {
        vedio_loadProcessing = true;

        // RewardBasedVideoAd.Instance is one shared object, so its handlers stay attached across
        // loads.
        myrewardVideoAd = RewardBasedVideoAd.Instance;
        AdRequest request = new AdRequest.Builder().Build();

        myrewardVideoAd.LoadAd(request, android_reward_id);

        // Removing the handler before adding it keeps a single subscription when this runs more
        // than once.
        myrewardVideoAd.OnAdRewarded -= HandleRewardBasedVideoRewarded;
        myrewardVideoAd.OnAdRewarded += HandleRewardBasedVideoRewarded;
    }

    public void showVideoAd()
    {
        if (InAppPurchaser.Instance.isSponsor != 1)
        {
            if (myrewardVideoAd.IsLoaded())
            {
                SoundManager.Instance.bgm.GetComponent<AudioSource>().Stop();
                myrewardVideoAd.Show();
            }
            else if (!myrewardVideoAd.IsLoaded() && !vedio_loadProcessing)
            {
                LoadVideoAd();
            }
        }
        else
        {
            reward_ad();
        }
    }

    public void HandleRewardBasedVideoLoadEnded(object sender, EventArgs args)
    {
        vedio_loadProcessing = false;
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        // Called by name after one second, so reward_ad has to keep its name.
        Invoke("reward_ad", 1f);

        // Unsubscribes so that one view cannot grant the reward twice; LoadVideoAd subscribes
        // again.
        myrewardVideoAd.OnAdRewarded -= HandleRewardBasedVideoRewarded; 
    }

    public void reward_ad()
    {
        GameManager.Instance.f_life_plus_ads();
        UIManager.Instance.refresh_coin_txt();

        // is_popup 1 calls go_next_btn, and 2 puts the ball back at the stage start.
        if (UIManager.Instance.is_popup == 1)
        {
            UIManager.Instance.go_next_btn();
        }

        else if (UIManager.Instance.is_popup == 2)
        {
            GameManager.Instance.f_ball_reset();
        }

        UIManager.Instance.close_popup_result();

        SoundManager.Instance.bgm_controller();
        SoundManager.Instance.playSound_plus();

        vedio_loadProcessing = false;
    }
}
