/*
 * Keeps one persistent AdMob controller that shows a smart banner and interstitials through the
 * Prime31 Android plugin, unless the player is premium or the "no_ads" pref is "true". Awake keeps
 * the first instance and drops later copies. Start calls Init, which schedules the banner,
 * backdates the show timer and preloads an interstitial. ShowInterstital limits displays to one
 * per showNotOftenSec unless forced. When no ad is loaded, it requests one and subscribes
 * interstitialReceivedAdEvent to show it on arrival. After each display, the next interstitial is
 * requested two seconds later.
 */
using UnityEngine;
using Prime31;

public class AdmobManager : MonoBehaviour
{

    public static AdmobManager instance;

    public string smartSizeBunnerAdIdAndroid = "xx-xxx-xxx-000/000";
    public AdMobAdPlacement smartSizeBunnerPosition = AdMobAdPlacement.BottomCenter;
    public bool showSmartBunnerOnStart = true;

    public string fullScreenBunnerAndroid = "xx-xxx-xxx-000/000";
    public bool showFullScreenBunnerOnStart = true;
    private float lastShowTime;


    private int requestCount;
    public float showNotOftenSec = 60;
    private int appStartAmount;

    public bool isPremium;
	private void Awake()
	{
        if (AdmobManager.instance != null)
        {
            Destroy(gameObject);
            return;
        }

        AdmobManager.instance = this;
        DontDestroyOnLoad(gameObject);
        if (PlayerPrefs.HasKey("no_ads") && PlayerPrefs.GetString("no_ads") == "true")
        {
            isPremium = true;
            return;
        }
	}

	private void Start()
	{
		Init();
	}


	public void ShowMoreGames()
	{
	}

	public void Init()
    {
        if (showSmartBunnerOnStart)
        {
            Invoke("Show", 1f);
        }

        // Backdating lets the first interstitial pass the interval check about ten seconds after
        // Init. For example, with fixedTime 0 and showNotOftenSec 60, lastShowTime becomes -50,
        // and the check passes once fixedTime exceeds 10.
        lastShowTime = Time.fixedTime - (showNotOftenSec-10);
        LoadInterstital();

        // On the first launch the key is missing, so it is stored and no on-start interstitial is
        // shown. On later launches the handler shows the first interstitial that loads.
        if (!PlayerPrefs.HasKey("canShowAd"))
        {
            PlayerPrefs.SetString("canShowAd", "true");
            return;
        }
        if (showFullScreenBunnerOnStart && PlayerPrefs.HasKey("canShowAd"))
        {
            AdMobAndroidManager.interstitialReceivedAdEvent += interstitialReceivedAdEvent;
        }
    }

   /// <summary>
   /// Counts launches in PlayerPrefs and shortens the interval as they grow. Launches 1 to 4 give
   /// 5, 4, 3 and 2 seconds, and more than 4 launches give 1 second.
   /// </summary>
   void SetDelayForShowAds()
    {
        PlayerPrefs.SetInt("StartApplAmount", PlayerPrefs.GetInt("StartApplAmount", 0) + 1);
        appStartAmount = PlayerPrefs.GetInt("StartApplAmount");
        if (appStartAmount == 1)
        {
            showNotOftenSec = 5;
        }
        else if (appStartAmount == 2)
        {
            showNotOftenSec = 4;
        }
        else if (appStartAmount == 3)
        {
            showNotOftenSec = 3;
        }
        else if (appStartAmount == 4)
        {
            showNotOftenSec = 2;
        }
        else if (appStartAmount > 4)
        {
            showNotOftenSec = 1;
        }

    }


    /// <summary>
    /// The handler unsubscribes first, so each subscription displays at most one ad. It then
    /// restarts the timer and preloads the next ad.
    /// </summary>
    void interstitialReceivedAdEvent()
    {
        AdMobAndroidManager.interstitialReceivedAdEvent -= interstitialReceivedAdEvent;
        AdMobAndroid.displayInterstitial();
        ResetTimeAntCounter();
        Invoke("LoadInterstital", 2f);
    }


	private void LoadInterstital()
    {
        // Skips the request while an ad is already loaded, and never loads one for premium
        // players.
        if (!isPremium && !AdMobAndroid.isInterstitialReady())
           AdMobAndroid.requestInterstitial(fullScreenBunnerAndroid);
	}

    void ResetTimeAntCounter()
    {
        lastShowTime = Time.fixedTime;
        requestCount = 0;
    }

    public void ShowRequetedInterstita()
    {
        ShowInterstital(false);
    }

    public void ShowInterstital(bool showImmediately = false)
    {
        print("try Sho ad");
        if (isPremium) return;
        if (PlayerPrefs.HasKey("no_ads") && PlayerPrefs.GetString("no_ads") == "true")
        {
            return;
        }
        requestCount++;

        bool ok = Time.fixedTime - lastShowTime > showNotOftenSec;
        bool interstitialReady = AdMobAndroid.isInterstitialReady();
        if (ok || showImmediately)
        {
            print("SHOW FS");
            // Removing before adding keeps the handler subscribed only once when calls repeat
            // while the ad is loading.
            if (!interstitialReady)
            {
                LoadInterstital();
                AdMobAndroidManager.interstitialReceivedAdEvent -= interstitialReceivedAdEvent;
                AdMobAndroidManager.interstitialReceivedAdEvent += interstitialReceivedAdEvent;
            }
            else
            {
                // Forced shows leave the timer alone, so they do not push back the next regular
                // show.
                if (!showImmediately)
                {
                    ResetTimeAntCounter();
                }
                Invoke("LoadInterstital", 2f);
                AdMobAndroid.displayInterstitial();
            }

        }

    }



    public void Show()
    {
        if (isPremium) return;
        if (PlayerPrefs.HasKey("no_ads") && PlayerPrefs.GetString("no_ads") == "true")
        {
            return;
        }

        AdMobAndroid.createBanner(smartSizeBunnerAdIdAndroid, AdMobAndroidAd.smartBanner, smartSizeBunnerPosition);
    }

    public void Hide()
    {

	    AdMobAndroid.hideBanner(true);
    }
}
