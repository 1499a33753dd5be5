using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ScreenFader : MonoBehaviour
{
    [SerializeField] Image fadeImage = null;
    [SerializeField] float fadeTime = 0.3f;

    private static ScreenFader instance;

    public static ScreenFader Instance { get { return instance; } }

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Fades the full-screen image to black on unscaled time, so it also runs while the game is
    /// paused, then calls onFaded.
    /// </summary>
    public void FadeToBlack(Action onFaded)
    {
        StartCoroutine(DoFadeToBlack(onFaded));
    }

    IEnumerator DoFadeToBlack(Action onFaded)
    {
        fadeImage.DOFade(1f, fadeTime).SetUpdate(true);
        yield return new WaitForSecondsRealtime(fadeTime);
        onFaded();
    }
}
