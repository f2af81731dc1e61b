/*
 * Plays the obstacle window: tapping a tile, using axes or dynamite on it, the hour-long refill,
 * the remove-now ad offer, the buy-more offer and a held Use button that repeats. Each test starts
 * a new game, runs commands through Play, and checks the printed lines, the hit counts in
 * obstaclesPos and the window's state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ObstacleTests
{
    static RemoveObstaclesWindow Window { get { return RemoveObstaclesWindow.Instance; } }

    static bool Shown(string name) { return Engine.Find(name).activeSelf; }

    /// <summary>A new game with axes bought once the first refill countdown has run a second.</summary>
    static void StartWithAxes(int axes)
    {
        Play.NewGame();
        Window.AddAxes(axes);
        Play.Do("wait 1");
    }

    [Fact]
    public void UseHitsTheTappedTileAndTheFourthLeavesGrass()
    {
        // Four hits clear a tree tile: each use takes a quarter off fillAmount (1 − 1/4 = 0.75
        // after one). The fourth hit places grass at the tile and adds (0, 0) to the map.
        StartWithAxes(4);

        string shown = Play.Do("click trees1", "click useButton");
        Assert.Contains("usage: 1/4", shown);
        Assert.Contains("useText: Use (3)", shown);
        Assert.Equal(0.75f, Engine.Find("trees1").GetComponent<Image>().fillAmount);

        shown = Play.Do("click useButton", "click useButton", "click useButton");
        Assert.Contains("Grass_Tile(Clone) placed at (0, 0, 0)", shown);
        Assert.Contains("trees1 removed", shown);
        Assert.Contains(new Vector2(0, 0), Grid.Instance.map);
        Assert.False(Shown("obstacleWindow"));
    }

    [Fact]
    public void ATileLeftOfTheOriginKeepsItsOwnHits()
    {
        StartWithAxes(4);

        Play.Do("click trees0", "click useButton", "click useButton", "click closeWindow");

        Assert.Contains("usage: 0/4", Play.Do("click trees1"));
        // trees1 at the origin is stored at [60, 60], so trees0 to its left sits at [59, 60]. It
        // keeps its two hits, while trees1 still shows none.
        Assert.Equal(2, Window.obstaclesPos[59, 60]);
        Assert.Equal(0.5f, Engine.Find("trees0").GetComponent<Image>().fillAmount);
        Assert.Equal(1f, Engine.Find("trees1").GetComponent<Image>().fillAmount);
    }

    [Fact]
    public void WithoutToolsTheRefillTimerGivesOneAfterTheHour()
    {
        Play.NewGame();

        // With no tools, Use stays disabled. After 60 s plus 3540 s, a full hour, one dynamite is
        // given and Use becomes available again.
        string shown = Play.Do("click mountains1", "wait 60");
        Assert.False(Window.useButton.interactable);
        Assert.Contains("dynamiteTime: 58:59", shown);

        Play.Do("wait 3540");
        Assert.Equal(1, Window.DynamitesCount);
        Assert.True(Window.useButton.interactable);
    }

    [Fact]
    public void RemoveNowGivesAFreeHitForAWatchedAdAfterTwoHits()
    {
        StartWithAxes(2);
        Play.Do("wait 30", "click trees1", "click useButton");
        Assert.False(Shown("removeNowWindow"));

        Play.Do("click useButton", "click trees1", "click removeNowButton");

        // The offer stays hidden after one hit and appears after the second. Remove now then adds
        // a third hit without spending an axe and uses up the ready ad.
        Assert.Equal(3, Window.obstaclesPos[60, 60]);
        Assert.Equal(0, Window.AxesCount);
        Assert.False(AdsManager.Instance.CanShowRewarded());
    }

    [Fact]
    public void BuyMoreShowsAfterMoreThanFourHits()
    {
        StartWithAxes(5);
        // Four uses clear trees1 and tapping trees2 shows no offer. Only after a fifth use does
        // the next tap show buy-more.
        Play.Do("click trees1", "click useButton", "click useButton", "click useButton", "click useButton", "click trees2");
        Assert.False(Shown("buyMoreWindow"));

        Play.Do("click useButton", "click trees2");

        Assert.True(Shown("buyMoreWindow"));
    }

    [Fact]
    public void HoldingUseRepeatsFasterAndStartsOverAfterRelease()
    {
        StartWithAxes(20);
        // Starting the tile at -10 hits keeps it standing through every use in both holds.
        Window.obstaclesPos[60, 60] = -10;
        var clicks = new List<float>();
        Window.useButton.onClick.AddListener(() => clicks.Add(Time.time));
        Play.Do("click trees1");
        clicks.Add(Time.time);

        Play.Do("hold useButton 1");
        int held = clicks.Count;
        clicks.Add(Time.time);
        Play.Do("hold useButton 0.4");

        // clicks[0] is the tap time, and each gap should shrink by 0.075 s from 0.3 s down to a
        // floor of 0.075 s. A gap may run up to one frame late, since a click can land only on a
        // frame. clicks[held] is the release time, and the 0.4 s hold gives exactly one click
        // after a fresh 0.3 s wait.
        var waits = new[] { 0.3, 0.225, 0.15, 0.075, 0.075 };
        for (int i = 0; i < waits.Length; i++) Assert.InRange(clicks[i + 1] - clicks[i], waits[i] - 0.001, waits[i] + Engine.FrameLength + 0.001);
        Assert.Equal(held + 2, clicks.Count);
        Assert.InRange(clicks[held + 1] - clicks[held], 0.299, 0.3 + Engine.FrameLength + 0.001);
    }
}
