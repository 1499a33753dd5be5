/*
 * Tests the game rules through the Play helpers. Each test boots on a fresh PlayerPrefs file
 * seeded with "key type value" lines, drives the game by calling scripts directly or through host
 * commands, and then checks the screen text, PersistantData, PlayerPrefs or the console log. Tests
 * that need several starting states call Boot again, which restarts on a new file.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules that the jobs rest on, and the joins and slips mended in the scripts.</summary>
public class RuleTests
{
    [Fact]
    public void UpgradeCostsGrowWithTheirLevelAndNeedTheCoins()
    {
        // With 60 coins, the fire speed and coins upgrades cost 75 and the offline one costs 60,
        // so only the offline button can be pressed.
        Play.Boot("coins int 60", "bulletsPerSecondLevel int 5", "numberOfCoinsToSpawnMultiplier float 1.5", "offlineEarningMultiplier float 1.2");
        Assert.Contains("FireSpeedCost: 75", Play.Screen);
        Assert.Contains("CoinsCost: 75", Play.Screen);
        Assert.Contains("OfflineEarningsCost: 60", Play.Screen);
        Assert.Contains("[UpgradeOfflineEarnings]\n", Play.Screen);
        Assert.Contains("[UpgradeFireSpeed] (can't be pressed)", Play.Screen);

        // Neither 75-coin upgrade is affordable, so the values and the 60 coins stay as they were.
        Play.Data.IncreaseRateOfFire();
        Play.Data.IncreaseNumberOfCoinsToSpawn(0.1f);
        Assert.Equal(10, Play.Data.GetBulletsPerSecond());
        Assert.Equal(1.5f, Play.Data.GetNumberOfCoinsToSpawnMultiplier());
        Assert.Equal(60, Play.Data.coins);
        // The 60-coin purchase empties the wallet and moves the multiplier from 1.2 to 1.3,
        // compared to four decimals because of float error.
        Play.Data.IncreaseOfflineEarningMultiplier(0.1f);
        Assert.Equal(0, Play.Data.coins);
        Assert.Equal(1.3f, Play.Data.GetOfflineEarningMultiplier(), 4);
    }

    [Fact]
    public void BallsSplitWithHalfTheirHitPointsAndLevelZeroBallsCarryCoinFractions()
    {
        Play.Boot("currentLevel int 4", "hitPointMultiplier float 3");
        Play.StartLevel();
        // A level 1 ball with 5 hit points at the origin, separate from the ball the level started
        // with.
        BallController big = BallController.Spawn(Vector2.zero, 1, 5f, Vector3.zero);
        // A 5-point hit leaves the ball alive with its label still 1; only the next 1-point hit
        // finishes it.
        big.OnHit(5f, big.transform);
        Assert.True(big.isActiveAndEnabled);
        Assert.Contains("BallLabel: 1", Play.Screen);
        big.OnHit(1f, big.transform);
        Assert.False(big.gameObject.activeSelf);
        // The halves are found by level 0 and 2.5 hit points, half of the parent's 5, so the
        // level's own ball is left out.
        BallController[] halves = Play.Balls.Where(b => b.level == 0 && b.HitCount == 2.5f).ToArray();
        Assert.Equal(2, halves.Length);
        Assert.Equal(0.6f, halves[0].transform.localScale.x);

        // A 3-point hit on a 2.5-point ball leaves a 0.5 coin remainder, and the second half's hit
        // brings it back to 0.
        halves[0].OnHit(3f, halves[0].transform);
        Assert.Equal(0.5f, GameManager.Instance.RemainderCoins);
        halves[1].OnHit(3f, halves[1].transform);
        Assert.Equal(0f, GameManager.Instance.RemainderCoins);
        Assert.Equal(new[] { 1, 2, 2, 2 }, Engine.Live<CoinController>().Where(c => c.gameObject.activeSelf).Select(c => c.coinValue));
        // Three blasts: the parent and both halves.
        Assert.Equal(3, Play.Data.GetNumberOfBallsBlasted());
    }

    [Fact]
    public void BallsGetHarderAfterWinsAndEasierAfterLosses()
    {
        Play.Boot("currentLevel int 4", "hitPointMultiplier float 3");
        // Level 4 with multiplier 3 gives the first ball 12 hit points.
        Assert.Equal(12f, Play.StartLevel().HitCount, 4);

        // Two wins take the multiplier from 3 to 4.2 and then 5.64. The first loss keeps 5.64, and
        // the next two lower it to 5.4 and then 4.86 and reset the win streak.
        Play.Data.OnClearedLevel();
        Assert.Equal(4.2f, Play.Data.hitPointMultiplier, 4);
        Play.Data.OnClearedLevel();
        Assert.Equal(5.64f, Play.Data.hitPointMultiplier, 4);
        Play.Data.OnFailedLevel();
        Assert.Equal(5.64f, Play.Data.hitPointMultiplier, 4);
        Play.Data.OnFailedLevel();
        Assert.Equal(5.4f, Play.Data.hitPointMultiplier, 4);
        Play.Data.OnFailedLevel();
        Assert.Equal(4.86f, Play.Data.hitPointMultiplier, 4);
        Assert.Equal(0, Play.Data.consecutiveWins);
        Assert.Equal(5, Play.Data.GetGamesPlayed());

        // Four losses on an empty prefs file still leave the saved multiplier reading 0.
        Play.Boot();
        for (int i = 0; i < 4; i++)
        {
            Play.Data.OnFailedLevel();
        }
        Assert.Equal(0f, PlayerPrefs.GetFloat("hitPointMultiplier"));
    }

    /// <summary>
    /// From a count of 4: 6 hours keeps 4, 40 hours raises it to 5 and the maximum with it, and 50
    /// hours resets it to 1. The marker is rewritten only when more than 12 hours have passed.
    /// </summary>
    [Theory]
    [InlineData(6, 4)]
    [InlineData(40, 5)]
    [InlineData(50, 1)]
    public void DaysInARowFollowTheGapSinceTheLastCountedDay(double hoursAgo, int days)
    {
        Play.Boot(Play.HoursAgo("consecutiveDateMarker", hoursAgo), "numberOfConsecutiveDaysPlayed int 4", "maxNumberOfConsecutiveDaysPlayed int 4");
        Assert.Equal(days, PlayerPrefs.GetInt("numberOfConsecutiveDaysPlayed"));
        Assert.Equal(days == 5 ? 5 : 4, Play.Data.GetMaxConsecutiveDaysPlayed());
        Assert.Equal(hoursAgo > 12, PersistantDataMarkerIsNew());
    }

    static bool PersistantDataMarkerIsNew()
    {
        // The marker is stored as DateTime.ToBinary text, as HoursAgo writes it, so it counts as
        // rewritten if it lies within a minute of now.
        long marker = long.Parse(PlayerPrefs.GetString("consecutiveDateMarker"));
        return (System.DateTime.Now - System.DateTime.FromBinary(marker)).TotalMinutes < 1;
    }

    [Fact]
    public void InterstitialsComeByLevelAtMostOnceARound()
    {
        // Level 9 reloads show no interstitial.
        Play.Boot("currentLevel int 9");
        GameManager.Instance.ReloadMainScene();
        Play.Frames(2);
        Assert.Equal(0, Play.Count("interstitial shown"));

        Play.Data.currentLevel = 15;
        // Two reloads with no frames between them show one interstitial, not two.
        GameManager.Instance.ReloadMainScene();
        GameManager.Instance.ReloadMainScene();
        Play.Frames(2);
        Assert.Equal(1, Play.Count("interstitial shown"));

        Play.Data.currentLevel = 12;
        int before = Play.Count("interstitial shown");
        // At level 12 the count over 20 rounds varies, so only a range of 5 to 15 is asserted.
        for (int round = 0; round < 20; round++)
        {
            GameManager.Instance.ReloadMainScene();
            Play.Frames(2);
        }
        Assert.InRange(Play.Count("interstitial shown") - before, 5, 15);

        // With adsDisabled set, even level 15 adds nothing to the log.
        PlayerPrefs.SetInt("adsDisabled", 1);
        int shown = Play.Count("interstitial shown");
        Play.Data.currentLevel = 15;
        GameManager.Instance.ReloadMainScene();
        Play.Frames(2);
        Assert.Equal(shown, Play.Count("interstitial shown"));
    }

    [Fact]
    public void AchievementsUnlockPastEachThresholdAndQueueTheirPopups()
    {
        Play.Boot("bulletsPerSecondLevel int 24", "coins int 1000", "currentLevel int 49");
        // 999 points stays under the threshold and shows no popup. The upgrade, the skip to level
        // 50 and one more point each cross one.
        GameManager.Instance.AddScore(999);
        Assert.Null(Play.Active("AchievementPopup"));
        Play.Do("click UpgradeFireSpeed");
        Play.Do("click SkipLevel");
        GameManager.Instance.AddScore(1);
        Assert.Contains("AchievementText: Upgrade Fire Speed To 30 BPS", Play.Screen);
        // The popups queue, so each later text is awaited for up to 600 frames.
        Assert.True(Play.Until(() => Play.Screen.Contains("AchievementText: Reach 50 Levels"), 600));
        Assert.True(Play.Until(() => Play.Screen.Contains("AchievementText: Score 1,000 Points In One Game"), 600));
        Assert.Equal(1, PlayerPrefs.GetInt("Reach50Levels"));
        Assert.Equal(0, PlayerPrefs.GetInt("UpgradeFireSpeedTo50BPS"));

        // A marker 24 hours old with 6 days counted unlocks both the next-day and the seven-day
        // achievements at start.
        Play.Boot(Play.HoursAgo("consecutiveDateMarker", 24), "numberOfConsecutiveDaysPlayed int 6");
        AchievementManager achievements = GameManager.Instance.achievementManager;
        Assert.True(achievements.IsUnlocked(EAchievementType.PlayTomorrow));
        Assert.True(achievements.IsUnlocked(EAchievementType.Play7ConsecutiveDays));
    }

    [Fact]
    public void OfflineEarningsAreCappedAtFourHoursAndNeedFiveMinutesAway()
    {
        // Ten hours away with multiplier 1.5 earns +1200, the four-hour cap of the test name. With
        // the viewer skipping the ad, CollectDouble leaves 1500 coins.
        Play.Boot(Play.HoursAgo("lastActiveTime", 10), "offlineEarningMultiplier float 1.5");
        Play.Do("focus on");
        Assert.Contains("AwayEarnings: +1200", Play.Screen);
        AppodealAds.Unity.Api.Appodeal.viewerSkips = true;
        Play.Do("click CollectDouble");
        Play.Frames(1);
        Assert.Equal(1500, Play.Data.coins);

        // 0.05 hours is 3 minutes, under the five-minute minimum, so no popup appears.
        Play.Boot(Play.HoursAgo("lastActiveTime", 0.05));
        Play.Do("focus on");
        Assert.Null(Play.Active("AwayRewards"));

        // Two hours away but with multiplier 0, so nothing is offered.
        Play.Boot(Play.HoursAgo("lastActiveTime", 2), "offlineEarningMultiplier float 0");
        Play.Do("focus on");
        Assert.Null(Play.Active("AwayRewards"));
    }

    [Fact]
    public void PausingAgainDuringTheRampKeepsTheGamePaused()
    {
        Play.Boot();
        Play.Do("click Play");
        // The second Pause click lands during the resume ramp, and the third, three frames on,
        // must still leave time stopped after 30 frames.
        Play.Do("click Pause");
        Play.Do("click Pause");
        Play.Frames(3);
        Play.Do("click Pause");
        Play.Frames(30);
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void APooledCoinStartsFromRestWhenReused()
    {
        Play.Boot();
        Play.StartLevel();
        // The coin is given a leftover velocity and then deactivated, so the next Spawn reuses the
        // same object and must replace (5, -5) with its start velocity of (2, 3).
        CoinController coin = CoinController.Spawn(new Vector2(0, 300), 1, Vector3.zero);
        coin.GetComponent<Rigidbody2D>().velocity = new Vector2(5, -5);
        coin.gameObject.SetActive(false);
        CoinController reused = CoinController.Spawn(new Vector2(100, 150), 2, Vector3.zero);
        Assert.Same(coin, reused);
        Assert.Equal(new Vector2(2, 3), reused.GetComponent<Rigidbody2D>().velocity);
    }
}
