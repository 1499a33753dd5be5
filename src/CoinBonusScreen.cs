/*
 * Shows the coins earned this round and offers four times that amount through a rewarded ad.
 * OnEnable reads coinsThisRound once, so later changes to it are not shown.
 * AttemptCollectBonusCoins gives the ad manager CollectBonusCoins as the reward callback and
 * CloseDialog as the other callback. Both paths set OnClosed before calling Close, so the fade to
 * the reloaded main scene starts only after the exit animations finish.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;

public class CoinBonusScreen : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI normalEarningsText;
    [SerializeField]
    private TextMeshProUGUI bonusEarningsButtonText;
    [SerializeField] private GameObject coinHolder;

    private int coins = 1;

    private DialogBoxCloser dialogBoxCloser;

    private void Awake()
    {
        dialogBoxCloser = GetComponent<DialogBoxCloser>();
    }

    void OnEnable()
    {
        coins = GameManager.Instance.coinsThisRound;

        normalEarningsText.text = "+" + coins.ToString();
        // The bonus is four times the normal earnings, so 5 coins show "+5" and 20.
        bonusEarningsButtonText.text = (4 * coins).ToString();
    }

    public void CloseDialog()
    {
        coinHolder.SetActive(false);

        dialogBoxCloser.OnClosed = OnClosed;
        dialogBoxCloser.Close();
    }

    void OnClosed()
    {
        ScreenFader.Instance.FadeToBlack(GameManager.Instance.ReloadMainScene);
    }
    void CollectBonusCoins()
    {
        coinHolder.SetActive(true);

        // This credits the same fourfold amount shown on the button, for example 20 for 5 coins.
        PersistantData.Instance.AddCoins(coins * 4);

        dialogBoxCloser.OnClosed = OnClosed;
        dialogBoxCloser.Close();
    }

    public void AttemptCollectBonusCoins()
    {
        GameManager.Instance.dontShowNextAd = true;
        GameManager.Instance.adManager.ShowRewardedAd(CollectBonusCoins, CloseDialog);
    }
}
