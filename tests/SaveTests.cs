/*
 * Plays a short session, saves it and restarts, then checks what the reload restores. The
 * prestidge_load preference decides whether research comes back, while money is restored either
 * way.
 */
using UnityEngine;
using Xunit;

public class SaveTests
{
    static void PlayAndRestart(int prestigeLoad)
    {
        Play.NewGame();
        Engine.Find("researchCenter").SetActive(false);
        StatsManager.Instance.researchPoints = 600;
        StatsManager.Instance.money = 42;
        RemoveObstaclesWindow.Instance.AddAxes(5);
        // After tech2 takes 500 of the 600 points, trees1 is cleared, and four useButton clicks
        // leave one of the five added axes.
        Play.Do("click tech2", "click trees1", "click useButton", "click useButton", "click useButton", "click useButton");
        Purchaser.Instance.purchasedMaps[3] = 1;
        // The map flags are saved before the restart so that areaLock3 stays hidden after the
        // reload.
        MapUnlockSystem.Instance.Save();
        // This is set just before Play.Restart so that the reload reads it.
        PlayerPrefs.SetInt("prestidge_load", prestigeLoad);
        Play.Restart();
    }

    [Fact]
    public void ARestartKeepsResearchMoneyGridToolsAndMaps()
    {
        PlayAndRestart(0);

        Assert.Null(Engine.Find("tech2"));
        Assert.Equal(1, ResearchGUI.Instance.unlockedTech[2]);
        Assert.Equal(100, StatsManager.Instance.researchPoints);
        Assert.Equal(42, StatsManager.Instance.money);
        Assert.Null(Engine.Find("trees1"));
        Assert.NotNull(Engine.Find("Grass_Tile(Clone)"));
        Assert.Contains(new Vector2(0, 0), Grid.Instance.map);
        Assert.Equal(1, RemoveObstaclesWindow.Instance.AxesCount);
        Assert.False(Engine.Find("areaLock3").activeSelf);
    }

    [Fact]
    public void APrestigeLoadSkipsTheResearch()
    {
        PlayAndRestart(1);

        Assert.NotNull(Engine.Find("tech2"));
        Assert.Equal(0, ResearchGUI.Instance.unlockedTech[2]);
        Assert.Equal(42, StatsManager.Instance.money);
    }
}
