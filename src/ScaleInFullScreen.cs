/*
 * A lighter pop-in from zero scale with a smaller overshoot. It takes 0.05 + 0.15 + 0.2 = 0.4 s
 * after startDelay, on unscaled time.
 */
using DG.Tweening;
using UnityEngine;

public class ScaleInFullScreen : MonoBehaviour
{
    [SerializeField] private float startDelay = 0.1f;

    void OnEnable()
    {
        transform.localScale = Vector3.zero;

        var sequence = DOTween.Sequence();
        sequence.PrependInterval(startDelay)
            .Append(transform.DOScale(new Vector3(1.1f, 0.9f), 0.05f))
            .Append(transform.DOScale(new Vector3(1f, 1.1f), 0.15f))
            .Append(transform.DOScale(1f, 0.2f))
            .SetUpdate(true);
    }
}
