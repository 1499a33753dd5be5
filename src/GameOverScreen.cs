/*
 * Closes the game-over dialog and picks what comes next. If a rewarded ad is ready and coins were
 * earned, the coin bonus screen opens right away. Otherwise the main scene reloads after a fade
 * once the close finishes.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;

public class GameOverScreen : MonoBehaviour
{
    private DialogBoxCloser dialogBoxCloser;
    private bool gotoMainMenu;

    private void Awake()
    {
        dialogBoxCloser = GetComponent<DialogBoxCloser>();
    }

    public void CloseScreen()
    {
        dialogBoxCloser.OnClosed = OnClosed;
        dialogBoxCloser.Close();

        // gotoMainMenu is set after Close has started, but OnClosed only reads it after the exit
        // animations' wait.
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

    void OnClosed()
    {
        if (gotoMainMenu)
        {
            ScreenFader.Instance.FadeToBlack(GameManager.Instance.ReloadMainScene);
        }
    }
}
