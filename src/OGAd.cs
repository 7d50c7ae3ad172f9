/*
 * Wraps the mobile ads SDK in one object that owns a banner view, an interstitial and the shared
 * reward-based video ad, and turns their SDK events into per-format delegate properties that
 * callers assign. Init must run first: it builds the banner and the interstitial from the current
 * unit ids and subscribes the same private handlers to each ad object, so the Load, Has and Show
 * calls find something to act on. Every Init, Load, Has, Show and Hide call returns early, or
 * returns false, unless both OGKey.EnableAllTech and OGKey.EnableOGAd are set. Each load builds a
 * fresh request through CreateRequest, which adds the stored content rating when there is one.
 * _RegisterBackdoor adds buttons that drive these calls, switch unit ids and toggle logging
 * handlers.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using System.Collections;
using System.Collections.Generic;
using GoogleMobileAds.Api;

public partial class OGAd : BasePlugin, IOGAd
{
    /// <summary>
    /// Holds the request from the most recent CreateRequest call; each load builds a new one rather
    /// than reusing this.
    /// </summary>
    AdRequest request = null;
    /// <summary>
    /// Null or empty means requests go out with no rating extra; SetAdsContentRating is the only
    /// writer shown.
    /// </summary>
    string max_ad_content_ratingString = null;

    public OGAd()
    {
        
    }

    /// <summary>
    /// Builds the banner view and the interstitial, and hooks the shared video ad, so that the Load
    /// methods have something to load. Calling it again rebuilds the banner and the interstitial
    /// with the current ids.
    /// </summary>
    public override void Init()
    {
        // Both switches must be on; with either off, nothing is built and the later Load and Show
        // calls find null ad objects and do nothing.
        if (!OGKey.EnableAllTech || !OGKey.EnableOGAd)
            return;

        BannerInit();
        InterstitialInit();
        VideoInit();
    }

    /// <summary>
    /// A new request for each load, carrying the content rating when one is set.
    /// </summary>
    private AdRequest CreateRequest()
    {
        AdRequest.Builder builder = new AdRequest.Builder();
        if (!string.IsNullOrEmpty(max_ad_content_ratingString))
            builder.AddExtra("max_ad_content_rating", max_ad_content_ratingString);
        // The request is stored in the field as well as returned, so the field always matches the
        // last load of any format.
        request = builder.Build();
        return request;
    }



    /// <summary>
    /// Takes effect on the next Load call only, because the rating is read when CreateRequest runs;
    /// passing null or an empty string drops the extra from later requests.
    /// </summary>
    public void SetAdsContentRating(string rating)
    {
        max_ad_content_ratingString = rating;
    }

    //-----Banner-----
    private string OGAdBannerUnitId  = Application.platform == RuntimePlatform.IPhonePlayer ? OGKey.OGAdIOSAdmobBannerID : OGKey.OGAdAndroidAdmobBannerID;
    private BannerView bannerView = null;
    private string bannerAdUnitId  = string.Empty;

    /// <summary>
    /// Lazily falls back to the platform default: the field initializer picks the iOS id when
    /// running on IPhonePlayer and the Android id on any other platform, the editor included.
    /// Setting null or an empty string does not clear the id, it restores the default on the next
    /// read.
    /// </summary>
    public string BannerAdUnitId
    {
        get
        {
            if (string.IsNullOrEmpty(bannerAdUnitId))
            {
                bannerAdUnitId = OGAdBannerUnitId;
            }
            return bannerAdUnitId;
        }
        set
        {
            bannerAdUnitId = value;
        }
    }

    private void BannerInit()
    {
        if (bannerView != null)
        {
            // The old view is destroyed before being replaced, so Init can be called again without
            // leaving a second banner alive.
            bannerView.Destroy();
            bannerView = null;
        }

        // An empty default id leaves bannerView null, which turns every banner call into a no-op.
        if (string.IsNullOrEmpty(BannerAdUnitId))
            return;
            
        // OGKey.OGAdEnabledSmartBanner picks the smart size over the standard banner size; the
        // position also comes from OGKey.
        bannerView = new BannerView(BannerAdUnitId, OGKey.OGAdEnabledSmartBanner ? AdSize.SmartBanner : AdSize.Banner, OGKey.OGAdBannerPosition);
        // The banner and the interstitial share these five handlers, which tell the formats apart
        // by comparing the sender.
        bannerView.OnAdLoaded += _OnAdLoaded;
        bannerView.OnAdFailedToLoad += _OnAdFailedToLoad;
        bannerView.OnAdOpening += _OnAdOpening;
        bannerView.OnAdClosed += _OnAdClosed;
        bannerView.OnAdLeavingApplication += _OnAdLeavingApplication;
        // The new view starts hidden; ShowBanner is the call that reveals it.
        bannerView.Hide();
    }

    public void LoadBanner()
    {
        if (!OGKey.EnableAllTech || !OGKey.EnableOGAd)
            return;

        // The banner's id was fixed when BannerInit built the view, so a changed BannerAdUnitId
        // needs Init before it affects loads.
        if (bannerView != null)
            bannerView.LoadAd(CreateRequest());
    }

    public void ShowBanner()
    {
        if (!OGKey.EnableAllTech || !OGKey.EnableOGAd)
            return;

        if (bannerView != null)
            bannerView.Show();
    }




    public void HideBanner()
    {
        if (!OGKey.EnableAllTech || !OGKey.EnableOGAd)
            return;

        if (bannerView != null)
            bannerView.Hide();
    }

    /// <summary>
    /// Each property holds a multicast delegate, so += and -= through the property add and remove
    /// handlers; _AddCallback and _RemoveCallback rely on this.
    /// </summary>
    public OGAdDelegate OnBannerLoaded { get; set; }
    public OGAdDelegateFail OnBannerFailedToLoad { get; set; }
    public OGAdDelegate OnBannerOpening { get; set; }
    public OGAdDelegate OnBannerClosed { get; set; }
    public OGAdDelegate OnBannerLeavingApplication { get; set; }


    //-----Interstitial-----
    private string OGAdInterstitialUnitId  = Application.platform == RuntimePlatform.IPhonePlayer ? OGKey.OGAdIOSAdmobInterstitialID : OGKey.OGAdAndroidAdmobInterstitialID;
    private string interstitialAdUnitId  = string.Empty;
    private InterstitialAd interstitial = null;
    /// <summary>
    /// Same lazy fallback as BannerAdUnitId, with the interstitial ids from OGKey.
    /// </summary>
    public string InterstitialAdUnitId
    {
        get
        {
            if (string.IsNullOrEmpty(interstitialAdUnitId))
            {
                interstitialAdUnitId = OGAdInterstitialUnitId;
            }
            return interstitialAdUnitId;
        }
        set
        {
            interstitialAdUnitId = value;
        }
    }




    /// <summary>
    /// Destroys the old interstitial before building a new one, as BannerInit does for the banner.
    /// </summary>
    private void InterstitialInit()
    {
        if (interstitial != null)
        {
            interstitial.Destroy();
            interstitial = null;
        }

        if (string.IsNullOrEmpty(InterstitialAdUnitId))
            return;

        // The id is captured here, so changing InterstitialAdUnitId has no effect on the existing
        // object until Init rebuilds it.
        interstitial = new InterstitialAd(InterstitialAdUnitId);
        interstitial.OnAdLoaded += _OnAdLoaded;
        interstitial.OnAdFailedToLoad += _OnAdFailedToLoad;
        interstitial.OnAdOpening += _OnAdOpening;
        interstitial.OnAdClosed += _OnAdClosed;
        interstitial.OnAdLeavingApplication += _OnAdLeavingApplication;
    }

    public void LoadInterstitial()
    {
        if (!OGKey.EnableAllTech || !OGKey.EnableOGAd)
            return;

        if (interstitial != null)
            interstitial.LoadAd(CreateRequest());
    }

    /// <summary>
    /// False when the switches are off or the interstitial was never built, as well as when no ad
    /// has loaded yet.
    /// </summary>
    public bool HasInterstitial()
    {
        if (!OGKey.EnableAllTech || !OGKey.EnableOGAd)
            return false;

        return interstitial != null && interstitial.IsLoaded();
    }

    /// <summary>
    /// Shows only what an earlier LoadInterstitial fetched; HasInterstitial tells whether one is
    /// ready.
    /// </summary>
    public void ShowInterstitial()
    {
        if (!OGKey.EnableAllTech || !OGKey.EnableOGAd)
            return;

        if (interstitial != null)
            interstitial.Show();
    }

    public OGAdDelegate OnInterstitialLoaded { get; set; }
    public OGAdDelegateFail OnInterstitialFailedToLoad { get; set; }
    public OGAdDelegate OnInterstitialOpening { get; set; }
    public OGAdDelegate OnInterstitialClosed { get; set; }
    public OGAdDelegate OnInterstitialLeavingApplication { get; set; }


    //-----Video-----
    private string OGAdVideoUnitId  = Application.platform == RuntimePlatform.IPhonePlayer ? OGKey.OGAdIOSAdmobVideoID : OGKey.OGAdAndroidAdmobVideoID;
    private string videoAdUnitId  = string.Empty;
    /// <summary>
    /// Not rebuilt by Init: it holds the SDK's shared instance, and VideoInit keeps it once
    /// assigned.
    /// </summary>
    RewardBasedVideoAd videoAd = null;
    /// <summary>
    /// Same lazy fallback as BannerAdUnitId, with the video ids from OGKey; unlike the other two
    /// formats, the id is read on every LoadVideo.
    /// </summary>
    public string VideoAdUnitId
    {
        get
        {
            if (string.IsNullOrEmpty(videoAdUnitId))
            {
                videoAdUnitId = OGAdVideoUnitId;
            }
            return videoAdUnitId;
        }
        set
        {
            videoAdUnitId = value;
        }
    }

    /// <summary>
    /// The video ad is one shared object, so its events are hooked only once.
    /// </summary>
    private void VideoInit()
    {
        // A second subscription would make every handler run twice per video event, so repeat Init
        // calls stop here.
        if (videoAd != null)
            return;

        videoAd = RewardBasedVideoAd.Instance;
        videoAd.OnAdLoaded += _OnAdLoaded;
        videoAd.OnAdFailedToLoad += _OnAdFailedToLoad;
        videoAd.OnAdOpening += _OnAdOpening;
        // Only the video ad raises a reward event, so it is the one object with six handlers
        // instead of five.
        videoAd.OnAdRewarded += _OnAdRewarded;
        videoAd.OnAdClosed += _OnAdClosed;
        videoAd.OnAdLeavingApplication += _OnAdLeavingApplication;
    }

    public void LoadVideo()
    {
        if (!OGKey.EnableAllTech || !OGKey.EnableOGAd)
            return;

        // The unit id goes with each load, so a new VideoAdUnitId applies on the next LoadVideo
        // without calling Init.
        if (videoAd != null)
            videoAd.LoadAd(CreateRequest(), VideoAdUnitId);
    }

    public bool HasVideo()
    {
        if (!OGKey.EnableAllTech || !OGKey.EnableOGAd)
            return false;

        return videoAd != null && videoAd.IsLoaded();
    }

    public void ShowVideo()
    {
        if (!OGKey.EnableAllTech || !OGKey.EnableOGAd)
            return;

        if (videoAd != null)
            videoAd.Show();
    }

    public OGAdDelegate OnVideoLoaded { get; set; }
    public OGAdDelegateFail OnVideoFailedToLoad { get; set; }
    public OGAdDelegate OnVideoOpening { get; set; }
    public OGAdDelegate OnVideoClosed { get; set; }
    public OGAdDelegate OnVideoLeavingApplication { get; set; }
    /// <summary>
    /// Receives the reward type and amount, either from the SDK reward a frame late or from the
    /// fixed reward sent in _OnAdClosed.
    /// </summary>
    public OGAdDelegateReward OnVideoRewarded { get; set; }


    //-----Ad Event-----
    void _OnAdLoaded(object sender, EventArgs args)
    {
        // The sender is checked against each ad object in turn, so an event from the banner
        // reaches only the banner delegates.
        if (sender == bannerView && OnBannerLoaded != null)
            OnBannerLoaded();
        if (sender == interstitial && OnInterstitialLoaded != null)
            OnInterstitialLoaded();
        if (sender == videoAd && OnVideoLoaded != null)
            OnVideoLoaded();
    }

    void _OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        // The SDK's failure Message is passed through as the string argument of the matching
        // delegate.
        if (sender == bannerView && OnBannerFailedToLoad != null)
            OnBannerFailedToLoad(args.Message);
        if (sender == interstitial && OnInterstitialFailedToLoad != null)
            OnInterstitialFailedToLoad(args.Message);
        if (sender == videoAd && OnVideoFailedToLoad != null)
            OnVideoFailedToLoad(args.Message);
    }

    void _OnAdOpening(object sender, EventArgs args)
    {
        if (sender == bannerView && OnBannerOpening != null)
            OnBannerOpening();
        if (sender == interstitial && OnInterstitialOpening != null)
            OnInterstitialOpening();
        if (sender == videoAd && OnVideoOpening != null)
            OnVideoOpening();
    }

    void _OnAdClosed(object sender, EventArgs args)
    {
        if (sender == bannerView && OnBannerClosed != null)
            OnBannerClosed();
        if (sender == interstitial && OnInterstitialClosed != null)
            OnInterstitialClosed();
        if (sender == videoAd && OnVideoClosed != null)
        {
            // For the video only, when the mediation adapter's class name contains the checked
            // text and a reward handler is set, a fixed reward of type FB_Coin and amount 1 is
            // sent before the close callback. Both sit inside the OnVideoClosed branch, so this
            // fixed reward is sent only when OnVideoClosed also has a handler.
            if (videoAd.MediationAdapterClassName().Contains("GADMAdapterFacebook") && OnVideoRewarded != null)
            {
                OnVideoRewarded("FB_Coin", 1);
            }
            OnVideoClosed();
        }
    }
 
    void _OnAdLeavingApplication(object sender, EventArgs args)
    {
        if (sender == bannerView && OnBannerLeavingApplication != null)
            OnBannerLeavingApplication();
        if (sender == interstitial && OnInterstitialLeavingApplication != null)
            OnInterstitialLeavingApplication();
        if (sender == videoAd && OnVideoLeavingApplication != null)
            OnVideoLeavingApplication();
    }

    void _OnAdRewarded(object sender, Reward args)
    {
        // The reward is not delivered inside the SDK callback; it is passed to a coroutine that
        // waits for the end of the current frame.
        if (sender == videoAd && OnVideoRewarded != null)
        {
            // StartCoroutine takes the method by its name as a string, so renaming
            // WaitAFrameOnVideoRewarded requires updating this string as well.
            StartCoroutine("WaitAFrameOnVideoRewarded", args);
        }
    }

    IEnumerator WaitAFrameOnVideoRewarded(Reward args)
    {
        // Resumes after the current frame has finished rendering, then hands the reward's type and
        // amount to the delegate.
        yield return new WaitForEndOfFrame();
        OnVideoRewarded(args.Type, args.Amount);
    }

    //-----Backdoor-----
    public override void _RegisterBackdoor()
    {
        // With either switch off, no buttons are added for this plugin.
        if (!OGKey.EnableAllTech || !OGKey.EnableOGAd)
            return;
        
        TechMgr.Backdoor.AddTitle("[ OGAd ]");

        TechMgr.Backdoor.AddButton("Enable/Disable Logs", () => {
            // m_logEnabled is declared in another part of this partial class; each press flips it.
            m_logEnabled = !m_logEnabled;
            TechMgr.Backdoor.SetStatus("AdMgr Log Enabled = " + m_logEnabled);

            if (m_logEnabled)
            {
                // Removing before adding keeps each log handler subscribed once, because removing
                // a handler that was never added does nothing. Without the removal, repeated
                // presses would stack copies and log each event several times.
                _RemoveCallback();
                _AddCallback();
            }
            else _RemoveCallback();
        });

        TechMgr.Backdoor.AddSpacing();

        TechMgr.Backdoor.AddButton("Set Rating G", () =>
        {
            // The rating buttons only store the value; it shows up in the next request made by any
            // Load button.
            SetAdsContentRating("G");
        });
        TechMgr.Backdoor.AddButton("Set Rating PG", () =>
        {
            SetAdsContentRating("PG");
        });
        TechMgr.Backdoor.AddButton("Set Rating T", () =>
        {
            SetAdsContentRating("T");
        });
        TechMgr.Backdoor.AddButton("Set Rating MA", () =>
        {
            SetAdsContentRating("MA");
        });

        TechMgr.Backdoor.AddSpacing();

        //-----Banner-----
        TechMgr.Backdoor.AddButton("Load Banner", LoadBanner);
        // These buttons call the public methods directly, so the same switches and null checks
        // apply.
        TechMgr.Backdoor.AddButton("Show Banner", ShowBanner);
        TechMgr.Backdoor.AddButton("Hide Banner", HideBanner);

        TechMgr.Backdoor.AddSpacing();

        //-----Interstitial-----
        TechMgr.Backdoor.AddButton("Has Interstitial", () =>
        {
            bool success = HasInterstitial();
            TechMgr.Backdoor.SetStatus("HasInterstitial " +success);
            Debug.Log("[OGAd] Has Interstitial:" + success);
        });
        TechMgr.Backdoor.AddButton("Load Interstitial", LoadInterstitial);
        TechMgr.Backdoor.AddButton("Show Interstitial", ShowInterstitial);

        TechMgr.Backdoor.AddSpacing();

        //-----Video-----
        TechMgr.Backdoor.AddButton("Has Video", () =>
        {
            bool success = HasVideo();
            TechMgr.Backdoor.SetStatus("Has Video " +success);
            Debug.Log("[OGAd] Has Video:" + success);
        });
        TechMgr.Backdoor.AddButton("Load Video", LoadVideo);
        TechMgr.Backdoor.AddButton("Show Video", ShowVideo);

        TechMgr.Backdoor.AddSpacing();

        //-----Banner ID Change-----
        TechMgr.Backdoor.AddButton("Banner Use OGkey ID", () =>
        {
            // Writing the default id into the field gives the same result as clearing it, since
            // the getter would fall back to this value anyway.
            bannerAdUnitId = OGAdBannerUnitId;
            Debug.LogFormat("[OGAd] BannerInit AdUnitId:{0} Position:{1}", BannerAdUnitId, OGKey.OGAdBannerPosition);
            // Init destroys and rebuilds the banner with the new id, and it rebuilds the
            // interstitial with its current id as well.
            Init();
            TechMgr.Backdoor.SetStatus("Banner Use OGkey ID");
        });

        TechMgr.Backdoor.AddButton("Banner Use Test(Google) ID", () =>
        {
            // OGPlatform.IsIOS picks which id is used here, while the field defaults are chosen
            // with Application.platform.
            if(OGPlatform.IsIOS)
                bannerAdUnitId = "ca-app-pub-3940256099942544/2934735716"; 
            else
                bannerAdUnitId = "ca-app-pub-3940256099942544/6300978111"; 
            Debug.LogFormat("[OGAd] BannerInit AdUnitId:{0} Position:{1}", BannerAdUnitId, OGKey.OGAdBannerPosition);
            Init();
            TechMgr.Backdoor.SetStatus("Banner Use Test ID");
        });

        TechMgr.Backdoor.AddButton("Banner Use Test(Facebook) ID", () =>
        {
            if(OGPlatform.IsIOS)
                bannerAdUnitId = "YOUR_ADMOB_FACEBOOK_BANNER_IOS_ID"; 
            else
                bannerAdUnitId = "YOUR_ADMOB_FACEBOOK_BANNER_ANDROID_ID"; 
            Debug.LogFormat("[OGAd] BannerInit AdUnitId:{0} Position:{1}", BannerAdUnitId, OGKey.OGAdBannerPosition);
            Init();
            TechMgr.Backdoor.SetStatus("Banner Use Facebook ID");
        });

        TechMgr.Backdoor.AddButton("Banner Use Test(AppLovin) ID", () =>
        {
            if(OGPlatform.IsIOS)
                bannerAdUnitId = "YOUR_ADMOB_APPLOVIN_BANNER_IOS_ID"; 
            else
                bannerAdUnitId = "YOUR_ADMOB_APPLOVIN_BANNER_ANDROID_ID"; 
            Debug.LogFormat("[OGAd] BannerInit AdUnitId:{0} Position:{1}", BannerAdUnitId, OGKey.OGAdBannerPosition);
            Init();
            TechMgr.Backdoor.SetStatus("Banner Use AppLovin ID");
        });    

        TechMgr.Backdoor.AddSpacing();

        //-----Interstitial ID Change-----
        TechMgr.Backdoor.AddButton("Interstitial Use OGkey ID", () =>
        {
            // No Init follows in the interstitial buttons, so the existing InterstitialAd keeps
            // the id it was built with until something calls Init.
            interstitialAdUnitId = OGAdInterstitialUnitId;
            Debug.LogFormat("[OGAd] Interstitial AdUnitId:{0}", InterstitialAdUnitId);
            TechMgr.Backdoor.SetStatus("Interstitial Use OGkey ID");
        });

        TechMgr.Backdoor.AddButton("Interstitial Use Test(Google) ID", () =>
        {
            if(OGPlatform.IsIOS)
                interstitialAdUnitId = "ca-app-pub-3940256099942544/4411468910"; 
            else
                interstitialAdUnitId = "ca-app-pub-3940256099942544/1033173712"; 
            Debug.LogFormat("[OGAd] Interstitial AdUnitId:{0}", InterstitialAdUnitId);
            TechMgr.Backdoor.SetStatus("Interstitial Use Test ID");
        });

        TechMgr.Backdoor.AddButton("Interstitial Use Test(Facebook) ID", () =>
        {
            if(OGPlatform.IsIOS)
                interstitialAdUnitId = "YOUR_ADMOB_FACEBOOK_INTERSTITIAL_IOS_ID"; 
            else
                interstitialAdUnitId = "YOUR_ADMOB_FACEBOOK_INTERSTITIAL_ANDROID_ID"; 
            Debug.LogFormat("[OGAd] Interstitial AdUnitId:{0}", InterstitialAdUnitId);
            TechMgr.Backdoor.SetStatus("Interstitial Use Facebook ID");
        });

        TechMgr.Backdoor.AddButton("Interstitial Use Test(Unity) ID", () =>
        {
            if(OGPlatform.IsIOS)
                interstitialAdUnitId = "YOUR_ADMOB_UNITY_INTERSTITIAL_IOS_ID"; 
            else
                interstitialAdUnitId = "YOUR_ADMOB_UNITY_INTERSTITIAL_ANDROID_ID"; 
            Debug.LogFormat("[OGAd] Interstitial AdUnitId:{0}", InterstitialAdUnitId);
            TechMgr.Backdoor.SetStatus("Interstitial Use Unity ID");
        });   

        TechMgr.Backdoor.AddButton("Interstitial Use Test(AppLovin) ID", () =>
        {
            if(OGPlatform.IsIOS)
                interstitialAdUnitId = "YOUR_ADMOB_APPLOVIN_INTERSTITIAL_IOS_ID"; 
            else
                interstitialAdUnitId = "YOUR_ADMOB_APPLOVIN_INTERSTITIAL_ANDROID_ID"; 
            Debug.LogFormat("[OGAd] Interstitial AdUnitId:{0}", InterstitialAdUnitId);
            TechMgr.Backdoor.SetStatus("Interstitial Use AppLovin ID");
        });

        TechMgr.Backdoor.AddSpacing();

        //-----Vidoe ID Change-----
        TechMgr.Backdoor.AddButton("Vidoe Use OGkey ID", () =>
        {
            // The video buttons only set the field; LoadVideo reads VideoAdUnitId, so the next
            // load uses this id.
            videoAdUnitId = OGAdVideoUnitId;
            Debug.LogFormat("[OGAd] Video AdUnitId:{0}", VideoAdUnitId);
            TechMgr.Backdoor.SetStatus("Video Use OGkey ID");
        });
        
        TechMgr.Backdoor.AddButton("Video Use Test(Facebook) ID", () =>
        {
            if(OGPlatform.IsIOS)
                videoAdUnitId = "YOUR_ADMOB_FACEBOOK_VIDEO_IOS_ID"; 
            else
                videoAdUnitId = "YOUR_ADMOB_FACEBOOK_VIDEO_ANDROID_ID"; 
            Debug.LogFormat("[OGAd] Video AdUnitId:{0}", VideoAdUnitId);
            TechMgr.Backdoor.SetStatus("Video Use Facebook ID");
        });

        TechMgr.Backdoor.AddButton("Video Use Test(Unity) ID", () =>
        {
            if(OGPlatform.IsIOS)
                videoAdUnitId = "YOUR_ADMOB_UNITY_VIDEO_IOS_ID"; 
            else
                videoAdUnitId = "YOUR_ADMOB_UNITY_VIDEO_ANDROID_ID"; 
            Debug.LogFormat("[OGAd] Video AdUnitId:{0}", VideoAdUnitId);
            TechMgr.Backdoor.SetStatus("Video Use Unity ID");
        });   

        TechMgr.Backdoor.AddButton("Video Use Test(AppLovin) ID", () =>
        {
            if(OGPlatform.IsIOS)
                videoAdUnitId = "YOUR_ADMOB_APPLOVIN_VIDEO_IOS_ID"; 
            else
                videoAdUnitId = "YOUR_ADMOB_APPLOVIN_VIDEO_ANDROID_ID"; 
            Debug.LogFormat("[OGAd] Video AdUnitId:{0}", VideoAdUnitId);
            TechMgr.Backdoor.SetStatus("Video Use AppLovin ID");
        });    
    }


    /// <summary>
    /// Detaches every logging handler from all sixteen delegate properties; it is called alone when
    /// logging is turned off.
    /// </summary>
    private void _RemoveCallback()
    {
        OnBannerLoaded -= _OnBannerLoadedBackdoor;
        OnBannerFailedToLoad -= _OnBannerFailedToLoadBackdoor;
        OnBannerOpening -= _OnBannerOpeningBackdoor;
        OnBannerClosed -= _OnBannerClosedBackdoor;
        OnBannerLeavingApplication -= _OnBannerLeavingApplicationBackdoor;

        OnInterstitialLoaded -= _OnInterstitialLoadedBackdoor;
        OnInterstitialFailedToLoad -= _OnInterstitialFailedToLoadBackdoor;
        OnInterstitialOpening -= _OnInterstitialOpeningBackdoor;
        OnInterstitialClosed -= _OnInterstitialClosedBackdoor;
        OnInterstitialLeavingApplication -= _OnInterstitialLeavingApplicationBackdoor;

        OnVideoLoaded -= _OnVideoLoadedBackdoor;
        OnVideoFailedToLoad -= _OnVideoFailedToLoadBackdoor;
        OnVideoOpening -= _OnVideoOpeningBackdoor;
        OnVideoClosed -= _OnVideoClosedBackdoor;
        OnVideoLeavingApplication -= _OnVideoLeavingApplicationBackdoor;
        OnVideoRewarded -= _OnVideoRewardedBackdoor;
    }

    /// <summary>
    /// Attaches one logging handler to each delegate property, alongside any handlers the game has
    /// assigned.
    /// </summary>
    private void _AddCallback()
    {
        OnBannerLoaded += _OnBannerLoadedBackdoor;
        OnBannerFailedToLoad += _OnBannerFailedToLoadBackdoor;
        OnBannerOpening += _OnBannerOpeningBackdoor;
        OnBannerClosed += _OnBannerClosedBackdoor;
        OnBannerLeavingApplication += _OnBannerLeavingApplicationBackdoor;

        OnInterstitialLoaded += _OnInterstitialLoadedBackdoor;
        OnInterstitialFailedToLoad += _OnInterstitialFailedToLoadBackdoor;
        OnInterstitialOpening += _OnInterstitialOpeningBackdoor;
        OnInterstitialClosed += _OnInterstitialClosedBackdoor;
        OnInterstitialLeavingApplication += _OnInterstitialLeavingApplicationBackdoor;

        OnVideoLoaded += _OnVideoLoadedBackdoor;
        OnVideoFailedToLoad += _OnVideoFailedToLoadBackdoor;
        OnVideoOpening += _OnVideoOpeningBackdoor;
        OnVideoClosed += _OnVideoClosedBackdoor;
        OnVideoLeavingApplication += _OnVideoLeavingApplicationBackdoor;
        OnVideoRewarded += _OnVideoRewardedBackdoor;
    }

    /// <summary>
    /// Each logging handler reads the unit id property when the event arrives, which shows the id
    /// in use at that moment, and this may differ from the id that made the ad.
    /// </summary>
    private void _OnBannerLoadedBackdoor()
    {
        Debug.Log("[OGAd] OnBannerLoadedBackdoor (" + BannerAdUnitId + ")");
    }

    private void _OnBannerFailedToLoadBackdoor(string failStr)
    {
        Debug.Log("[OGAd] OnBannerFailedToLoadBackdoor:" + failStr + " (" + BannerAdUnitId + ")");
    }

    private void _OnBannerOpeningBackdoor()
    {
        Debug.Log("[OGAd] OnBannerOpeningBackdoor (" + BannerAdUnitId + ")");
    }

    private void _OnBannerClosedBackdoor()
    {
        Debug.Log("[OGAd] OnBannerClosedBackdoor (" + BannerAdUnitId + ")");
    }

    private void _OnBannerLeavingApplicationBackdoor()
    {
        Debug.Log("[OGAd] OnBannerLeavingApplicationBackdoor (" + BannerAdUnitId + ")");
    }

    private void _OnInterstitialLoadedBackdoor()
    {
        Debug.Log("[OGAd] _OnInterstitialLoadedBackdoor (" + InterstitialAdUnitId + ")");
    }

    private void _OnInterstitialFailedToLoadBackdoor(string failStr)
    {
        Debug.Log("[OGAd] _OnInterstitialFailedToLoadBackdoor:" + failStr + " (" + InterstitialAdUnitId + ")");
    }

    private void _OnInterstitialOpeningBackdoor()
    {
        Debug.Log("[OGAd] _OnInterstitialOpeningBackdoor (" + InterstitialAdUnitId + ")");
    }

    private void _OnInterstitialClosedBackdoor()
    {
        Debug.Log("[OGAd] _OnInterstitialClosedBackdoor (" + InterstitialAdUnitId + ")");
    }

    private void _OnInterstitialLeavingApplicationBackdoor()
    {
        Debug.Log("[OGAd] _OnInterstitialLeavingApplicationBackdoor (" + InterstitialAdUnitId + ")");
    }    

    private void _OnVideoLoadedBackdoor()
    {
        Debug.Log("[OGAd] _OnVideoLoadedBackdoor (" + VideoAdUnitId + ")");
    }

    private void _OnVideoFailedToLoadBackdoor(string failStr)
    {
        Debug.Log("[OGAd] _OnVideoFailedToLoadBackdoor:" + failStr + " (" + VideoAdUnitId + ")");
    }

    private void _OnVideoOpeningBackdoor()
    {
        Debug.Log("[OGAd] _OnVideoOpeningBackdoor (" + VideoAdUnitId + ")");
    }

    private void _OnVideoClosedBackdoor()
    {
        Debug.Log("[OGAd] _OnVideoClosedBackdoor (" + VideoAdUnitId + ")");
    }

    private void _OnVideoLeavingApplicationBackdoor()
    {
        Debug.Log("[OGAd] _OnVideoLeavingApplicationBackdoor (" + VideoAdUnitId + ")");
    }

    /// <summary>
    /// The amount arrives as a double, so the fixed reward from _OnAdClosed logs as 1 followed by
    /// FB_Coin.
    /// </summary>
    private void _OnVideoRewardedBackdoor(string type, double amount)
    {
        Debug.Log("[OGAd] _OnVideoRewardedBackdoor: " + amount + " " + type + " (" + VideoAdUnitId + ")");
    }
}
