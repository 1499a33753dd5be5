/*
 * Represents one achievement-unlocked skin in a snapping scroll list. Each time it is enabled it
 * computes a description, a progress text and a progress fraction for its achievement from saved
 * data, and shows a lock overlay and progress bar from them. Pressing it, or the scroll view
 * landing on its page, copies those values to the shared detail page, scrolls there, and, if the
 * achievement is complete, shows the level background tied to that achievement. The level select
 * screen reads progress to count unlocks.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SkinsButton : MonoBehaviour
{
    /// <summary>
    /// Selects which achievement this button tracks; it drives the OnEnable switch and the
    /// background lookup in OnPressed.
    /// </summary>
    [SerializeField] private EAchievementType unlockable;
    [SerializeField] private Image skinImage;
    [SerializeField] private Image progressBar;
    [SerializeField] private GameObject lockedObject;

    /// <summary>
    /// Elements of the shared detail page, which every button overwrites when pressed.
    /// </summary>
    [SerializeField] private Image pageProgressBar;

    [SerializeField] private RawImage pageRenderTextureImage;
    [SerializeField] private TextMeshProUGUI pageDescription;
    [SerializeField] private TextMeshProUGUI pageProgressText;
    /// <summary>
    /// Page position of this button in the scroll view; OnScrollToPage compares against it and
    /// OnPressed scrolls to it.
    /// </summary>
    [SerializeField] public int scrollIndex;
    [SerializeField] private UIScrollRectSnap scrollRectSnap;

    private string description;

    private string progressBarText;
    /// <summary>
    /// Fraction toward the goal; it is not clamped here, so 300 balls blasted against a goal of 100
    /// gives 3, and any value of at least 1 counts as unlocked.
    /// </summary>
    public float progress { get; set; }

    private void Start()
    {
        skinImage.sprite = GameManager.Instance.GetAchievementIcon(unlockable);
    }

    private void OnEnable()
    {
        // Subscribed while enabled and removed in OnDisable, so a disabled button does not react
        // to page changes.
        scrollRectSnap.OnScrollToPage += OnScrollToPage;

        // Each case divides the saved count by the goal; with 10 games played, Play 25 Games gives
        // 10/25 and progress 0.4. An achievement with no case keeps the previous description, text
        // and progress.
        switch (unlockable)
        {
            case EAchievementType.InstallBouncyBallBlast:
                description = "Install BouncyBall Blast";
                progressBarText = "1/1";
                progress = 1;
                break;
            case EAchievementType.Play5Games:
                description = "Play 5 Games";
                progressBarText = PersistantData.Instance.GetGamesPlayed() + "/5";
                progress = PersistantData.Instance.GetGamesPlayed() / 5f;
                break;
            case EAchievementType.Play25Games:
                description = "Play 25 Games";
                progressBarText = PersistantData.Instance.GetGamesPlayed() + "/25";
                progress = PersistantData.Instance.GetGamesPlayed() / 25f;
                break;
            case EAchievementType.Play100Games:
                description = "Play 100 Games";
                progressBarText = PersistantData.Instance.GetGamesPlayed() + "/100";
                progress = PersistantData.Instance.GetGamesPlayed() / 100f;
                break;
            case EAchievementType.UpgradeFireSpeedTo30BPS:
                description = "Upgrade Fire Speed To 30 BPS";
                // The rate is truncated to an int before dividing, so 29.9 bullets per second
                // shows 29/30 and stays locked.
                var bps2 = (int)PersistantData.Instance.GetBulletsPerSecond();
                progressBarText = bps2 + "/30";
                progress = bps2 / 30f;
                break;
            case EAchievementType.UpgradeFireSpeedTo50BPS:
                description = "Upgrade Fire Speed To 50 BPS";
                var bps3 = (int)PersistantData.Instance.GetBulletsPerSecond();
                progressBarText = bps3 + "/50";
                progress = bps3 / 50f;
                break;
            case EAchievementType.UpgradeFireSpeedTo100BPS:
                description = "Upgrade Fire Speed To 100 BPS";
                var bps4 = (int)PersistantData.Instance.GetBulletsPerSecond();
                progressBarText = bps4 + "/100";
                progress = bps4 / 100f;
                break;
            case EAchievementType.Blast100Balls:
                description = "Blast 100 Balls";
                var balls2 = PersistantData.Instance.GetNumberOfBallsBlasted();
                progressBarText = balls2 + "/100";
                progress = balls2 / 100f;
                break;
            case EAchievementType.Blast500Balls:
                description = "Blast 500 Balls";
                var balls3 = PersistantData.Instance.GetNumberOfBallsBlasted();
                progressBarText = balls3 + "/500";
                progress = balls3 / 500f;
                break;
            case EAchievementType.Blast1000Balls:
                description = "Blast 1000 Balls";
                var balls4 = PersistantData.Instance.GetNumberOfBallsBlasted();
                progressBarText = balls4 + "/1000";
                progress = balls4 / 1000f;
                break;
            case EAchievementType.Blast5000Balls:
                description = "Blast 5000 Balls";
                var balls5 = PersistantData.Instance.GetNumberOfBallsBlasted();
                progressBarText = balls5 + "/5000";
                progress = balls5 / 5000f;
                break;
            case EAchievementType.PlayTomorrow:
                description = "Play Tomorrow";
                // Play Tomorrow needs a best streak of 2 consecutive days, so a single day shows
                // 1/2 and progress 0.5.
                var days = PersistantData.Instance.GetMaxConsecutiveDaysPlayed();
                progressBarText = days + "/2";
                progress = days / 2f;
                break;
            case EAchievementType.Play3ConsecutiveDays:
                description = "Play 3 Consecutive Days";
                var days2 = PersistantData.Instance.GetMaxConsecutiveDaysPlayed();
                progressBarText = days2 + "/3";
                progress = days2 / 3f;
                break;
            case EAchievementType.Play7ConsecutiveDays:
                description = "Play 7 Consecutive Days";
                var days3 = PersistantData.Instance.GetMaxConsecutiveDaysPlayed();
                progressBarText = days3 + "/7";
                progress = days3 / 7f;
                break;
            case EAchievementType.Reach50Levels:
                description = "Reach 50 Levels";
                var level5 = PersistantData.Instance.currentLevel;
                progressBarText = level5 + "/50";
                progress = level5 / 50f;
                break;
            case EAchievementType.Reach100Levels:
                description = "Reach 100 Levels";
                var level6 = PersistantData.Instance.currentLevel;
                progressBarText = level6 + "/100";
                progress = level6 / 100f;
                break;
            case EAchievementType.Reach500Levels:
                description = "Reach 500 Levels";
                var level7 = PersistantData.Instance.currentLevel;
                progressBarText = level7 + "/500";
                progress = level7 / 500f;
                break;
            case EAchievementType.Reach1000Levels:
                description = "Reach 1000 Levels";
                var level8 = PersistantData.Instance.currentLevel;
                progressBarText = level8 + "/1000";
                progress = level8 / 1000f;
                break;
            case EAchievementType.Get10Cannons:
                description = "Get 10 Cannons";
                var cannons = PersistantData.Instance.GetNumberOfCannonsUnlocked();
                progressBarText = cannons + "/10";
                progress = cannons / 10f;
                break;
            case EAchievementType.Score1000PointsInOneGame:
                description = "Score 1,000 Points In One Game";
                // Progress uses the stored best score, so a best of 750 gives 750/1000 and 0.75.
                var score3 = PersistantData.Instance.GetBestScore();
                progressBarText = score3 + "/1000";
                progress = score3 / 1000f;
                break;
            case EAchievementType.Score25000PointsInOneGame:
                description = "Score 25,000 Points In One Game";
                var score4 = PersistantData.Instance.GetBestScore();
                progressBarText = score4 + "/25000";
                progress = score4 / 25000f;
                break;
            case EAchievementType.Score100000PointsInOneGame:
                description = "Score 100,000 Points In One Game";
                var score5 = PersistantData.Instance.GetBestScore();
                progressBarText = score5 + "/100000";
                progress = score5 / 100000f;
                break;
        }

        // The lock overlay stays up until the goal is met exactly or exceeded.
        if (progress < 1f)
            lockedObject.SetActive(true);
        else
            lockedObject.SetActive(false);

        // Clamped so progress above 1 fills the bar fully rather than passing the image's 0 to 1
        // range.
        progressBar.fillAmount = Mathf.Clamp(progress, 0, 1);
    }

    private void OnDisable()
    {
        scrollRectSnap.OnScrollToPage -= OnScrollToPage;
    }

    /// <summary>
    /// Fires when the scroll view settles on a new page; only the button whose index matches
    /// refreshes the detail page.
    /// </summary>
    private void OnScrollToPage(int pageIndex)
    {
        if (pageIndex == scrollIndex) OnPressed();
    }

    public void OnPressed()
    {
        pageProgressBar.fillAmount = Mathf.Clamp(progress, 0, 1);
        pageDescription.text = description;
        pageProgressText.text = progressBarText;
        // Scrolling to an index changes the selected page and raises OnScrollToPage, which calls
        // OnPressed again for this button; that second call scrolls to the same index, and the
        // setter only fires on a change, so the chain stops there.
        scrollRectSnap.ScrollToIndex(scrollIndex);
        // The preview stays hidden unless the checks below find an unlocked background to show.
        pageRenderTextureImage.gameObject.SetActive(false);

        if (progress >= 1)
        {
            // Finds the level background whose Unlockable matches this achievement; with several
            // matches the last one wins, and -1 means none.
            var index = -1;
            for (var i = 0; i < GameManager.Instance.levelBackgrounds.Length; i++)
            {
                var unlockable = GameManager.Instance.levelBackgrounds[i].GetComponent<Unlockable>();
                if (unlockable != null && unlockable.unlockOnAchievement == this.unlockable) index = i;
            }

            if (index >= 0)
            {
                pageRenderTextureImage.gameObject.SetActive(true);
                // Every background is turned off first so only the matched one shows in the
                // preview.
                for (var i = 0; i < GameManager.Instance.levelBackgrounds.Length; i++)
                    GameManager.Instance.levelBackgrounds[i].SetActive(false);

                GameManager.Instance.levelBackgrounds[index].SetActive(true);
            }
        }
    }
}
