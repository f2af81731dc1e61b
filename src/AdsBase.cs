/*
 * Defines what an ad provider component must offer for banners, interstitials and rewarded ads. It
 * also holds two endless coroutines that request a new interstitial or rewarded ad on a fixed
 * timer, which a subclass has to start itself with StartCoroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class AdsBase : MonoBehaviour
{
    /// <summary>
    /// Both intervals are in seconds for WaitForSeconds, and each coroutine waits one full interval
    /// before its first request.
    /// </summary>
    public int InterstitialRequestInterval = 30, RewardedRequestInterval = 30;

    public abstract void Init();

    public abstract void ShowBanner();

    public abstract void HideBanner();

    public abstract bool IsInterstitialReady();

    public abstract void ShowInterstitial(Action callback);

    public abstract void RequestInterstitial();

    public abstract bool IsRewardedReady();

    public abstract void ShowRewarded(System.Action<bool> callback);

    public abstract void RequestRewarded();

    public abstract void ShowTestPanel();

    protected IEnumerator RequestInterstitialCoroutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(InterstitialRequestInterval);
            RequestInterstitial();
        }
    }

    protected IEnumerator RequestRewardedCoroutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(RewardedRequestInterval);
            RequestRewarded();
        }
    }
}
