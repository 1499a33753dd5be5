/*
 * Pays coins for time spent away: on enable it works out the reward, then offers either a single
 * payout or, while a rewarded ad is ready, a doubled payout gated by that ad; either payout adds
 * coins and closes the dialog.
 */
using TMPro;
using UnityEngine;

public class OfflineEarningsScreen : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI normalEarningsText;
    [SerializeField] private TextMeshProUGUI doubleEarningsButtonText;
    [SerializeField] private GameObject normalEarningsButton;
    [SerializeField] private GameObject doubleEarningsButton;

    private DialogBoxCloser dialogBoxCloser;

    private int coins = 1;

    private void Awake()
    {
        dialogBoxCloser = GetComponent<DialogBoxCloser>();
    }

    private void OnEnable()
    {
        // Hours are capped at the stored maximum before the rate is applied; for 3.5 hours at 20
        // per hour the coins are floor(70) = 70 and the double button reads 140.
        var hours = PersistantData.Instance.GetHoursSinceLastActive();
        if (hours > PersistantData.Instance.maxOfflineEarningHours)
            hours = PersistantData.Instance.maxOfflineEarningHours;

        coins = Mathf.FloorToInt(hours * PersistantData.Instance.GetOfflineEarningsPerHour());
        // A zero reward hides the screen instead of offering nothing.
        if (coins <= 0)
        {
            gameObject.SetActive(false);
        }
        else
        {
            normalEarningsText.text = "+" + coins;
            doubleEarningsButtonText.text = (2 * coins).ToString();
        }

        if (GameManager.Instance.adManager.IsRewardedAdReady())
        {
            doubleEarningsButton.SetActive(true);
            normalEarningsButton.SetActive(false);
        }
        else
        {
            doubleEarningsButton.SetActive(false);
            normalEarningsButton.SetActive(true);
        }
    }

    /// <summary>
    /// Runs every frame so the visible button follows ad readiness, swapping only when the shown
    /// button no longer matches it.
    /// </summary>
    public void Update()
    {
        if (!doubleEarningsButton.activeInHierarchy)
        {
            if (GameManager.Instance.adManager.IsRewardedAdReady())
            {
                doubleEarningsButton.SetActive(true);
                normalEarningsButton.SetActive(false);
            }
        }
        else
        {
            if (!GameManager.Instance.adManager.IsRewardedAdReady())
            {
                doubleEarningsButton.SetActive(false);
                normalEarningsButton.SetActive(true);
            }
        }
    }

    public void CollectAwayRewards()
    {
        PersistantData.Instance.AddCoins(coins);
        dialogBoxCloser.Close();
    }

    private void CollectDoubleAwayRewards()
    {
        PersistantData.Instance.AddCoins(coins * 2);
        dialogBoxCloser.Close();
    }

    public void AttemptCollectDoubleAwayRewards()
    {
        // The doubled payout is passed as the first callback and the single payout as the second.
        GameManager.Instance.adManager.ShowRewardedAd(CollectDoubleAwayRewards, CollectAwayRewards);
    }
}
