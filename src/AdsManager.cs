using System;
using UnityEngine;

public class AdsManager : MonoBehaviour {
    public static AdsManager Instance;

    public AdsBase ads;

    void Awake() {
        Instance = this;
    }

    void Start() {
        ads.Init();
    }

    public void HideBanner() {
        ads.HideBanner();
    }

    /// <summary>
    /// After the banner has been bought away, bannerShow is false and the banner stays hidden.
    /// </summary>
    public void ShowBanner() {
        if(GameData.data.bannerShow)
            ads.ShowBanner();
    }

    public bool CanShowRewarded() {
        return ads.IsRewardedReady();
    }

    public void ShowRewarded(Action onWatched, string placement) {
        ads.ShowRewarded(watched => {
            if(watched) onWatched();
        });
    }
}
