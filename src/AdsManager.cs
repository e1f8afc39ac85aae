/*
 * Wraps the Heyzap banner, interstitial and incentivized ads behind a lazily created singleton,
 * and also starts two analytics sessions. Init starts the sessions, starts Heyzap with a flag read
 * from PlayerPrefs, and registers banner and interstitial listeners. The interstitial listener
 * pauses and resumes music through SoundPlayer. Init then fetches an incentivized ad. The show and
 * availability methods check the "HasMadeRemoveAdsPurchase" PlayerPrefs key, the counters in
 * Stats.instance and the SDK's IsAvailable. ShowIncentivizedAd records a completed view in Stats
 * and reports the outcome through the two events. Banner state lives in bannersActive, which
 * CreateBanner, DestroyBanner and the banner listener all read and write.
 */
using UnityEngine;
using Heyzap;

public class AdsManager
{
    /// <summary>
    /// Backing field for the instance getter; OnEnable tests it to decide whether Init runs.
    /// </summary>
    private static AdsManager _instance;

    public delegate void AdsManagerHandler();
    public event AdsManagerHandler IncentivizedAdSucces;
    public event AdsManagerHandler IncentivizedAdFailed;

    private const int INTERSTITIALS_START_AFTER_GAME = 0;
    private FSprite _testBanner;
    /// <summary>
    /// CreateBanner and DestroyBanner use this flag to turn repeated calls into no-ops, and the
    /// banner listener reads it when a banner loads.
    /// </summary>
    public bool bannersActive = false;
	
	public void Init()
	{
        Debug.Log("[AdManager] Init");
        
        // setup api
        NoodleNewsClient.StartSession("google");
        NoodleNewsClient.ShowCreative();

        // initialize Flurry
        Prime31.FlurryAnalytics.startSession("YOUR_FLURRY_API_KEY", false);

		string appTokenString = "YOUR_HEYZAP_PUBLISHER_ID";
		int rewardMarket = 0;
		if(PlayerPrefs.GetInt("HasMadeRemoveAdsPurchase")==1){
			rewardMarket = 1;
		}

		HeyzapAds.Start(appTokenString, rewardMarket);
		
		// decalre banner listener
		HZBannerAd.AdDisplayListener bannerListener = (string adState, string adTag) =>
		{
			if( adState == "loaded" ){
				Debug.Log("[AdManager] Banner Loaded");
				
				// If no banner was requested through CreateBanner, the flag is false here. Setting
				// it true only lets DestroyBanner pass its guard, hide the loaded banner and set
				// the flag back to false. A banner shown by CreateBanner already has the flag set,
				// so it stays up.
				if(!bannersActive){
					bannersActive = true;
					
					// currently not allowing banner at top
		            DestroyBanner();
				}
			}
			
			if( adState == "error" ){
			}
			
			if( adState == "click" ){
			}
			
		};
			
		// set decleared listener for banner
		HZBannerAd.SetDisplayListener(bannerListener);
		
		
		// declare interstitial listener
		HZInterstitialAd.AdDisplayListener interstitialListener = (string adState, string adTag) =>
		{
			// Music pauses while an interstitial is on screen and resumes when it hides; the other
			// states are received but change nothing.
			if( adState.Equals("show"))
			{
				SoundPlayer.instance.PauseMusic();
			}
			if( adState.Equals("hide"))
			{
				SoundPlayer.instance.ResumeMusic();
			}
			if( adState.Equals("click"))
			{
			}
			if( adState.Equals("failed"))
			{
			}
			if( adState.Equals("available"))
			{
			}
			if( adState.Equals("fetch_failed"))
			{
			}
			if( adState.Equals("audio_starting"))
			{
			}
			if( adState.Equals("audio_finished"))
			{
			}
		};

		HZInterstitialAd.SetDisplayListener(interstitialListener);


		// Fetch ad
		FetchIncentivizedAd();
	}
	
	public float GetBannerHeight()
	{
		// The Test_Banner atlas element's height is used when Futile's atlas manager has it;
		// otherwise the fallback is 50.
		FAtlasElement testBannerElement = Futile.atlasManager.GetElementWithName("Test_Banner");
		
		if(testBannerElement!=null){
			return testBannerElement.sourceRect.height;
		}
		
		return 50f;
	}
	
	public void CreateBanner()
	{
		Debug.Log("[AdManager] CreateBanner");
		
		if(PlayerPrefs.GetInt("HasMadeRemoveAdsPurchase")==1){
			return;
		}
		
		// A second call returns here, so the banner is shown only once until DestroyBanner clears
		// the flag.
		if(bannersActive){
			return;
		}
		Heyzap.HZBannerShowOptions options = new Heyzap.HZBannerShowOptions();
		options.Position = "bottom";

		Heyzap.HZBannerAd.ShowWithOptions(options);
		
		bannersActive = true;
	}
	
	public void DestroyBanner()
	{
		Debug.Log("[AdManager] DestroyBanner");
		
		if(!bannersActive){
			return;
		}
		
		Heyzap.HZBannerAd.Hide();
		
		bannersActive = false;
	}
	
	public bool ShowInterstitial()
	{
        Debug.Log("[AdManager] ShowInterstitial");
		
		if(PlayerPrefs.GetInt("HasMadeRemoveAdsPurchase")==1){
			return false;
		}
		
		bool showAd = false;
		
		// Example with adFrequency 3: gamesPlayed 4 gives (4-1)%3 == 0, so an ad shows unless
		// lastIncentivizedAdAtGame is 3. gamesPlayed 5 gives 1, so no ad shows.
		if((Stats.instance.gamesPlayed-1) % Stats.instance.adFrequency == 0
		   && (Stats.instance.lastIncentivizedAdAtGame != Stats.instance.gamesPlayed-1)
		   && HZInterstitialAd.IsAvailable())
		{
			// ShowIncentivizedAd sets this same flag before showing its ad.
			Stats.instance.skipNextSessionReset = true;
			HZInterstitialAd.Show();
			
			showAd = true;
		}
		
		return showAd;
	}

    public void FetchIncentivizedAd()
    {
        Debug.Log("[AdManager] FetchIncentivized");
        HZIncentivizedAd.Fetch();
    }

    /// <summary>
    /// Backs the three named offer checks below. Unlike IncentivizedAdAvailable, it ignores
    /// gamesPlayed and adFrequency, so only the purchase flag and SDK availability decide the
    /// result.
    /// </summary>
    private bool IncentivizedAdOtherAvailable()
    {
        if (PlayerPrefs.GetInt("HasMadeRemoveAdsPurchase") == 1)
        {
            return false;
        }

        if (HZIncentivizedAd.IsAvailable())
        {
            Debug.Log("[AdManager] IncentivizedAdOtherAvailable true");
            return true;
        }

        Debug.Log("[AdManager] IncentivizedAdOtherAvailable false");
        return false;
    }

    public bool DailyRetryAdAvailable()
    {
        return IncentivizedAdOtherAvailable();
    }

    public bool UnlockChallengeAdAvailable()
    {
        return IncentivizedAdOtherAvailable();
    }

    public bool DoubleUpAdAvailable()
    {
        return IncentivizedAdOtherAvailable();
    }

    public bool IncentivizedAdAvailable()
    {
        if (PlayerPrefs.GetInt("HasMadeRemoveAdsPurchase") == 1)
        {
            return false;
        }

        // Example with adFrequency 3: gamesPlayed 3 or 6 can offer the ad, while 4 or 5 cannot.
        if (Stats.instance.gamesPlayed % Stats.instance.adFrequency == 0 && HZIncentivizedAd.IsAvailable())
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Unlike the availability checks, this does not test the remove-ads flag; it returns true only
    /// when Show was called.
    /// </summary>
    public bool ShowIncentivizedAd()
    {
        bool showAd = false;

        if (HZIncentivizedAd.IsAvailable())
        {
            Stats.instance.skipNextSessionReset = true;
            HZIncentivizedAd.Show();

            showAd = true;
            
            // declare incentivized listener
            HZIncentivizedAd.AdDisplayListener listener = (string adState, string adTag) =>
            {
                if (adState.Equals("show")) { SoundPlayer.instance.PauseMusic(); }
                if (adState.Equals("hide"))
                {
                    SoundPlayer.instance.ResumeMusic();
                }
                if (adState.Equals("click")) { }
                if (adState.Equals("failed"))
                {
                    if (IncentivizedAdFailed != null) { IncentivizedAdFailed(); }
                }
                if (adState.Equals("available")) { }
                if (adState.Equals("fetch_failed")) { }
                if (adState.Equals("incentivized_result_complete"))
                {
                    // Recording gamesPlayed here lets ShowInterstitial skip the next interstitial.
                    // For example, an ad watched at gamesPlayed 6 means that at gamesPlayed 7 the
                    // check compares 6 with 7-1 and shows no interstitial.
                    Stats.instance.lastIncentivizedAdAtGame = Stats.instance.gamesPlayed;
                    Stats.instance.incenticizedAdsWatched++;
                    Stats.instance.Save();

                    if (IncentivizedAdSucces != null) { IncentivizedAdSucces(); }
                }
                if (adState.Equals("incentivized_result_incomplete"))
                {
                    if (IncentivizedAdFailed != null) { IncentivizedAdFailed(); }
                }
            };

            HZIncentivizedAd.SetDisplayListener(listener);
        }

        return showAd;
    }
	
	public void OnEnable()
    {
        // Init runs only if the singleton has not been created yet. The getter creates it first,
        // so any earlier access to instance means Init is not called here.
        if (_instance == null)
        {
            AdsManager.instance.Init();
        }
    }
	
	public void OnDisable()
    {
    }

    /// <summary>
    /// The getter creates the object on first access with no locking, and it never calls Init
    /// itself.
    /// </summary>
    public static AdsManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AdsManager();
            }

            return _instance;
        }
    }

    static HZInterstitialAd.AdDisplayListener cachedInterstitialListener;
}
