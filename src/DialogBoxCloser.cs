/*
 * Fades in a dimmed background when the dialog is enabled. Close runs every active child ExitAnim
 * and waits for the longest one. It then fades the background out over the last 0.2 s, invokes
 * OnClosed and deactivates the object. isClosing blocks a second close while one is running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DialogBoxCloser : MonoBehaviour
{
    public Action OnClosed;
    public Image backgroundImage;
    public float backgroundImageAlpha = 0.65f;
    private ExitAnim[] exitAnimItems;
    private bool isClosing;

    private float requiredTime;

    public bool IsClosing => isClosing;

    void Awake()
    {
        // Children are gathered once, so an ExitAnim added later is never played.
        exitAnimItems = gameObject.GetComponentsInChildren<ExitAnim>();
    }

    void OnEnable()
    {
        if (backgroundImage != null)
        {
            backgroundImage.DOFade(backgroundImageAlpha, 0.2f);
        }
    }

    public void Close()
    {
        // A coroutine cannot start on an inactive object, so inactive dialogs and repeat calls are
        // ignored.
        if (isClosing || !gameObject.activeInHierarchy) return;

        StartCoroutine(DoClose());
    }

    IEnumerator DoClose()
    {
        isClosing = true;
        requiredTime = 0;

        if (exitAnimItems != null)
        {
            for (int i = 0; i < exitAnimItems.Length; i++)
            {
                if (exitAnimItems[i].gameObject.activeInHierarchy)
                {
                    exitAnimItems[i].DoExitAnim();
                    requiredTime = Mathf.Max(requiredTime, exitAnimItems[i].GetTransitionTime());
                }
            }
        }

        if (backgroundImage != null)
        {
            // The background fade overlaps the final 0.2 s. A 1.3 s animation waits 1.1 s and then
            // fades for 0.2 s, and anything shorter is padded to 0.2 s.
            if (requiredTime < 0.2f) requiredTime = 0.2f;

            yield return new WaitForSecondsRealtime(requiredTime - 0.2f);

            backgroundImage.DOFade(0, 0.2f);

            yield return new WaitForSecondsRealtime(0.2f);
        }
        else
        {
            yield return new WaitForSecondsRealtime(requiredTime);
        }

        // The callback runs before deactivation, while the object is still active.
        OnClosed?.Invoke();
        gameObject.SetActive(false);

        isClosing = false;
    }

}
