/*
 * Checks that game-services calls wait for sign-in and go out on timers: SocialPlatforms calls are
 * run through Play, and the results are read from what GameServices shows or has saved.
 */
using EasyMobile;
using Xunit;

public class GameServicesTests
{
    [Fact]
    public void AchievementsWaitForSignInAndGoOutEveryThreeSeconds()
    {
        Play.NewGame();
        // An achievement reported before sign-in is held back, so it is not shown 30 s later.
        // After sign-in, each 3 s batch carries one report, oldest first.
        Play.Do("call SocialPlatforms ReportAchievement early", "wait 30");
        Assert.DoesNotContain("early", Play.Capture(GameServices.ShowAchievementsUI));

        Play.Do("call SocialPlatforms Authenticate", "call SocialPlatforms ReportAchievement second");
        string first = Play.Do("wait 3");
        string second = Play.Do("wait 3");

        Assert.Contains("Achievement early reported", first);
        Assert.DoesNotContain("second", first);
        Assert.Contains("Achievement second reported", second);
    }

    [Fact]
    public void SignInUploadsTheSaveAndTheScoreGoesOutEveryMinute()
    {
        Play.NewGame();
        StatsManager.Instance.money = 1234;
        Play.Do("call SocialPlatforms Authenticate");

        Assert.Contains("\"unlockedTechs\"", GameServices.SavedGames["save"]);
        // The score reaches the leaderboard only at the one-minute tick, but opening the board
        // through SocialPlatforms sends the current money at once.
        Assert.DoesNotContain("1234", Play.Capture(GameServices.ShowLeaderboardUI));
        Play.Do("wait 60");
        Assert.Contains("leaderboard_money: 1234", Play.Capture(GameServices.ShowLeaderboardUI));
        StatsManager.Instance.money = 77;
        Assert.Contains("leaderboard_money: 77", Play.Do("call SocialPlatforms ShowLeaderBoardUI"));
    }
}
