/*
 * Exit animation that slides the element down by dropDown from the position it had in Awake. It
 * starts after startDelay and runs over duration, and reports their sum, 0.4 + 0.4 = 0.8 s by
 * default.
 */
using DG.Tweening;
using UnityEngine;

public class SlideDownOut : ExitAnim
{
    [SerializeField]
    private AnimationCurve animationCurve;

    private Vector2 startPos;
    private RectTransform rectTransform;

    [SerializeField] private float dropDown = 180;
    [SerializeField] private float duration = 0.4f;
    [SerializeField] private float startDelay = 0.4f;

    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        startPos = rectTransform.anchoredPosition;
    }

    public override float GetTransitionTime()
    {
        return startDelay + duration;
    }

    public override void DoExitAnim()
    {
        rectTransform.DOAnchorPos(startPos - new Vector2(0, dropDown), duration).SetDelay(startDelay);
    }
}
