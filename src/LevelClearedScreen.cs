/*
 * Shows the cleared-level message, reveals the continue button after about one second of real
 * time, and on close either hands off to the coin bonus screen or fades to black and reloads the
 * main scene.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class LevelClearedScreen : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI levelClearedText;
    [SerializeField] private GameObject tapToContinueButton;

    private DialogBoxCloser dialogBoxCloser;
    /// <summary>
    /// Set in CloseScreen and read later by OnClosed, so the close callback knows whether the bonus
    /// screen has already taken over.
    /// </summary>
    private bool gotoMainMenu;

    private void Awake()
    {
        dialogBoxCloser = GetComponent<DialogBoxCloser>();
    }

    private void Start()
    {
        tapToContinueButton.SetActive(false);
        levelClearedText.text = "Level " + PersistantData.Instance.currentLevel + " Cleared!";
        StartCoroutine(TurnOnTapToContinue());
    }

    private IEnumerator TurnOnTapToContinue()
    {
        // Counts unscaled time, so the delay still runs when the game's time scale is zero.
        var timeWaiting = 0f;

        while (timeWaiting < 1f)
        {
            timeWaiting += Time.unscaledDeltaTime;
            yield return new WaitForEndOfFrame();
        }

        tapToContinueButton.SetActive(true);
    }

    public void CloseScreen()
    {
        dialogBoxCloser.OnClosed = OnClosed;
        dialogBoxCloser.Close();

        if (GameManager.Instance.adManager.IsRewardedAdReady() && GameManager.Instance.coinsThisRound > 0)
        {
            gotoMainMenu = false;
            GameManager.Instance.GotoCoinBonusScreen();
        }
        else
        {
            gotoMainMenu = true;
        }
    }

    private void OnClosed()
    {
        if (gotoMainMenu) ScreenFader.Instance.FadeToBlack(GameManager.Instance.ReloadMainScene);
    }
}
