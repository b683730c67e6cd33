// Stand-in for the engine's UI layer (Canvas, UnityEngine.UI, EventSystems, Events): components keep the values set on them; nothing is drawn, and only a horizontal layout group lays out its children.
// The EventSystem clicks a button when a touch begins and ends on it; a rect's world corners are screen pixels (a screen-space canvas).
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
    }

    public class CanvasGroup : Component
    {
        public float alpha { get; set; } = 1f;
    }

    [Serializable]
    public class RectOffset
    {
        public int left { get; set; }
        public int right { get; set; }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    // Serializable, so Instantiate gives each copy its own listener list.
    [Serializable]
    public class UnityEvent
    {
        private readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            _listeners.Add(call);
        }

        public void RemoveAllListeners()
        {
            _listeners.Clear();
        }

        public void Invoke()
        {
            foreach (UnityAction call in _listeners.ToArray())
            {
                call();
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
    }

    public class EventSystem : UIBehaviour
    {
        readonly Dictionary<int, Button> pressed = new Dictionary<int, Button>();

        /// <summary>
        /// Reads touches only. Unity's EventSystem works through an input module that also takes
        /// the mouse.
        /// </summary>
        void Update()
        {
            foreach (Touch touch in Input.touches)
            {
                Button button;
                if (touch.phase == TouchPhase.Began)
                {
                    pressed[touch.fingerId] = ButtonAt(touch.position);
                }
                else if ((touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) && pressed.TryGetValue(touch.fingerId, out button))
                {
                    pressed.Remove(touch.fingerId);
                    if (touch.phase == TouchPhase.Ended && button != null && button == ButtonAt(touch.position))
                    {
                        button.onClick.Invoke();
                    }
                }
            }
        }

        // The interactable button under the topmost graphic or button that holds the point, if any.
        public static Button ButtonAt(Vector2 point)
        {
            UIBehaviour top = null;
            List<int> topOrder = null;
            foreach (Object o in Engine.FindObjects(typeof(UIBehaviour)))
            {
                UIBehaviour ui = (UIBehaviour)o;
                RectTransform rect = ui.transform as RectTransform;
                // A Button is hit on its own rect even without a Graphic, unlike Unity, where only
                // raycast-target Graphics are hit.
                bool target = ui is Button || (ui is Graphic && ((Graphic)ui).raycastTarget && rect != null && rect.sizeDelta.x * rect.sizeDelta.y > 0f);
                if (target && ui.enabled && rect != null && RectTransformUtility.RectangleContainsScreenPoint(rect, point, null))
                {
                    List<int> order = DrawOrder(ui.transform);
                    if (top == null || !Above(topOrder, order))
                    {
                        top = ui;
                        topOrder = order;
                    }
                }
            }
            for (Transform t = top == null ? null : top.transform; t != null; t = t.parent)
            {
                Button button = t.GetComponent<Button>();
                if (button != null && button.enabled)
                {
                    return button.interactable ? button : null;
                }
            }
            return null;
        }

        static List<int> DrawOrder(Transform t)
        {
            List<int> order = new List<int>();
            for (; t.parent != null; t = t.parent)
            {
                order.Insert(0, t.parent.children.IndexOf(t));
            }
            order.Insert(0, Engine.objects.IndexOf(t.gameObject));
            return order;
        }

        // Later siblings, and children over their parents, are drawn on top.
        static bool Above(List<int> x, List<int> y)
        {
            for (int i = 0; i < Math.Min(x.Count, y.Count); i++)
            {
                if (x[i] != y[i])
                {
                    return x[i] > y[i];
                }
            }
            return x.Count > y.Count;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public bool raycastTarget = true;
        public Color color { get; set; } = Color.white;
        /// <summary>
        /// When unset, this gives null; Unity's Graphic.material gives the default UI material
        /// instead.
        /// </summary>
        public Material material { get; set; }
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        private Image _image;

        public bool interactable { get; set; } = true;

        // Like the engine's target graphic, usually the Image beside the control.
        public Image image
        {
            get { return _image != null ? _image : GetComponent<Image>(); }
            set { _image = value; }
        }
    }

    public class Button : Selectable
    {
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }
    }

    public class InputField : Selectable
    {
        public string text { get; set; } = "";

        public bool isFocused
        {
            // Always false here; Unity's InputField reports true while it holds keyboard focus.
            get { return false; }
        }

        /// <summary>
        /// Does nothing here; in Unity it moves the caret to the end of the text.
        /// </summary>
        public void MoveTextEnd(bool shift)
        {
        }
    }

    public class ScrollRect : UIBehaviour
    {
        public float horizontalNormalizedPosition { get; set; }
        public float verticalNormalizedPosition { get; set; }
    }

    public class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
    }

    public class HorizontalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }

        // Lays the active children out in a row from the group's left edge after padding.left, each as large as its
        // LayoutElement's minimum size and centred vertically.
        void LateUpdate()
        {
            float x = -((RectTransform)transform).sizeDelta.x * 0.5f + padding.left;
            for (int i = 0; i < transform.childCount; i++)
            {
                RectTransform child = transform.GetChild(i) as RectTransform;
                LayoutElement size = child == null ? null : child.GetComponent<LayoutElement>();
                // Children without a LayoutElement are skipped and left where they are, unlike
                // Unity, which lays out every active child.
                if (size != null && child.gameObject.activeSelf)
                {
                    child.sizeDelta = new Vector2(size.minWidth, size.minHeight);
                    child.localPosition = new Vector3(x + size.minWidth * 0.5f, 0f, 0f);
                    x += size.minWidth + spacing;
                }
            }
        }
    }

    public class LayoutElement : UIBehaviour
    {
        public float minWidth { get; set; }
        public float minHeight { get; set; }
    }

    /// <summary>
    /// Does nothing here; Unity's ContentSizeFitter resizes its rect to fit the content.
    /// </summary>
    public class ContentSizeFitter : UIBehaviour
    {
    }

    public class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
    }
}
