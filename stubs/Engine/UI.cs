// Stand-in for the Unity engine's UI and TextMeshPro: the values a canvas would draw, and the
// buttons and scroll list that the host presses and drags.
using System;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public enum Type
        {
            Simple,
            Filled
        }

        float fill = 1f;
        public Sprite sprite;
        public Type type;

        /// <summary>Kept within 0 to 1, as the engine does.</summary>
        public float fillAmount
        {
            get { return fill; }
            set { fill = Mathf.Clamp01(value); }
        }
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            Action listeners;

            public void AddListener(Action call)
            {
                listeners += call;
            }

            public void Invoke()
            {
                listeners?.Invoke();
            }
        }
    }

    public class ScrollRect : Behaviour
    {
        public bool horizontal = true;
        public RectTransform content;
        public Action onBeginDrag;
        public Action onEndDrag;

        /// <summary>A drag by the host: begin, move the content, let go.</summary>
        public void Drag(float delta)
        {
            onBeginDrag?.Invoke();
            content.anchoredPosition += horizontal ? new Vector2(delta, 0) : new Vector2(0, delta);
            onEndDrag?.Invoke();
        }
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.Behaviour
    {
        public string text = "";
    }

    public class TextMeshPro : TMP_Text
    {
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
