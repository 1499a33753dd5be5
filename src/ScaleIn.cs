/*
 * On enable, pops the object up from zero scale through a squash-and-stretch wobble to full size.
 * This takes 0.25 + 0.15 × 3 + 0.2 = 0.9 s after startDelay, on unscaled time.
 */
using DG.Tweening;
using UnityEngine;

public class ScaleIn : MonoBehaviour
{
    [SerializeField] private float startDelay = 0.1f;
    
    void OnEnable()
    {
        transform.localScale = Vector3.zero;

        var sequence = DOTween.Sequence();
        sequence.PrependInterval(startDelay)
            .Append(transform.DOScale(new Vector3(1.2f, 0.8f), 0.25f))
            .Append(transform.DOScale(new Vector3(0.9f, 1.1f), 0.15f))
            .Append(transform.DOScale(new Vector3(1.05f, 0.95f), 0.15f))
            .Append(transform.DOScale(new Vector3(0.97f, 1.03f), 0.15f))
            .Append(transform.DOScale(1f, 0.2f))
            .SetUpdate(true);
    }
}
