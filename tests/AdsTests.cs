using UnityEngine;
using Xunit;

public class AdsTests
{
    static LocalAdService Ads { get { return (LocalAdService)AdsManager.Instance.ads; } }

    static bool NotificationShown { get { return Engine.Find("teslaNotification").activeSelf; } }

    /// <summary>
    /// Two cases: with 500 points and a zero timer, the notification stays hidden until tech 2 is
    /// clicked. With tech 2 already unlocked, it is still hidden after 20 s and shown by 40 s, once
    /// the ad that the last test finds ready at 30 s has come in.
    /// </summary>
    [Fact]
    public void TheTeslaNotificationWaitsForTechTwoAndAReadyAd()
    {
        Play.NewGame();
        StatsManager.Instance.teslaTimer = 0;
        StatsManager.Instance.researchPoints = 500;
        Play.Do("wait 40");
        Assert.False(NotificationShown);
        Play.Do("click tech2", "wait 10");
        Assert.True(NotificationShown);

        Play.NewGame();
        ResearchGUI.Instance.unlockedTech[2] = 1;
        StatsManager.Instance.teslaTimer = 0;
        Play.Do("wait 20");
        Assert.False(NotificationShown);
        Play.Do("wait 20");
        Assert.True(NotificationShown);
    }

    [Fact]
    public void YesWatchesTheAdAndPays500()
    {
        Play.NewGame();
        ResearchGUI.Instance.unlockedTech[2] = 1;

        // Waiting 100 s runs the timer down and lets an ad load before the panel is opened and
        // answered yes.
        string shown = Play.Do("wait 100", "click teslaNotification", "call RewardedAdsController TeslaPanelYes");

        Assert.Contains("teslaPanel: trigger Show", shown);
        Assert.Contains("ads: banner hidden", shown);
        Assert.Contains("message: + 500", shown);
        Assert.Contains("moneyText: 500", shown);
        Assert.Equal(500, StatsManager.Instance.money);
        Assert.False(Reactor.GUI.Instance.teslaPanelOpen);
    }

    [Fact]
    public void WithTechThreeTheBonusIsIncomeTimes500()
    {
        Play.NewGame();
        ResearchGUI.Instance.unlockedTech[2] = 1;
        ResearchGUI.Instance.unlockedTech[3] = 1;
        // With income 2, the asserted bonus is 2 × 500 = 1000 money, starting from zero.
        Reactor.GUI.Instance.currentMoneyGain = 2;

        Play.Do("wait 100", "click teslaNotification", "call RewardedAdsController TeslaPanelYes");

        Assert.Equal(1000, StatsManager.Instance.money);
    }

    [Fact]
    public void NoRetimesSavesAndShowsTheBanner()
    {
        Play.NewGame();
        ResearchGUI.Instance.unlockedTech[2] = 1;

        Play.Do("wait 100", "click teslaNotification", "call RewardedAdsController TeslaPanelNo");

        // The range only asks that a new delay of roughly 200 to 300 s was set. The later check
        // asks that 10 s of play takes about 10 off it, with one second of slack either way.
        Assert.InRange(StatsManager.Instance.teslaTimer, 199, 300);
        Assert.True(PlayerPrefs.HasKey("GameData"));
        Assert.True(Ads.bannerShown);

        float timer = StatsManager.Instance.teslaTimer;
        Play.Do("wait 10");
        Assert.InRange(StatsManager.Instance.teslaTimer, timer - 11, timer - 9);
    }

    [Fact]
    public void TheBannerHidesWhileAWindowShowsUnlessAPanelIsOpenOrItWasBought()
    {
        Play.NewGame();

        Play.Do("click trees1");
        Assert.False(Ads.bannerShown);
        Play.Do("click closeWindow");
        Assert.True(Ads.bannerShown);

        // Either an open tesla panel or bannerShow set to false keeps the banner hidden after a
        // window closes.
        Reactor.GUI.Instance.teslaPanelOpen = true;
        Play.Do("click trees1", "click closeWindow");
        Assert.False(Ads.bannerShown);

        Reactor.GUI.Instance.teslaPanelOpen = false;
        GameData.data.bannerShow = false;
        Play.Do("click trees1", "click closeWindow");
        Assert.False(Ads.bannerShown);
    }

    [Fact]
    public void TheAdServiceRequestsEvery30Seconds()
    {
        Play.NewGame();
        // No ad is ready right after a new game. One is ready after 30 s, gets used up by the yes
        // answer, and is ready again 30 s later.
        Assert.False(AdsManager.Instance.CanShowRewarded());

        Play.Do("wait 30");
        Assert.True(AdsManager.Instance.CanShowRewarded());
        Play.Do("call RewardedAdsController TeslaPanelYes");
        Assert.False(AdsManager.Instance.CanShowRewarded());
        Play.Do("wait 30");
        Assert.True(AdsManager.Instance.CanShowRewarded());
    }
}
