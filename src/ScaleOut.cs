/*
 * Exit animation that swells the object to 1.2 and then shrinks it to zero. The default time is
 * 0.1 + 0.15 + 0.2 = 0.45 s.
 */
using DG.Tweening;
using UnityEngine;

public class ScaleOut : ExitAnim
{
    [SerializeField] private float startDelay = 0.1f;

    public override float GetTransitionTime()
    {
        return startDelay + 0.15f + 0.2f;
    }
    public override void DoExitAnim()
    {
        var sequence = DOTween.Sequence();
        sequence.PrependInterval(startDelay)
            .Append(transform.DOScale(new Vector3(1.2f, 1.2f), 0.15f))
            .Append(transform.DOScale(0, 0.2f))
            .SetUpdate(true);
    }
}
