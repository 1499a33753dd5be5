/*
 * Keeps a set of unlocked achievements, loads it from PlayerPrefs on Awake, and then listens to
 * progress events from PersistantData and GameManager. Each handler compares the count it
 * receives, or the current score, against fixed thresholds and calls Unlock for every threshold
 * reached that is still locked. Unlock sets the flag, writes it back under the achievement's enum
 * name, and starts a ShowPopup coroutine. That coroutine waits until the shared popup is free,
 * then fills it in and shows it. IsUnlocked is the public query over the same flags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AchievementManager : MonoBehaviour
{
    [SerializeField] AchievementPopup achievementPopup = null;
    [SerializeField] Sprite defaultAchivementSprite = null;

    /// <summary>
    /// One flag per EAchievementType, indexed by the enum's integer value, so every achievement
    /// value must be below 22 or IsUnlocked and Unlock throw an IndexOutOfRangeException.
    /// </summary>
    bool[] achievementsUnlocked = new bool[22];

    void Awake ()
    {
        // Saved flags are loaded before any handler is subscribed, so thresholds earned in an
        // earlier session already read as unlocked and do not pop up again.
        ReadAchievements();

        // Event Handles
        PersistantData.Instance.OnConsecutiveDaysUpdated += OnConsecutiveDaysUpdated;
        PersistantData.Instance.OnGamesPlayedUpdated += OnGamesPlayedUpdated;
        PersistantData.Instance.OnFireSpeedUpgraded += OnFireSpeedUpgraded;
        PersistantData.Instance.OnBallBlasted += OnBallBlasted;
        PersistantData.Instance.OnPassedLevel += OnPassedLevel;
        GameManager.Instance.OnScoreUpdated += OnScoreUpdated;

        // The streak is counted when PersistantData first loads, before any handler is subscribed,
        // so the best streak so far is checked here.
        OnConsecutiveDaysUpdated(PersistantData.Instance.GetMaxConsecutiveDaysPlayed());
    }

    /// <summary>
    /// Detaches every handler added in Awake, so the PersistantData and GameManager instances stop
    /// calling into this component once it is destroyed.
    /// </summary>
    void OnDestroy()
    {
        // Event Handles
        PersistantData.Instance.OnConsecutiveDaysUpdated -= OnConsecutiveDaysUpdated;
        PersistantData.Instance.OnGamesPlayedUpdated -= OnGamesPlayedUpdated;
        PersistantData.Instance.OnFireSpeedUpgraded -= OnFireSpeedUpgraded;
        PersistantData.Instance.OnBallBlasted -= OnBallBlasted;
        PersistantData.Instance.OnPassedLevel -= OnPassedLevel;
        GameManager.Instance.OnScoreUpdated -= OnScoreUpdated;
    }

    /// <summary>
    /// Reads only the in-memory flags; they match PlayerPrefs because ReadAchievements fills them
    /// and Unlock updates both together.
    /// </summary>
    public bool IsUnlocked (EAchievementType type)
    {
        return achievementsUnlocked[((int)type)];
    }

    void OnConsecutiveDaysUpdated(int numDays)
    {
        // Thresholds are checked independently, so one call can unlock several: a streak of 7 with
        // none unlocked unlocks all three, and their popups then show one at a time.
        if (IsUnlocked(EAchievementType.PlayTomorrow) == false && numDays >= 2)
        {
            Unlock(EAchievementType.PlayTomorrow);
        }

        if (IsUnlocked(EAchievementType.Play3ConsecutiveDays) == false && numDays >= 3)
        {
            Unlock(EAchievementType.Play3ConsecutiveDays);
        }

        if (IsUnlocked(EAchievementType.Play7ConsecutiveDays) == false && numDays >= 7)
        {
            Unlock(EAchievementType.Play7ConsecutiveDays);
        }
    }

    void OnGamesPlayedUpdated (int numGames)
    {
        // Each IsUnlocked guard makes repeated events harmless: once Play5Games is set, later
        // counts of 6, 7 and so on skip its Unlock and its popup.
        if (IsUnlocked(EAchievementType.Play5Games) == false && numGames >= 5)
        {
            Unlock(EAchievementType.Play5Games);
        }

        if (IsUnlocked(EAchievementType.Play25Games) == false && numGames >= 25)
        {
            Unlock(EAchievementType.Play25Games);
        }

        if (IsUnlocked(EAchievementType.Play100Games) == false && numGames >= 100)
        {
            Unlock(EAchievementType.Play100Games);
        }
    }

    void OnFireSpeedUpgraded (float bulletsPerSecond)
    {
        // Fire speed arrives as bullets per second; 55.0 passes the 30 and 50 checks but not the
        // 100 one.
        if (IsUnlocked(EAchievementType.UpgradeFireSpeedTo30BPS) == false && bulletsPerSecond >= 30.0f)
        {
            Unlock(EAchievementType.UpgradeFireSpeedTo30BPS);
        }

        if (IsUnlocked(EAchievementType.UpgradeFireSpeedTo50BPS) == false && bulletsPerSecond >= 50.0f)
        {
            Unlock(EAchievementType.UpgradeFireSpeedTo50BPS);
        }
        if (IsUnlocked(EAchievementType.UpgradeFireSpeedTo100BPS) == false && bulletsPerSecond >= 100.0f)
        {
            Unlock(EAchievementType.UpgradeFireSpeedTo100BPS);
        }
    }

    void OnBallBlasted(int numberOfBallsBlasted)
    {
        if (IsUnlocked(EAchievementType.Blast100Balls) == false && numberOfBallsBlasted >= 100)
        {
            Unlock(EAchievementType.Blast100Balls);
        }

        if (IsUnlocked(EAchievementType.Blast500Balls) == false && numberOfBallsBlasted >= 500)
        {
            Unlock(EAchievementType.Blast500Balls);
        }

        if (IsUnlocked(EAchievementType.Blast1000Balls) == false && numberOfBallsBlasted >= 1000)
        {
            Unlock(EAchievementType.Blast1000Balls);
        }

        if (IsUnlocked(EAchievementType.Blast5000Balls) == false && numberOfBallsBlasted >= 5000)
        {
            Unlock(EAchievementType.Blast5000Balls);
        }
    }

    /// <summary>
    /// Compares the level number passed in, so reaching level 120 unlocks Reach50Levels and
    /// Reach100Levels if either is still locked.
    /// </summary>
    void OnPassedLevel (int currentLevel)
    {
        if (IsUnlocked(EAchievementType.Reach50Levels) == false && currentLevel >= 50)
        {
            Unlock(EAchievementType.Reach50Levels);
        }

        if (IsUnlocked(EAchievementType.Reach100Levels) == false && currentLevel >= 100)
        {
            Unlock(EAchievementType.Reach100Levels);
        }

        if (IsUnlocked(EAchievementType.Reach500Levels) == false && currentLevel >= 500)
        {
            Unlock(EAchievementType.Reach500Levels);
        }

        if (IsUnlocked(EAchievementType.Reach1000Levels) == false && currentLevel >= 1000)
        {
            Unlock(EAchievementType.Reach1000Levels);
        }
    }

    void OnScoreUpdated()
    {
        // The score event carries no value, so the current score is read from GameManager, and the
        // thresholds apply to whatever that score is when the event fires.
        int score = GameManager.Instance.Score;

        if (IsUnlocked(EAchievementType.Score1000PointsInOneGame) == false && score >= 1000.0f)
        {
            Unlock(EAchievementType.Score1000PointsInOneGame);
        }

        if (IsUnlocked(EAchievementType.Score25000PointsInOneGame) == false && score >= 25000.0f)
        {
            Unlock(EAchievementType.Score25000PointsInOneGame);
        }

        if (IsUnlocked(EAchievementType.Score100000PointsInOneGame) == false && score >= 100000.0f)
        {
            Unlock(EAchievementType.Score100000PointsInOneGame);
        }
    }

    /// <summary>
    /// The install achievement is marked through PlayerPrefs directly rather than through Unlock,
    /// so it never raises a popup.
    /// </summary>
    void ReadAchievements()
    {
        // This is always achieved because we have an achievement for install.
        PlayerPrefs.SetInt(EAchievementType.InstallBouncyBallBlast.ToString(), 1);

        // Keys are the enum member names, so renaming a member means its saved flag is no longer
        // found and it starts locked again.
        for (int i = 0; i < achievementsUnlocked.Length; ++i)
        {
            EAchievementType type = (EAchievementType)i;
            // A missing key yields the default 0, so a new player starts with every flag false
            // except the install entry written just above; only a stored 1 counts as unlocked.
            achievementsUnlocked[i] = PlayerPrefs.GetInt(type.ToString(), 0) == 1 ? true : false;
        }
    }

    void Unlock (EAchievementType type)
    {
        // Memory and storage are updated before the popup starts, so a second event in the same
        // frame already sees the flag and cannot unlock it twice.
        achievementsUnlocked[((int)type)] = true;
        PlayerPrefs.SetInt(type.ToString(), 1);

        // Picks the popup caption for each type; a type without a case here is still recorded and
        // saved but shows nothing.
        switch (type)
        {
            case EAchievementType.InstallBouncyBallBlast:
                StartCoroutine(ShowPopup(type, "Install BouncyBall Blast"));
                break;
            case EAchievementType.Play5Games:
                StartCoroutine(ShowPopup(type, "Play 5 Games"));
                break;
            case EAchievementType.Play25Games:
                StartCoroutine(ShowPopup(type, "Play 25 Games"));
                break;
            case EAchievementType.Play100Games:
                StartCoroutine(ShowPopup(type, "Play 100 Games"));
                break;
            case EAchievementType.UpgradeFireSpeedTo30BPS:
                StartCoroutine(ShowPopup(type, "Upgrade Fire Speed To 30 BPS"));
                break;
            case EAchievementType.UpgradeFireSpeedTo50BPS:
                StartCoroutine(ShowPopup(type, "Upgrade Fire Speed To 50 BPS"));
                break;
            case EAchievementType.UpgradeFireSpeedTo100BPS:
                StartCoroutine(ShowPopup(type, "Upgrade Fire Speed To 100 BPS"));
                break;
            case EAchievementType.Blast100Balls:
                StartCoroutine(ShowPopup(type, "Blast 100 Balls"));
                break;
            case EAchievementType.Blast500Balls:
                StartCoroutine(ShowPopup(type, "Blast 500 Balls"));
                break;
            case EAchievementType.Blast1000Balls:
                StartCoroutine(ShowPopup(type, "Blast 1000 Balls"));
                break;
            case EAchievementType.Blast5000Balls:
                StartCoroutine(ShowPopup(type, "Blast 5000 Balls"));
                break;
            case EAchievementType.PlayTomorrow:
                StartCoroutine(ShowPopup(type, "Play Tomorrow"));
                break;
            case EAchievementType.Play3ConsecutiveDays:
                StartCoroutine(ShowPopup(type, "Play 3 Consecutive Days"));
                break;
            case EAchievementType.Play7ConsecutiveDays:
                StartCoroutine(ShowPopup(type, "Play 7 Consecutive Days"));
                break;
            case EAchievementType.Reach50Levels:
                StartCoroutine(ShowPopup(type, "Reach 50 Levels"));
                break;
            case EAchievementType.Reach100Levels:
                StartCoroutine(ShowPopup(type, "Reach 100 Levels"));
                break;
            case EAchievementType.Reach500Levels:
                StartCoroutine(ShowPopup(type, "Reach 500 Levels"));
                break;
            case EAchievementType.Reach1000Levels:
                StartCoroutine(ShowPopup(type, "Reach 1000 Levels"));
                break;
            case EAchievementType.Get10Cannons:
                StartCoroutine(ShowPopup(type, "Get 10 Cannons"));
                break;
            case EAchievementType.Score1000PointsInOneGame:
                StartCoroutine(ShowPopup(type, "Score 1,000 Points In One Game"));
                break;
            case EAchievementType.Score25000PointsInOneGame:
                StartCoroutine(ShowPopup(type, "Score 25,000 Points In One Game"));
                break;
            case EAchievementType.Score100000PointsInOneGame:
                StartCoroutine(ShowPopup(type, "Score 100,000 Points In One Game"));
                break;
        }
    }

    /// <summary>
    /// Several of these may run at once after a multi-threshold event. Each polls every 0.1 seconds
    /// while the popup component is active and enabled, so captions appear one at a time. The first
    /// one shows at once if the popup is free.
    /// </summary>
    IEnumerator ShowPopup (EAchievementType type, string text)
    {
        while (achievementPopup.isActiveAndEnabled)
        {
            yield return new WaitForSeconds(0.1f);
        }

        achievementPopup.unlockedIcon.sprite = GameManager.Instance.GetAchievementIcon(type);

        // GameManager may have no icon for this type; the serialized default sprite is used then.
        if (achievementPopup.unlockedIcon.sprite == null)
        {
            achievementPopup.unlockedIcon.sprite = defaultAchivementSprite;
        }

        achievementPopup.achievementText.text = text;
        // Activating the popup is what keeps the other waiting coroutines looping until it is
        // hidden again.
        achievementPopup.gameObject.SetActive(true);
    }

}
