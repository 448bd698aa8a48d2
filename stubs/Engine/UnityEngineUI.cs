// Stand-in for Unity's UI, event system and TextMesh Pro (UnityEngine.UI, UnityEngine.EventSystems,
// UnityEngine.Events, TMPro): only the members this project calls. Not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
        public int fontSize { get; set; } = 14;
        // No wrapping: one line per line break.
        public float preferredHeight { get { return (text ?? "").Split('\n').Length * (fontSize + 2); } }
    }

    public class Image : Graphic
    {
        float fill = 1f;
        public Sprite sprite { get; set; }
        public Material material { get; set; }
        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
        public void SetNativeSize()
        {
            // Unity sizes from the sprite's own rect divided by its pixels per unit; this stub
            // takes the whole texture's pixel size.
            if (sprite != null && sprite.texture != null)
                rectTransform.sizeDelta = new Vector2(sprite.texture.width, sprite.texture.height);
        }
    }

    public class Button : MonoBehaviour
    {
        public Image image { get { return GetComponent<Image>(); } }
        public bool interactable { get; set; } = true;
    }

    public class Slider : MonoBehaviour
    {
        float current, min, max = 1f;
        public float minValue { get { return min; } set { min = value; this.value = current; } }
        public float maxValue { get { return max; } set { max = value; this.value = current; } }
        public float value
        {
            get { return current; }
            set
            {
                float old = current;
                current = Mathf.Clamp(value, min, max);
                // Listeners get no argument here, unlike Unity, whose Slider.onValueChanged is a
                // UnityEvent<float> that passes the new value.
                if (current != old) onValueChanged.Invoke();
            }
        }
        // Invoked when value changes, as the scene wires it.
        public UnityEngine.Events.UnityEvent onValueChanged = new UnityEngine.Events.UnityEvent();
    }

    public class InputField : MonoBehaviour
    {
        public string text { get; set; } = "";
    }

    public class ScrollRect : MonoBehaviour
    {
        public Vector2 velocity { get; set; }
        public void StopMovement() { velocity = Vector2.zero; }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }

        void OnEnable() { current = this; }
        void OnDisable() { if (current == this) current = null; }

        // Every active object whose rectangle (centred on its position, sizeDelta times its scale)
        // holds the pointer, topmost (last drawn) first.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            List<GameObject> drawn = EngineLoop.DrawOrder();
            // Unlike Unity, which asks each raycaster and hits only graphics marked as raycast
            // targets, this test takes any drawn object and ignores pivot and rotation.
            for (int i = drawn.Count - 1; i >= 0; i--)
            {
                RectTransform rt = (RectTransform)drawn[i].transform;
                Vector2 size = rt.sizeDelta;
                if (size.x == 0 && size.y == 0) continue;
                Vector3 centre = rt.position;
                float halfW = Math.Abs(size.x * rt.localScale.x) / 2, halfH = Math.Abs(size.y * rt.localScale.y) / 2;
                if (Math.Abs(eventData.position.x - centre.x) <= halfW && Math.Abs(eventData.position.y - centre.y) <= halfH)
                    raycastResults.Add(new RaycastResult { gameObject = drawn[i] });
            }
        }
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
        public Vector2 position { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        readonly List<Action> listeners = new List<Action>();
        public void AddListener(Action call) { listeners.Add(call); }
        public void Invoke() { foreach (Action a in listeners.ToArray()) a(); }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text { get; set; } = "";
    }
}
