// Stand-in for the ad network behind AdsBase: a request makes that ad ready, showing a rewarded ad uses
// it up and reports it watched, the banner prints. It subclasses src/'s AdsBase, so example/ compiles it.
using System;
using UnityEngine;

public class LocalAdService : AdsBase
{
    bool interstitialReady, rewardedReady;

    public bool bannerShown { get; private set; }

    public override void Init()
    {
        StartCoroutine(RequestInterstitialCoroutine());
        StartCoroutine(RequestRewardedCoroutine());
    }

    public override void ShowBanner()
    {
        bannerShown = true;
        Debug.Log("ads: banner shown");
    }

    public override void HideBanner()
    {
        bannerShown = false;
        Debug.Log("ads: banner hidden");
    }

    public override bool IsInterstitialReady() { return interstitialReady; }

    public override void ShowInterstitial(Action callback)
    {
        if (!interstitialReady) return;
        interstitialReady = false;
        Debug.Log("ads: interstitial shown");
        callback();
    }

    public override void RequestInterstitial() { interstitialReady = true; }

    public override bool IsRewardedReady() { return rewardedReady; }

    public override void ShowRewarded(Action<bool> callback)
    {
        bool watched = rewardedReady;
        rewardedReady = false;
        Debug.Log(watched ? "ads: rewarded ad watched" : "ads: no rewarded ad to show");
        callback(watched);
    }

    public override void RequestRewarded()
    {
        if (!rewardedReady) Debug.Log("ads: rewarded ad loaded");
        rewardedReady = true;
    }

    public override void ShowTestPanel() { Debug.Log("ads: test panel"); }
}
