/*
 * Plays a squash-and-stretch bounce that repeats loops times, where -1 repeats without end. The
 * start interval sits inside the sequence, so each loop takes 1 + 0.8 + 1.5 = 3.3 s with the
 * defaults.
 */
using DG.Tweening;
using UnityEngine;

public class ScaleAnim : MonoBehaviour
{
    [SerializeField] private float startDelay = 1;
    [SerializeField] private float repeatDelay = 1.5f;
    [SerializeField] private int loops = -1;

    private Sequence sequence;

    private void OnEnable()
    {
        sequence = DOTween.Sequence();
        sequence.PrependInterval(startDelay)
            .Append(transform.DOScale(new Vector3(1.2f, 0.8f), 0.15f))
            .Append(transform.DOScale(new Vector3(0.9f, 1.1f), 0.15f))
            .Append(transform.DOScale(new Vector3(1.05f, 0.95f), 0.15f))
            .Append(transform.DOScale(new Vector3(0.97f, 1.03f), 0.15f))
            .Append(transform.DOScale(1f, 0.2f))
            .AppendInterval(repeatDelay)
            .SetLoops(loops);
    }

    /// <summary>
    /// Kills the bounce, so each enable runs a single sequence on the scale.
    /// </summary>
    private void OnDisable()
    {
        // Kills the bounce, so re-enabling does not stack a second sequence on the scale.
        sequence.Kill();
    }
}
