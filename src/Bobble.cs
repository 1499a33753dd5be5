using System.Collections;
using DG.Tweening;
using UnityEngine;

public class Bobble : MonoBehaviour
{
    Coroutine bobbleCoroutine;

    /// <summary>
    /// Starts a new bobble only when the previous one has finished, so rapid calls do not stack
    /// tweens.
    /// </summary>
    public void StartBobble()
    {
        if (bobbleCoroutine == null)
            bobbleCoroutine = StartCoroutine(BobbleUpAndDown());
    }

    IEnumerator BobbleUpAndDown()
    {
        transform.DOScale(1.1f, 0.1f);
        yield return new WaitForSecondsRealtime(0.1f);
        transform.DOScale(1.0f, 0.1f);
        yield return new WaitForSecondsRealtime(0.1f);
        bobbleCoroutine = null;
    }
}
