/*
 * Plays the game from start to finish through the Play helper. Each test boots from saved
 * preferences, given as "key type value" lines in the form PlayerPrefs reads, then steps frames
 * and sends commands such as clicks, pointer presses and releases, drags and focus changes. It
 * then checks the text of Play.Screen, the progress in Play.Data, PlayerPrefs and the objects
 * Engine.Live returns. Every Play.Until result is asserted true, so the awaited state has to come,
 * within the limit passed as its second argument where one is given. Tests that call Boot again or
 * Restart depend on what was saved before that call.
 */
using System.Linq;
using AppodealAds.Unity.Api;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>One test a job of ../shared/JOBS.md, played from the start as a player would.</summary>
public class JobTests
{
    [Fact]
    public void Start_OpensTheGameSceneWithAnUnlockedBackgroundAndKeepsTheAdManager()
    {
        Play.Boot();
        Assert.Contains("LevelText: Level 1", Play.Screen);
        Assert.Equal(new[] { "Background0" }, Engine.Live<Unlockable>().Where(u => u.gameObject.activeSelf).Select(u => u.name));
        AdManager adManager = AdManager.Instance;

        // Reloading the scene must keep the same AdManager instance and leave only one live. The
        // single "Appodeal: initialized" line shows the SDK was not initialised again.
        GameManager.Instance.ReloadMainScene();
        Play.Frames(3);
        Assert.True(adManager == AdManager.Instance);
        Assert.Single(Engine.Live<AdManager>());
        Assert.Equal(1, Play.Count("Appodeal: initialized"));
    }

    [Fact]
    public void Play_StartsTheLevelClosesTheTitleAndShowsTheBanner()
    {
        Play.Boot();
        Play.Frames(60);
        Play.Do("click Play");
        Assert.NotNull(Play.Active("LevelManager"));
        Assert.NotNull(Play.Active("HUD"));
        Play.Frames(60);
        Assert.Null(Play.Active("Title"));
        // Once the title has closed, the camera must be back at height 0.
        Assert.Equal(0f, Camera.main.transform.position.y);
        Assert.Contains("(banner ad)", Play.Screen);

        // A second Boot with adsDisabled saved hides the remove-ads button from the start, and no
        // banner appears after Play.
        Play.Boot("adsDisabled int 1");
        Assert.DoesNotContain("[RemoveAds]", Play.Screen);
        Play.Do("click Play");
        Play.Frames(60);
        Assert.DoesNotContain("(banner ad)", Play.Screen);
    }

    [Fact]
    public void ALevel_SpawnsScaledBallsThatTheCannonShootsAndSplitsIntoCoins()
    {
        Play.Boot();
        Play.Do("click Play");
        // A pointer at x 9 is beyond the cannon's reach, so the cannon stops at 2.5, as the next
        // assert checks.
        Play.Do("press 9");
        Play.Frames(30);
        Transform cannon = GameManager.Instance.cannonRef.transform;
        Assert.Equal(2.5f, cannon.position.x);
        Assert.Equal(3, Engine.Live<Bullet>().Count(b => b.gameObject.activeInHierarchy));
        // While the pointer is over the UI, the press at -2.5 must not move the cannon, so its x
        // is still 2.5 five frames later.
        UnityEngine.EventSystems.EventSystem.current.pointerOverUI = true;
        Play.Do("press -2.5");
        Play.Frames(5);
        Assert.Equal(2.5f, cannon.position.x);
        UnityEngine.EventSystems.EventSystem.current.pointerOverUI = false;
        Play.Do("release");

        Assert.True(Play.Until(() => Play.Balls.Length > 0));
        BallController ball = Play.Balls[0];
        // A ball's starting hit count equals the level's hitPointMultiplier, and on a new game its
        // label reads 2.
        float hitPoints = GameManager.Instance.levelManagerRef.hitPointMultiplier;
        Assert.Equal(hitPoints, ball.HitCount);
        Assert.Contains("BallLabel: 2", Play.Screen);
        Color fullColor = ball.GetComponent<SpriteRenderer>().color;
        // Clearing the level scores 2, the best score follows it, the ball's colour has moved away
        // from its full colour, and coins worth 1 and 2 are left.
        Assert.True(Play.ClearLevel());
        Assert.Equal(2, GameManager.Instance.Score);
        Assert.Equal(2, Play.Data.GetBestScore());
        Assert.NotEqual(fullColor, ball.GetComponent<SpriteRenderer>().color);
        Assert.Equal(new[] { 1, 2 }, Engine.Live<CoinController>().Where(c => c.gameObject.activeSelf).Select(c => c.coinValue));
        Assert.Contains("ProgressBar: 100%", Play.Screen);
        Assert.Contains("ThisLevel: 1", Play.Screen);
        Assert.Contains("NextLevel: 2", Play.Screen);
    }

    [Fact]
    public void ALevel_BallsBounceOnTheFloorToTheirLevelsHeight()
    {
        // With level 2 saved, the ball's first upward speed after it falls below -2 must be
        // exactly 9.
        Play.Boot("currentLevel int 2");
        Play.Do("click Play");
        Play.Do("press -2.5");
        Play.Frames(12);
        Play.Do("release");
        Assert.True(Play.Until(() => Play.Balls.Length > 0));
        Rigidbody2D body = Play.Balls[0].GetComponent<Rigidbody2D>();
        Assert.True(Play.Until(() => body.velocity.y > 0f && body.position.y < -2f));
        Assert.Equal(9f, body.velocity.y);
    }

    [Fact]
    public void Coins_TheCannonCollectsThemWithTextAndAnEffect()
    {
        Play.Boot();
        Play.StartLevel();
        Assert.True(Play.ClearLevel());
        Assert.True(Play.ChaseCoins(1));
        // Coins start at 300 and one collected coin is worth 1 or 2, so the total is 301 or 302,
        // and the label shows the gain over 300.
        Assert.True(Play.Data.coins == 301 || Play.Data.coins == 302);
        Assert.Contains("CoinTextLabel: " + (Play.Data.coins - 300), Play.Screen);
        Assert.NotNull(Play.Active("CoinPickup"));
    }

    [Fact]
    public void LevelCleared_CountsTheWinShowsTheScreenAndReloads()
    {
        Play.Boot();
        Play.StartLevel();
        Assert.True(Play.ClearLevel());
        Assert.Equal(1, Play.Data.currentLevel);
        Assert.Equal(1, Play.Data.consecutiveWins);
        // After one win the saved multiplier is 2.2. It is compared to four decimal places because
        // float arithmetic may not hit 2.2 exactly.
        Assert.Equal(2.2f, Play.Data.hitPointMultiplier, 4);
        Assert.Equal(1, Play.Data.GetGamesPlayed());
        Play.Frames(2);
        Assert.Contains("LevelClearedText: Level 1 Cleared!", Play.Screen);
        // The tap prompt is still hidden two frames in, and it appears 60 frames later.
        Assert.DoesNotContain("[TapToContinue]", Play.Screen);
        Play.Frames(60);
        Assert.Contains("[TapToContinue]", Play.Screen);
        Assert.NotNull(Play.Active("Firework0"));

        Assert.True(Play.Until(() => Play.Active("Play") != null, 300));
        Play.Frames(1);
        Assert.Contains("LevelText: Level 2", Play.Screen);
        // No interstitial ad follows the first cleared level.
        Assert.Equal(0, Play.Count("interstitial"));
    }

    [Fact]
    public void LevelFailed_FreezesPlayBehindTheNotClearedScreen()
    {
        // A multiplier of 50 keeps the ball from being cleared, and the loop presses at the ball's
        // x every frame until GameOver turns true.
        Play.Boot("hitPointMultiplier float 50");
        BallController ball = Play.StartLevel();
        Assert.True(Play.Until(() =>
        {
            Play.Do("press " + ball.transform.position.x.ToString(System.Globalization.CultureInfo.InvariantCulture));
            return GameManager.Instance.GameOver;
        }));
        // Time freezes at scale 0 on failure and is back at 1 sixty frames later, while the
        // not-cleared screen stays up.
        Assert.Equal(0f, Time.timeScale);
        Assert.NotNull(Play.Active("RedSprite"));
        Assert.Equal(1, Play.Data.consecutiveLosses);
        Play.Frames(2);
        Assert.Contains("Score: " + GameManager.Instance.Score, Play.Screen);
        // With no earlier games, the best score equals this round's score.
        Assert.Contains("BestScore: Best Score: " + GameManager.Instance.Score, Play.Screen);
        Assert.Contains("PercentComplete: 0% Complete", Play.Screen);
        Play.Frames(60);
        Assert.Equal(1f, Time.timeScale);

        Play.Do("click Continue");
        Assert.True(Play.Until(() => Play.Active("Play") != null, 300));
        Play.Frames(1);
        Assert.Contains("LevelText: Level 1", Play.Screen);
    }

    [Fact]
    public void CoinBonus_TheAdGivesFourTimesTheRoundsCoins()
    {
        Play.Boot();
        Play.StartLevel();
        Assert.True(Play.ClearLevel());
        // Three coins are collected, so 300 + 3 = 303, and the bonus screen offers 4 × 3 = 12.
        Assert.True(Play.ChaseCoins(3));
        Assert.True(Play.Until(() => Play.Active("CoinBonus") != null, 300));
        Assert.Contains("BonusEarnings: +3", Play.Screen);
        Assert.Contains("WatchAdCoins: 12", Play.Screen);

        Play.Do("click WatchAd");
        Play.Frames(1);
        // Watching the ad gives 303 + 12 = 315, and afterwards every CollectCoin ends at an x
        // scale of 0.
        Assert.Equal(315, Play.Data.coins);
        Assert.True(Play.Until(() => Play.Active("CoinBonus") == null, 300));
        Assert.All(Engine.Live<CollectCoin>(), coin => Assert.Equal(0f, coin.transform.localScale.x));
        Assert.True(Play.Until(() => Play.Active("Play") != null, 300));
    }

    [Fact]
    public void Upgrades_EachTabSellsItsUpgradeWhileTheCoinsCoverIt()
    {
        // With 160 coins, fire speed costs 55 and leaves 105. The fire power and coin upgrades
        // together spend exactly 105, so at 0 coins offline earnings can't be pressed.
        Play.Boot("coins int 160");
        Assert.Contains("FireSpeed: 6 BPS", Play.Screen);
        Assert.Contains("FireSpeedCost: 55", Play.Screen);
        Play.Do("click UpgradeFireSpeed");
        Play.Frames(1);
        Assert.Equal(105, Play.Data.coins);
        Assert.NotNull(Play.Active("Upgrade"));
        Play.Do("click UpgradeFirePower");
        Play.Do("click UpgradeCoins");
        Play.Frames(1);
        Assert.Equal(0, Play.Data.coins);
        Assert.Equal("UpgradeOfflineEarnings can't be pressed", Play.Do("click UpgradeOfflineEarnings"));
        Assert.Contains("[UpgradeOfflineEarnings] (can't be pressed)", Play.Screen);

        // After a restart each bought upgrade shows one step up: 6 to 7 BPS, fire power 120% and
        // coins 110%. Offline earnings, never bought, stays at 100%.
        Play.Restart();
        Assert.Contains("FireSpeed: 7 BPS", Play.Screen);
        Assert.Contains("FirePower: 120%", Play.Screen);
        Assert.Contains("Coins: 110%", Play.Screen);
        Assert.Contains("CoinsCost: 55", Play.Screen);
        Assert.Contains("OfflineEarnings: 100%", Play.Screen);
    }

    [Fact]
    public void OfflineEarnings_OffersTheHoursAwayOnReturn()
    {
        // Two hours away at 100% offline earnings gives +400. Doubling offers 800, and collecting
        // it gives 300 + 800 = 1100.
        Play.Boot(Play.HoursAgo("lastActiveTime", 2));
        Play.Do("focus on");
        Play.Frames(1);
        Assert.Contains("AwayEarnings: +400", Play.Screen);
        Assert.Contains("DoubleCoins: 800", Play.Screen);
        Play.Do("click CollectDouble");
        Play.Frames(1);
        Assert.Equal(1100, Play.Data.coins);
        Play.Frames(30);
        Assert.Null(Play.Active("AwayRewards"));

        // Losing and regaining focus straight away must not offer the away rewards again.
        Play.Do("focus off");
        Play.Do("focus on");
        Assert.Null(Play.Active("AwayRewards"));
    }

    [Fact]
    public void Achievements_UnlockAtThresholdsAndPopUpOneAfterAnother()
    {
        // Four saved games plus this win make 5, and 99 blasted balls plus this level's balls make
        // 100. Two achievements unlock and pop up one after the other, Blast 100 Balls first.
        Play.Boot("gamesPlayed int 4", "numberOfBallBlasted int 99");
        Play.StartLevel();
        Assert.True(Play.ClearLevel());
        Assert.Contains("AchievementText: Blast 100 Balls", Play.Screen);
        Assert.True(Play.Until(() => Play.Screen.Contains("AchievementText: Play 5 Games"), 600));
        Assert.True(Play.Until(() => Play.Active("AchievementPopup") == null, 600));

        Play.Restart();
        AchievementManager achievements = GameManager.Instance.achievementManager;
        // Both unlocks survive a restart, while Play 25 Games, which was not reached, stays
        // locked.
        Assert.True(achievements.IsUnlocked(EAchievementType.Blast100Balls));
        Assert.True(achievements.IsUnlocked(EAchievementType.Play5Games));
        Assert.False(achievements.IsUnlocked(EAchievementType.Play25Games));
    }

    [Fact]
    public void AchievementsScreen_ShowsEntriesAndFillsThePage()
    {
        // With 5 games played and Play5Games saved, 2 of 22 are unlocked. The second entry, Play
        // 25 Games, reads 5 / 25 = 20%.
        Play.Boot("gamesPlayed int 5", "Play5Games int 1");
        Play.Do("click Achievements");
        Play.Frames(1);
        Assert.Contains("UnlockCount: 2/22", Play.Screen);
        Assert.Null(Play.Active("Entry1Lock"));
        Assert.NotNull(Play.Active("Entry2Lock"));
        Assert.Contains("Entry2Bar: 20%", Play.Screen);

        Play.Do("click Entry1");
        Play.Frames(60);
        Assert.Contains("PageDescription: Play 5 Games", Play.Screen);
        Assert.Contains("PageProgress: 5/5", Play.Screen);
        Assert.NotNull(Play.Active("PagePreview"));
        // Opening the Play 5 Games page shows its preview, and Background1 becomes the only active
        // unlockable.
        Assert.Equal(new[] { "Background1" }, Engine.Live<Unlockable>().Where(u => u.gameObject.activeSelf).Select(u => u.name));

        // A drag of -380 turns to the next page, which hides the preview, and after 120 frames the
        // panel rests at -800.
        Play.Do("drag AchievementList -380");
        Assert.Contains("PageDescription: Play 25 Games", Play.Screen);
        Assert.Null(Play.Active("PagePreview"));
        Play.Frames(120);
        Assert.Equal(-800f, GameObject.Find("Panel").GetComponent<RectTransform>().anchoredPosition.x);

        Play.Restart();
        Play.Do("click Achievements");
        Play.Frames(1);
        // The page last shown comes back after a restart.
        Assert.Contains("PageDescription: Play 25 Games", Play.Screen);
    }

    [Fact]
    public void Pause_StopsTimeAndResumeRampsItBack()
    {
        Play.Boot();
        Play.Do("click Play");
        Play.Do("click Pause");
        Assert.Equal(0f, Time.timeScale);
        Play.Do("click Pause");
        // Resuming sets the time scale to a small value between 0.01 and 0.2, and it reaches 1
        // within 30 frames.
        Assert.InRange(Time.timeScale, 0.01f, 0.2f);
        Play.Frames(30);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void Ads_TheRewardedVideoGivesAHundredCoins()
    {
        Play.Boot();
        Play.Do("click FreeCoins");
        Play.Frames(1);
        // The rewarded video adds 100 coins, so 300 + 100 = 400.
        Assert.Equal(400, Play.Data.coins);
        Assert.Equal(1, Play.Count("rewarded video shown"));

        Transform freeCoins = Play.Active("FreeCoins").transform;
        // The button starts pulsing, and once it has been switched off and on again, its scale
        // must stay fixed for 30 frames.
        Assert.True(Play.Until(() => freeCoins.localScale.x != 1f, 120));
        Play.Frames(5);
        freeCoins.gameObject.SetActive(false);
        freeCoins.gameObject.SetActive(true);
        Vector3 scale = freeCoins.localScale;
        Play.Frames(30);
        Assert.Equal(scale, freeCoins.localScale);
    }

    [Fact]
    public void RemoveAds_OnlyAPurchaseOrADuplicateRemovesAds()
    {
        Play.Boot();
        // The store stub answers PaymentDeclined by default, so this first purchase fails and the
        // button stays.
        Play.Do("click RemoveAds");
        Assert.Contains("[RemoveAds]", Play.Screen);

        // A DuplicateTransaction failure counts as already bought, so the button goes and is still
        // gone after a restart.
        IAPButton.SetStoreAnswerForTest(PurchaseFailureReason.DuplicateTransaction);
        Play.Do("click RemoveAds");
        Assert.DoesNotContain("[RemoveAds]", Play.Screen);
        Play.Restart();
        Assert.DoesNotContain("[RemoveAds]", Play.Screen);

        Play.Boot();
        // After a fresh Boot, a paid answer disables ads.
        IAPButton.SetStoreAnswerForTest(null);
        Play.Do("click RemoveAds");
        Assert.True(GameManager.Instance.AreAdsDiabled());
    }

    [Fact]
    public void RatingPrompt_ShowsOnTheThirdLoadAfterThreeWinsAtMostOnceIn16Hours()
    {
        Play.Boot("currentLevel int 5", "consecutiveWins int 3");
        // In one session of four loads, only the third shows the prompt.
        for (int load = 1; load <= 4; load++)
        {
            Assert.Equal(load == 3, Play.Active("RatingPrompt") != null);
            GameManager.Instance.ReloadMainScene();
            Play.Frames(2);
        }
        // The restart is load 1 and the two reloads make load 3 again, but the prompt was shown
        // less than 16 hours ago, so it stays hidden.
        Play.Restart();
        Play.Frames(2);
        GameManager.Instance.ReloadMainScene();
        Play.Frames(2);
        GameManager.Instance.ReloadMainScene();
        Play.Frames(2);
        Assert.Null(Play.Active("RatingPrompt"));
    }

    [Fact]
    public void DaysInARow_CountedWhenProgressIsFirstRead()
    {
        // A day marker 24 hours old makes this a new day in a row. The count goes from 2 to 3, the
        // maximum follows, and Play3ConsecutiveDays unlocks at boot.
        Play.Boot(Play.HoursAgo("consecutiveDateMarker", 24), "numberOfConsecutiveDaysPlayed int 2");
        Assert.Equal(3, PlayerPrefs.GetInt("numberOfConsecutiveDaysPlayed"));
        Assert.Equal(3, PlayerPrefs.GetInt("maxNumberOfConsecutiveDaysPlayed"));
        Assert.Contains("AchievementText: Play Tomorrow", Play.Screen);
        Assert.True(GameManager.Instance.achievementManager.IsUnlocked(EAchievementType.Play3ConsecutiveDays));
    }

    [Fact]
    public void ProgressKept_SurvivesARestartUntilReset()
    {
        Play.Boot();
        // AddCoins adds 1000, taking 300 to 1300, and SkipLevel counts as a win. The quit leaves
        // lastActiveTime saved for the restart.
        Play.Do("click AddCoins");
        Play.Do("click SkipLevel");
        Play.Do("quit");
        Play.Restart();
        Assert.Equal(1300, Play.Data.coins);
        Assert.Equal(1, Play.Data.consecutiveWins);
        Assert.Contains("LevelText: Level 2", Play.Screen);
        Assert.True(PlayerPrefs.HasKey("lastActiveTime"));

        // Resetting brings back the starting 300 coins and level 1.
        Play.Do("click ResetProgress");
        Play.Frames(2);
        Assert.Equal(300, Play.Data.coins);
        Assert.Contains("LevelText: Level 1", Play.Screen);
    }
}
