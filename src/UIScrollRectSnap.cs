/*
 * Snaps a scroll panel to one item at a time. The selected index lives in minButtonNum, whose
 * setter saves it per object, plays the scroll sound and raises OnScrollToPage on change. While
 * not dragging, Update eases the panel to minus index times item spacing and highlights the
 * selection; EndDrag picks the item nearest the center. Start needs at least two items.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pair of views for one item; Update shows the highlight for the selected index and the normal
/// view for all others, matching entries by position.
/// </summary>
[Serializable]
public class ItemSelection
{
    public RectTransform normal;
    public RectTransform highlight;
}

public class UIScrollRectSnap : MonoBehaviour
{
    public ScrollRect scrollRect;
    public RectTransform panel;
    public RectTransform[] items;
    public ItemSelection[] itemSelections;
    public RectTransform center;

    public AudioClip scrollClip;
    private AudioSource audioSource;
    public Action<int> OnScrollToPage;

    private float[] distance;
    private bool dragging;
    /// <summary>
    /// Spacing between the first two items, truncated to whole units, taken as the step between
    /// pages.
    /// </summary>
    private int buttonDistance;

    public Vector2 scaleOfCenter = Vector2.one;
    public float lerpSpeed = 10f;
    private int _minButtonNum;
    private Vector2 beginDragPos;
    private bool increaseMove;
    private bool horizontal;
    public float volume = 1f;

    /// <summary>
    /// Acts only on a real change, so reassigning the current index saves nothing, plays no sound
    /// and raises no event.
    /// </summary>
    private int minButtonNum
    {
        get => _minButtonNum;
        set
        {
            if (_minButtonNum != value)
            {
                _minButtonNum = value;
                PlayerPrefs.SetInt("Scroll_" + gameObject.name, _minButtonNum);
                if (audioSource != null) audioSource.Play();

                OnScrollToPage?.Invoke(_minButtonNum);
            }
        }
    }

    // Start is called before the first frame update
    private void Start()
    {
        var buttonLength = items.Length;
        distance = new float[buttonLength];

        horizontal = true;
        if (scrollRect != null) horizontal = scrollRect.horizontal;

        if (horizontal)
            buttonDistance = (int)Mathf.Abs(items[1].anchoredPosition.x - items[0].anchoredPosition.x);
        else
            buttonDistance = (int)(items[1].anchoredPosition.y - items[0].anchoredPosition.y);

        if (PlayerPrefs.HasKey("Scroll_" + gameObject.name))
        {
            // The saved page is restored before the audio source exists, so restoring plays no
            // sound; the panel is then placed at once instead of eased there.
            ScrollToIndex(PlayerPrefs.GetInt("Scroll_" + gameObject.name, 0));

            var target = minButtonNum * -buttonDistance;

            if (horizontal)
                panel.anchoredPosition = new Vector2(target, panel.anchoredPosition.y);
            else
                panel.anchoredPosition = new Vector2(panel.anchoredPosition.x, target);
        }

        if (scrollClip != null)
        {
            audioSource = gameObject.AddComponent<AudioSource>();
            audioSource.loop = false;
            audioSource.clip = scrollClip;
            audioSource.volume = volume;
        }
    }

    // Update is called once per frame
    private void Update()
    {
        if (!dragging)
        {
            // Dragging suspends both the easing and the highlight updates, so the user's drag is
            // not pulled back.
            LerpToButton(minButtonNum * -buttonDistance);

            for (var i = 0; i < itemSelections.Length; i++)
            {
                var itemSelection = itemSelections[i];

                if (i == minButtonNum)
                {
                    itemSelection.highlight.gameObject.SetActive(true);
                    itemSelection.normal.gameObject.SetActive(false);
                }
                else
                {
                    itemSelection.highlight.gameObject.SetActive(false);
                    itemSelection.normal.gameObject.SetActive(true);
                }
            }
        }

        for (var i = 0; i < items.Length; i++)
        {
            var item = items[i];
            float button_distance;

            if (horizontal)
                button_distance = Mathf.Abs(panel.anchoredPosition.x + item.anchoredPosition.x -
                                            center.anchoredPosition.x);
            else
                button_distance = Mathf.Abs(panel.anchoredPosition.y + item.anchoredPosition.y -
                                            center.anchoredPosition.y);

            // Items more than one spacing from center keep normal size; with spacing 300 and
            // distance 75 the scale moves 75% of the way toward scaleOfCenter.
            if (button_distance > Mathf.Abs(buttonDistance))
            {
                item.localScale = Vector2.one;
            }
            else
            {
                item.localScale = Vector2.Lerp(Vector2.one, scaleOfCenter, 1f - button_distance / Mathf.Abs(buttonDistance));
            }
        }
    }

    public void ScrollToIndex(int index)
    {
        minButtonNum = index;
    }

    /// <summary>
    /// Moves a fraction deltaTime times lerpSpeed of the gap each frame, about 0.16 at 60 fps and
    /// speed 10, and jumps to the target once within 1 unit so easing ends.
    /// </summary>
    private void LerpToButton(int position)
    {
        if (horizontal)
        {
            var newX = Mathf.Lerp(panel.anchoredPosition.x, position, Time.deltaTime * lerpSpeed);
            if (Mathf.Abs(position - panel.anchoredPosition.x) < 1f) newX = position;
            var newPosition = new Vector2(newX, panel.anchoredPosition.y);
            panel.anchoredPosition = newPosition;
        }
        else
        {
            var newY = Mathf.Lerp(panel.anchoredPosition.y, position, Time.deltaTime * lerpSpeed);
            if (Mathf.Abs(position - panel.anchoredPosition.y) < 1f) newY = position;
            var newPosition = new Vector2(panel.anchoredPosition.x, newY);
            panel.anchoredPosition = newPosition;
        }
    }

    public void StartDrag()
    {
        // Stores the panel's world position to tell the drag direction in EndDrag.
        beginDragPos = panel.transform.position;
        dragging = true;
    }

    public void EndDrag()
    {
        if (horizontal)
        {
            if (panel.transform.position.x > beginDragPos.x)
                increaseMove = true;
            else
                increaseMove = false;
        }
        else
        {
            if (panel.transform.position.y > beginDragPos.y)
                increaseMove = true;
            else
                increaseMove = false;
        }

        dragging = false;
        // Scans items in world space for the one closest to the center; an item within 1 unit is
        // taken and sets the distance later items must beat.
        var minDistance = float.MaxValue;
        var tempMin = minButtonNum;

        for (var i = 0; i < items.Length; i++)
        {
            if (horizontal)
                distance[i] = Mathf.Abs(center.transform.position.x - items[i].transform.position.x);
            else
                distance[i] = Mathf.Abs(center.transform.position.y - items[i].transform.position.y);

            if (Mathf.Abs(distance[i]) < 1)
            {
                minDistance = Mathf.Abs(distance[i]);
                tempMin = i;
            }
            else
            {
                if (increaseMove)
                {
                    if (distance[i] < minDistance)
                    {
                        minDistance = distance[i];
                        tempMin = i;
                    }
                }
                else
                {
                    if (!increaseMove)
                        if (distance[i] < minDistance)
                        {
                            minDistance = distance[i];
                            tempMin = i;
                        }
                }
            }
        }

        // Assigning through the setter saves the page, plays the sound and raises OnScrollToPage
        // only when the selection actually moved.
        if (minButtonNum != tempMin) minButtonNum = tempMin;
    }
}
