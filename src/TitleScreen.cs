/*
 * Starts the game on dismissal, then after closing shows banner ads and hides itself.
 */
using UnityEngine;

public class TitleScreen : MonoBehaviour
{
    private DialogBoxCloser dialogBoxCloser;

    private void Awake()
    {
        dialogBoxCloser = GetComponent<DialogBoxCloser>();
    }

    public void CloseScreen()
    {
        // Ignores repeat taps while the close is underway, so the game is started once.
        if (dialogBoxCloser.IsClosing) return;

        GameManager.Instance.StartGame();
        dialogBoxCloser.OnClosed = OnClosed;
        dialogBoxCloser.Close();
    }

    private void OnClosed()
    {
        GameManager.Instance.ShowBannerAds();
        gameObject.SetActive(false);
    }
}
