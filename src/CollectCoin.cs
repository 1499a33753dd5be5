/*
 * Coin sprite used as an exit animation. It pops in after a random delay, flies through two random
 * waypoints toward endPos, grows briefly, moves onto endPos and then shrinks. GetTransitionTime
 * lets DialogBoxCloser wait for the whole flight.
 */
using DG.Tweening;
using UnityEngine;

public class CollectCoin : ExitAnim
{
    [SerializeField] private float minDelay;
    [SerializeField] private float maxDelay = 0.5f;
    [SerializeField] private RectTransform endPos;

    private Vector2 startPos;
    private RectTransform rectTransform;

    private float startDelay = 0.1f;

    private float pathDuration = 0.7f;

    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        startPos = rectTransform.anchoredPosition;

        // The delay is rolled once per instance, so every DoExitAnim call and GetTransitionTime
        // use the same value.
        startDelay = Random.Range(minDelay, maxDelay);

        // The coin starts hidden at zero scale until the exit animation runs.
        transform.localScale = Vector3.zero;
    }
    /// <summary>
    /// Total of the start delay, the 0.1 s pop-in, the 0.1 s grow, the 0.1 s shrink and the 0.7 s
    /// path. With a delay of 0.3 that gives 0.3 + 0.1 + 0.1 + 0.1 + 0.7 = 1.3 s.
    /// </summary>
    public override float GetTransitionTime()
    {
        return startDelay + 0.1f + 0.1f + 0.1f + pathDuration;
    }

    public override void DoExitAnim()
    {
        // Scale and position are reset so a repeated call starts from the same hidden spot.
        rectTransform.localScale = Vector3.zero;
        rectTransform.anchoredPosition = startPos;
        

        // pos1 scatters the first waypoint up to 150 units from the start. pos2 offsets the second
        // waypoint by up to 50 units.
        Vector2 pos1 = Random.insideUnitCircle * 150f;
        Vector2 pos2 = Random.insideUnitCircle * 50f;

        Vector2[] path = {
        startPos,
        startPos + new Vector2(pos1.x, pos1.y),
            (((startPos + new Vector2(pos1.x, pos1.y)) + endPos.anchoredPosition)/2) + new Vector2(pos2.x, pos2.y),
        endPos.transform.position
    };


        var sequence = DOTween.Sequence();
        sequence.PrependInterval(startDelay)
            .Append(rectTransform.DOScale(1f, 0.1f))
                        .Append(rectTransform.DOAnchorPos(path[1], pathDuration / 4))
                        .Append(rectTransform.DOAnchorPos(path[2], pathDuration / 4))
            .Append(rectTransform.DOScale(1.2f, 0.1f))
            .Append(transform.DOMove(endPos.transform.position, pathDuration / 2).SetEase(Ease.InOutQuad))
            .Append(rectTransform.DOScale(0, 0.1f))
                        .SetUpdate(true);

    }
}
