/*
 * Drives a fresh game through Play, Engine and the scene singletons to check research:
 * technologies bought with research points or money, what the panel shows and restacks afterwards,
 * the achievement and auto-replacing that purchases trigger, and passive research income. Each
 * test starts from Play.NewGame and sets StatsManager balances directly. It then issues clicks or
 * calls through Play.Do and asserts on both the returned output text and the singleton state.
 */
using UnityEngine;
using Xunit;

public class ResearchTests
{
    [Fact]
    public void StartLoadsBothScenesAndInitializesTheStore()
    {
        Play.NewGame();

        Assert.NotNull(Engine.Find("Purchaser"));
        Assert.True(Purchaser.Instance.IsInitialized);
        Assert.Contains("= 0,99 €", Play.Do("call Purchaser LocalizedPrize MapPurchase"));
    }

    [Fact]
    public void ResearchPointsBuyATechnologyAndTheRestRestack()
    {
        Play.NewGame();
        // Disabling the research centre stops its per-second income, so the balance reflects only
        // the purchase: 600 minus tech2's price leaves 100.
        Engine.Find("researchCenter").SetActive(false);
        StatsManager.Instance.researchPoints = 600;

        string shown = Play.Do("click tech2");

        Assert.Equal(100, StatsManager.Instance.researchPoints);
        Assert.Equal(1, ResearchGUI.Instance.unlockedTech[2]);
        Assert.Null(Engine.Find("tech2"));
        Assert.Contains("newOfferButton shown", shown);
        Assert.Contains("researchText: 100", shown);
        var buttons = ResearchGUI.Instance.buttons;
        // One button is gone after the purchase and the rest close up, so the button at index 2
        // sits two yOffset steps down.
        Assert.Equal(40, buttons.Count);
        Assert.Equal(ResearchGUI.Instance.yOffset * 2, buttons[2].GetComponent<RectTransform>().anchoredPosition.y);
    }

    [Fact]
    public void TechnologyOneIsBoughtWithMoney()
    {
        Play.NewGame();
        // tech1 is paid in money rather than research points: 150 minus its price of 100 leaves
        // 50.
        StatsManager.Instance.money = 150;

        Play.Do("click tech1");

        Assert.Equal(50, StatsManager.Instance.money);
        Assert.Equal(1, ResearchGUI.Instance.unlockedTech[1]);
    }

    [Fact]
    public void TooLittleLogsAndPlaysTheWrongSound()
    {
        Play.NewGame();

        // A fresh game has too few research points for tech4 and too little money for tech1, so
        // both clicks fail and nothing is unlocked.
        string shown = Play.Do("click tech4", "click tech1");

        Assert.Contains("not enough research points!", shown);
        Assert.Contains("not enough money!", shown);
        Assert.Contains("sound: wrong", shown);
        Assert.NotNull(Engine.Find("tech4"));
        Assert.Equal(0, ResearchGUI.Instance.unlockedTech[4]);
    }

    [Fact]
    public void TechnologyThreeTurnsOnAutoReplacing()
    {
        Play.NewGame();
        StatsManager.Instance.researchPoints = 300;

        Play.Do("click tech3");

        Assert.True(StatsManager.Instance.autoReplacing);
    }

    [Fact]
    public void FiveTechnologiesAchievementWaitsForTheFifth()
    {
        Play.NewGame();
        StatsManager.Instance.researchPoints = 10000;
        // The platform must be authenticated before achievement reports show in the output.
        Play.Do("call SocialPlatforms Authenticate");

        // Four purchases must not report the achievement, and the report appears only when tech6
        // is bought as the fifth.
        Assert.DoesNotContain("5__technologies", Play.Do("click tech2", "click tech4", "click tech3", "click tech5"));
        Assert.Contains("Report achievement: achievement_research_5__technologies", Play.Do("click tech6"));
    }

    [Fact]
    public void TheLastTechnologySwapsDoneAndNotDone()
    {
        Play.NewGame();
        // Marking indices 0 to 40 as unlocked and giving a practically unlimited balance makes
        // tech41 the final purchase.
        for (int i = 0; i < 41; i++) ResearchGUI.Instance.unlockedTech[i] = 1;
        StatsManager.Instance.researchPoints = 1e22;

        string shown = Play.Do("click tech41");

        Assert.Contains("researchDone shown", shown);
        Assert.Contains("researchNotDone hidden", shown);
    }

    [Fact]
    public void ResearchCentresAddTheirRateEverySecond()
    {
        Play.NewGame();
        double before = StatsManager.Instance.researchPoints;

        // A new game's research centres earn one point per second in total, so five seconds add
        // five.
        Engine.Run(5);

        Assert.Equal(before + 5, StatsManager.Instance.researchPoints);
    }

    [Fact]
    public void RoadNetworkHoldsTheScenesRoadSystem()
    {
        Play.NewGame();

        Assert.Same(Engine.FindComponent("RoadNetwork"), RoadNetwork.instance);
        Assert.NotNull(RoadNetwork.instance.roadSystem);
    }
}
