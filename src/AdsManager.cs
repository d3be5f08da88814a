using UnityEngine;
using UnityEngine.Advertisements;

public class AdsManager : MonoBehaviour
{
    public static AdsManager instance;

    public string iosAdUnitId;
    public string androidAdUnitId;
    public string iosUnityAdUnitId;
    public string androidUnityAdUnitId;

    public int showFirstAdInterval = 1;
    public int showNextAdInterval = 3;

    private int numAdsShowed;
    private int currentAdInterval;
    private AdClosed adClosedDelegate;
    private bool loadingAd;

    public delegate void AdClosed();

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if(instance!=this)
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        LoadAd();   
    }

    void LoadAd()
    {
        loadingAd = true;

        string adUnitId = null;
#if UNITY_ANDROID
        adUnitId = androidUnityAdUnitId;
#endif
        if (adUnitId != null)
        {
            Advertisement.Initialize(adUnitId);
        }
    }

    public void CanLoadAd()
    {
        if (loadingAd)
        {
            return;
        }
        LoadAd();
    }

    public bool CanShowAd(AdClosed adClosedDelegate)
    {
        if (Advertisement.IsReady())
        {
            currentAdInterval++;
            if ((numAdsShowed == 0 && this.showFirstAdInterval <= currentAdInterval) ||(numAdsShowed>0 && this.showNextAdInterval <= currentAdInterval))
            {
                numAdsShowed++;
                currentAdInterval = 0;
                this.adClosedDelegate = adClosedDelegate;
                Advertisement.Show();
                loadingAd = false;
                adClosedDelegate();
                return true;
            }
        }
        return false;
    }

}
