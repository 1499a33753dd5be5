/*
 * On each enable, puts the element dropDown units below its Awake position and slides it back over
 * time after delay. Because startPos is captured once, it always returns to the same spot.
 */
using DG.Tweening;
using UnityEngine;

public class SlideUp : MonoBehaviour
{
    [SerializeField]
    private AnimationCurve animationCurve;

    private Vector2 startPos;
    private RectTransform rectTransform;

    [SerializeField] private float dropDown = 180;
    [SerializeField] private float time = 0.4f;
    [SerializeField] private float delay = 0.4f;

    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        startPos = rectTransform.anchoredPosition;
    }

    void OnEnable()
    {
        rectTransform.anchoredPosition = startPos - new Vector2(0, dropDown);
        rectTransform.DOAnchorPos(startPos, time).SetDelay(delay);
    }

}
