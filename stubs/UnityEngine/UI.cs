// Stand-in for the Unity engine: uGUI components (UnityEngine.UI). They keep the values set on
// them and raise their events; nothing is laid out or drawn.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        protected static Texture2D s_WhiteTexture = (Texture2D)Engine.BlankAsset(typeof(Texture2D), "UnityWhite");
        Color m_Color = Color.white;
        Material m_Material;
        bool m_RaycastTarget = true;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public virtual Material material { get { return m_Material; } set { m_Material = value; } }
        public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
        public virtual Texture mainTexture { get { return s_WhiteTexture; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        // Unity fades the renderer's tint, not Graphic.color; nothing is drawn here.
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) { }
        protected virtual void UpdateMaterial() { }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        Sprite m_Sprite;
        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public void SetNativeSize() { if (m_Sprite != null && rectTransform != null) rectTransform.sizeDelta = m_Sprite.rect.size; }
    }

    public class Text : MaskableGraphic
    {
        string m_Text = "";
        int m_FontSize = 14;
        TextAnchor m_Alignment = TextAnchor.UpperLeft;
        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
        public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; } }
        // Rough width: half the font size for ASCII, the full size for other characters.
        public virtual float preferredWidth
        {
            get { float w = 0; foreach (char c in m_Text) w += c < 128 ? 0.5f : 1f; return w * m_FontSize; }
        }
    }

    public struct ColorBlock
    {
        public Color normalColor { get; set; }
    }

    public struct SpriteState
    {
        public Sprite pressedSprite { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        ColorBlock m_Colors = new ColorBlock { normalColor = Color.white };
        SpriteState m_SpriteState;
        bool m_Interactable = true;
        Image m_Image;
        public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; } }
        public SpriteState spriteState { get { return m_SpriteState; } set { m_SpriteState = value; } }
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        // The target graphic; by default the Image on the same object, as the editor sets it up.
        public Image image { get { return m_Image != null ? m_Image : GetComponent<Image>(); } set { m_Image = value; } }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool m_IsOn;
        public bool isOn
        {
            get { return m_IsOn; }
            set { if (m_IsOn != value) { m_IsOn = value; onValueChanged.Invoke(value); } }
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        SliderEvent m_OnValueChanged = new SliderEvent();
        float m_Value;
        public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public virtual float value
        {
            get { return m_Value; }
            set { if (m_Value != value) { m_Value = value; m_OnValueChanged.Invoke(value); } }
        }
    }

    public class Scrollbar : Selectable
    {
        float m_Value;
        public float value { get { return m_Value; } set { m_Value = value; } }
    }

    public class InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string> { }
        public class OnChangeEvent : UnityEvent<string> { }
        SubmitEvent m_OnEndEdit = new SubmitEvent();
        OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        string m_Text = "";
        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public string text
        {
            get { return m_Text; }
            set { value = value ?? ""; if (m_Text != value) { m_Text = value; m_OnValueChanged.Invoke(value); } }
        }
        public void ActivateInputField() { }
    }

    public class Dropdown : Selectable
    {
        int m_Value;
        public int value { get { return m_Value; } set { m_Value = value; } }
    }

    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public class ScrollRectEvent : UnityEvent<Vector2> { }
        ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        bool m_Vertical = true;
        Scrollbar m_VerticalScrollbar;
        public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
        // On a placeholder a missing scrollbar is answered with a blank one.
        public Scrollbar verticalScrollbar
        {
            get
            {
                if (m_VerticalScrollbar == null && gameObject.lenient)
                    m_VerticalScrollbar = (Scrollbar)Engine.Blank(Engine.BlankChild(gameObject, "Scrollbar Vertical"), typeof(Scrollbar));
                return m_VerticalScrollbar;
            }
            set { m_VerticalScrollbar = value; }
        }
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData) { }
    }

    public class VerticalLayoutGroup : UIBehaviour
    {
        public void SetLayoutVertical() { }
    }

    public class HorizontalLayoutGroup : UIBehaviour { }

    public class LayoutElement : UIBehaviour
    {
        float m_PreferredWidth = -1, m_PreferredHeight = -1;
        public virtual float preferredWidth { get { return m_PreferredWidth; } set { m_PreferredWidth = value; } }
        public virtual float preferredHeight { get { return m_PreferredHeight; } set { m_PreferredHeight = value; } }
    }
}
