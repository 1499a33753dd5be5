/*
 * Runs the scene's game flow as a singleton reached through Instance. At Start it shows one
 * unlocked background. It then switches between play, the level-cleared screen and the
 * level-not-cleared screen, and handles pause by ramping Time.timeScale back up in coroutines.
 * Coins, upgrades and score go to the PersistantData singleton, which outlives the scene; this
 * object subscribes to its coin event to count coinsThisRound and unsubscribes in OnDestroy. Ads
 * go through AdManager unless a PlayerPrefs flag from the ad-removal purchase is set. Focus and
 * quit events store activity times, so returning after five minutes opens the away-rewards dialog.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;

public class GameManager : MonoBehaviour
{
    public LevelManager levelManagerRef;

    public Cannon cannonRef;
    public GameObject[] levelBackgrounds;

    public ObjectID floorObjectID;

    public GameObject levelNotClearedScreen;
    public GameObject levelClearedScreen;
    public GameObject awayRewardsDialogBox;
    public GameObject coinBonusScreen;
    public GameObject adsButton;    
    public GameObject ratingScreen;
    public DialogBoxCloser hudDialogBoxCloser;

    public Transform leftSpawnPoint;
    public Transform rightSpawnPoint;

    public float[] ballScale;
    public float[] ballBounceVelocity;

    public Material[] materials;
    public Color[] ballColors;

    [SerializeField]
    GameObject[] fireworks;

    public List<Unlockable> levelUnlockables = new List<Unlockable>();

    /// <summary>
    /// Every resume path (the unpause ramp, PauseThenResume and ReloadMainScene) restores
    /// Time.timeScale to this shared value, so changing it changes normal game speed everywhere.
    /// </summary>
    public static float GAME_TIME_SCALE = 1f;
    public delegate void ScoreUpdatedDelegate();
    public ScoreUpdatedDelegate OnScoreUpdated;
    public float unPauseSpeed = 3f;

    #region singlelton
    private static GameManager instance;
    /// <summary>
    /// Static, so it survives scene reloads and counts every Awake in the session;
    /// ShouldShowAppRating needs it above 2, meaning the scene has loaded at least three times.
    /// </summary>
    public static int instanceCtr = 0;
    #endregion

    public static GameManager Instance { get { return instance; } }
    public AdManager adManager { get { return AdManager.Instance; } }
    public AchievementManager achievementManager { get; set; }
    public BallManager ballManager { get; set; }
    public int Score { get; set; }
    public bool Paused { get; set; }

    public bool GameOver { get; set; }
    public float RemainderCoins { get; set; }
    public int coinsThisRound { get; set; }
    public bool dontShowNextAd { get; set; }

    private void Awake()
    {
        // Each scene load overwrites instance with the new object, so Instance points at the
        // object whose Awake ran last.
        instance = this;
        instanceCtr++;

        // These components must sit on the same GameObject; Start relies on achievementManager
        // being set here first.
        achievementManager = GetComponent<AchievementManager>();
        ballManager = GetComponent<BallManager>();

        Paused = false;
        GameOver = false;
        Time.timeScale = GAME_TIME_SCALE;

        if (AreAdsDiabled())
        {
            adsButton.SetActive(false);
        }
    }
    private void Start()
    {
        List<GameObject> unlockedBackgrounds = new List<GameObject>();

        // Every background is hidden. Only those carrying an Unlockable are recorded in
        // levelUnlockables, and of those only ones whose achievement is unlocked can be chosen.
        for (int i = 0; i < levelBackgrounds.Length; i++)
        {
            Unlockable unlockable = levelBackgrounds[i].GetComponent<Unlockable>();
            if (unlockable != null)
            {
                levelUnlockables.Add(unlockable);
                if (achievementManager.IsUnlocked(unlockable.unlockOnAchievement))
                {
                    unlockedBackgrounds.Add(levelBackgrounds[i]);
                }
            }
            levelBackgrounds[i].SetActive(false);
        }

        // Cycles through unlocked backgrounds by level: currentLevel 7 with three unlocked picks
        // index 7 % 3 = 1. At least one must be unlocked, or the modulo by a zero Count throws.
        unlockedBackgrounds[PersistantData.Instance.currentLevel % unlockedBackgrounds.Count].SetActive(true);

        if (ShouldShowAppRating())
        {
            ShowAppRatingScreen();
        }

        // PersistantData outlives this scene, so the handler is removed again in OnDestroy;
        // otherwise the singleton would keep calling a destroyed manager after a reload.
        PersistantData.Instance.OnCoinsUpdated += OnCoinsUpdated;
    }

    /// <summary>
    /// Returns the icon of the first unlockable background tied to the achievement, or null if none
    /// matches; until Start fills levelUnlockables it returns null.
    /// </summary>
    public Sprite GetAchievementIcon(EAchievementType type)
    {
        for (int i = 0; i < levelUnlockables.Count; i++)
        {
            if (levelUnlockables[i].unlockOnAchievement == type)
            {
                return levelUnlockables[i].icon;
            }
        }
        return null;
    }

    private void OnDestroy()
    {
        ResourceManager.Instance.coinPool.Reset();
        PersistantData.Instance.OnCoinsUpdated -= OnCoinsUpdated;
    }

    /// <summary>
    /// Pausing stops time at once, but resuming goes through UnScaleTime, so speed eases back in
    /// instead of jumping.
    /// </summary>
    public void TogglePause()
    {
        if (Paused == false)
        {
            Time.timeScale = 0;
            Paused = true;
        }
        else
        {
            // set unscaled rate
            Paused = false;
            StartCoroutine(UnScaleTime());
        }
    }

    IEnumerator UnScaleTime()
    {
        // The loop stops once the time scale reaches GAME_TIME_SCALE, or once the player pauses
        // again mid-ramp.
        while (Time.timeScale < GAME_TIME_SCALE && !Paused)
        {
            // Uses unscaled delta because scaled delta is zero while timeScale is 0. With
            // unPauseSpeed 3 and a target of 1, the ramp takes about a third of a real second,
            // adding about 0.05 per frame at 60 frames per second.
            Time.timeScale += Time.unscaledDeltaTime * unPauseSpeed;
            if (Time.timeScale >= GAME_TIME_SCALE)
            {
                Time.timeScale = GAME_TIME_SCALE;
                break;
            }
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Resets the per-round coin count and activates the level object; if that object was inactive
    /// until now, its Start begins the level.
    /// </summary>
    public void StartGame()
    {
        coinsThisRound = 0;
        levelManagerRef.gameObject.SetActive(true);
        hudDialogBoxCloser.gameObject.SetActive(true);
    }

    public void GotoLevelNotClearedScreen()
    {
        GameOver = true;
        levelNotClearedScreen.SetActive(true);
        levelManagerRef.gameObject.SetActive(false);
        hudDialogBoxCloser.Close();

        // Freezes the game for one real second behind the failure screen, then restores normal
        // speed.
        StartCoroutine(PauseThenResume());
    }

    IEnumerator PauseThenResume()
    {
        Time.timeScale = 0.0f;
        float waitTime = 1f;
        while (waitTime > 0)
        {
            // Counts real time because the scale is zero; scaled time would never advance and the
            // loop would not end.
            waitTime -= Time.unscaledDeltaTime;
            yield return new WaitForEndOfFrame();
        }
        Time.timeScale = GAME_TIME_SCALE;
    }

    public void GotoLevelClearedScreen()
    {
        GameOver = true;
        levelClearedScreen.SetActive(true);
        hudDialogBoxCloser.Close();
        StartCoroutine(ActivateFireworks());
    }

    public void GotoCoinBonusScreen()
    {
        coinBonusScreen.SetActive(true);
    }

    /// <summary>
    /// Real-time waits let the sequence run even while timeScale is 0. It takes about 0.2 s, plus
    /// 0.3 to 0.5 s per firework, plus 1 s, and then closes the cleared screen if it is still
    /// showing.
    /// </summary>
    IEnumerator ActivateFireworks()
    {
        yield return new WaitForSecondsRealtime(0.2f);

        for (int i = 0; i < fireworks.Length; i++)
        {
            fireworks[i].SetActive(true);
            yield return new WaitForSecondsRealtime(Random.Range(0.3f, 0.5f));
        }

        yield return new WaitForSecondsRealtime(1);

        if (levelClearedScreen.GetComponent<LevelClearedScreen>().isActiveAndEnabled)
        {
            levelClearedScreen.GetComponent<LevelClearedScreen>().CloseScreen();
        }
    }

    public void ShowBannerAds()
    {
        if (!AreAdsDiabled())
        {
            adManager.ShowBannerAd();
        }
    }

    public void ShowRewardedAd()
    {
        // Both callbacks add 100 coins, so the reward is granted whether or not the ad reports
        // success.
        adManager.ShowRewardedAd(OnSuccessfulVideoAd, OnNonSuccessVideoAd);
    }

    private void OnSuccessfulVideoAd()
    {
        PersistantData.Instance.AddCoins(100);        
    }

    private void OnNonSuccessVideoAd()
    {
        PersistantData.Instance.AddCoins(100);        
    }

    public void ReloadMainScene()
    {
        if (!AreAdsDiabled())
        {
            // Ad frequency by level: none below 10, a coin flip for levels 10 to 14, and always
            // from 15 on. dontShowNextAd blocks a second ad from this instance; the reloaded scene
            // creates a new GameManager whose flag starts false.
            bool showAd = true;
            if (PersistantData.Instance.currentLevel < 10)
            {
                showAd = false;
            }            
            else if (PersistantData.Instance.currentLevel < 15)
            {
                showAd = Random.Range(0.0f, 1.0f) > 0.5f;
            }
            else
            {
                showAd = true;
            }

            
            if (showAd && !dontShowNextAd)
            {
                dontShowNextAd = true;
                adManager.ShowSkippableAd();
            }
            adManager.HideBannerAd();
        }
        SceneManager.LoadScene("BouncyBallBlast");
        // Time.timeScale is global and survives the load, so it is reset here in case the game was
        // paused or mid-ramp.
        Time.timeScale = GAME_TIME_SCALE;
    }

    public void ShowAppRatingScreen()
    {
        ratingScreen.SetActive(true);
        PersistantData.Instance.SetLastRatingScreenTime();
    }

    public bool ShouldShowAppRating()
    {
        // Every gate must pass: no opt-out key, level 5 or higher, at least three wins in a row, a
        // third or later scene load, and 16 hours since the last prompt. With no prompt stored
        // yet, the hour check reads 100 and passes.
        if (PlayerPrefs.HasKey("DisableShowAppRating"))
        {
            return false;
        }
        if (PersistantData.Instance.currentLevel < 5)
        {
            return false;
        }
        if (PersistantData.Instance.consecutiveWins < 3)
        {
            return false;
        }
        if (instanceCtr <= 2)
        {
            return false;
        }
        if (PersistantData.Instance.GetHoursSinceLastRatingScreen() < 16)
        {
            return false;
        }

        return true;
    }

    public void AddCoins(int numCoins)
    {
        PersistantData.Instance.AddCoins(numCoins);
    }

    public void IncreaseLevel()
    {
        PersistantData.Instance.OnClearedLevel();
    }


    public void IncreaseRateOfFire()
    {
        PersistantData.Instance.IncreaseRateOfFire();
        // The effect plays whether or not PersistantData had enough coins to apply the upgrade.
        ResourceManager.Instance.upgradeParticleSystemPool.Fetch(cannonRef.muzzleFlashTransform.position, Quaternion.identity);
    }

    public void IncreaseNumberOfCoinsToSpawn(float percent)
    {
        PersistantData.Instance.IncreaseNumberOfCoinsToSpawn(percent);
        ResourceManager.Instance.upgradeParticleSystemPool.Fetch(cannonRef.muzzleFlashTransform.position, Quaternion.identity);
    }

    public void IncreaseDamageLevel()
    {
        PersistantData.Instance.IncreaseDamageLevel();
        ResourceManager.Instance.upgradeParticleSystemPool.Fetch(cannonRef.muzzleFlashTransform.position, Quaternion.identity);
    }


    public void IncreaseOfflineEarningMultiplier(float percent)
    {
        PersistantData.Instance.IncreaseOfflineEarningMultiplier(percent);
        ResourceManager.Instance.upgradeParticleSystemPool.Fetch(cannonRef.muzzleFlashTransform.position, Quaternion.identity);
    }

    public static bool IsPointerOverGameObject()
    {
        // The mouse or default pointer is checked first; the touch check covers only the first
        // touch, and only on the frame it begins.
        if (EventSystem.current.IsPointerOverGameObject())
            return true;

        if (Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began)
        {
            if (EventSystem.current.IsPointerOverGameObject(Input.touches[0].fingerId))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Looks on the collided object, then on its direct parent only; returns null if neither has
    /// the component.
    /// </summary>
    public static BallController GetBallController(Collider2D collision)
    {
        BallController ballController = collision.gameObject.GetComponent<BallController>();
        if (ballController != null)
            return ballController;

        if (collision.transform.parent != null)
        {
            ballController = collision.transform.parent.GetComponent<BallController>();
        }
        return ballController;
    }

    /// <summary>
    /// Same two-step lookup as GetBallController, for CoinController.
    /// </summary>
    public static CoinController GetCoinController(Collider2D collision)
    {
        CoinController coinController = collision.gameObject.GetComponent<CoinController>();
        if (coinController != null)
            return coinController;

        if (collision.transform.parent != null)
        {
            coinController = collision.transform.parent.GetComponent<CoinController>();
        }
        return coinController;
    }

    public void AddScore(int _score)
    {
        // Score must change before PersistantData.OnScoreUpdated runs, because that method reads
        // GameManager.Instance.Score to update the best score.
        Score += _score;

        if (OnScoreUpdated != null)
        {
            OnScoreUpdated();
        }

        PersistantData.Instance.OnScoreUpdated();
    }

    private void OnCoinsUpdated(int numCoins)
    {
        // AddCoins raises this with negative amounts when upgrades are bought, so coinsThisRound
        // holds the net change, not just coins earned.
        coinsThisRound += numCoins;
    }

    public void DisableAds(Product product)
    {
        // AreAdsDiabled reads this key on every check, so ads stay off in later sessions; the
        // product argument is not used.
        PlayerPrefs.SetInt("adsDisabled", 1);
        adsButton.SetActive(false);
    }

    public void PurchaseDisabledAdsFailed(Product product, PurchaseFailureReason reason)
    {
        // A duplicate transaction is treated as proof that the player already owns ad removal.
        if (reason == PurchaseFailureReason.DuplicateTransaction)
        {
            DisableAds(product);
        }
    }

    public bool AreAdsDiabled()
    {
        if (PlayerPrefs.GetInt("adsDisabled", 0) != 0)
        {
            return true;
        }
        return false;
    }

    public void ResetPlayerPrefs()
    {
        // Wipes every saved key, then reloads the scene so all objects start from defaults.
        PersistantData.Instance.ResetPlayerPrefs();
        SceneManager.LoadScene("BouncyBallBlast");
    }

    private float MinutesToHours(float minutes)
    {
        return minutes / 60f;
    }

    void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus)
        {
            // MinutesToHours(5) is about 0.083 hours, so returning after more than five minutes
            // away opens the dialog. On first launch no time is stored and the check reads 0.
            if (PersistantData.Instance.GetHoursSinceLastActive() > MinutesToHours(5))
            {
                awayRewardsDialogBox.SetActive(true);            
            }
        }
        else
        {
            // Losing focus and quitting both store the time that the next focus gain measures
            // from.
            PersistantData.Instance.SetLastActiveTime();
        }
    }

    void OnApplicationQuit()
    {
        PersistantData.Instance.SetLastActiveTime();
    }
}
