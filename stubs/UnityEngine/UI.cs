// Stands in for Unity's uGUI (UnityEngine.UI): graphics keep their values; buttons, sliders, input fields, scroll views and dropdowns run their events.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum HorizontalWrapMode { Wrap, Overflow }
    public enum VerticalWrapMode { Truncate, Overflow }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public virtual Material material { get; set; }
        public virtual bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
        public Canvas canvas { get { return EventSystem.Up<Canvas>(gameObject); } }
        public virtual Texture mainTexture { get { return null; } }
        public virtual void SetNativeSize() { }
        public virtual void SetAllDirty() { }
        public virtual void SetVerticesDirty() { }
        public virtual void SetMaterialDirty() { }
        /// <summary>
        /// Sets only the alpha of the graphic's own color, at once, and ignores duration; Unity
        /// tweens the CanvasRenderer's color over time and leaves color unchanged.
        /// </summary>
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { Color c = color; c.a = alpha; color = c; }
        /// <summary>
        /// Assigns color at once and ignores duration and useAlpha, where Unity tweens the
        /// renderer's color.
        /// </summary>
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) { color = targetColor; }
    }

    public abstract class MaskableGraphic : Graphic
    {
        public bool maskable { get; set; } = true;
    }

    public class Text : MaskableGraphic
    {
        string value = "";
        public virtual string text { get { return value; } set { this.value = value ?? ""; } }
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public float lineSpacing { get; set; } = 1;
        public bool supportRichText { get; set; } = true;
        public bool resizeTextForBestFit { get; set; }
        public HorizontalWrapMode horizontalOverflow { get; set; }
        public VerticalWrapMode verticalOverflow { get; set; }
        /// <summary>Plain estimate: half a font size per character of the longest line, rich-text tags left out.</summary>
        public float preferredWidth
        {
            get { return System.Text.RegularExpressions.Regex.Replace(value, "<[^>]*>", "").Split('\n').Max(l => l.Length) * fontSize * 0.5f; }
        }
        /// <summary>
        /// Counts only explicit newlines; Unity measures the text with the font's text generator.
        /// </summary>
        public float preferredHeight { get { return value.Split('\n').Length * fontSize * lineSpacing; } }
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
        float fill = 1;
        public Sprite sprite { get; set; }
        public Sprite overrideSprite { get { return overrideSpr ?? sprite; } set { overrideSpr = value; } }
        Sprite overrideSpr;
        public Type type { get; set; }
        public FillMethod fillMethod { get; set; }
        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
        public int fillOrigin { get; set; }
        public bool fillClockwise { get; set; } = true;
        public bool preserveAspect { get; set; }
        /// <summary>
        /// Gives null without a sprite and ignores overrideSprite; Unity's Image uses the override
        /// sprite and falls back to a white texture.
        /// </summary>
        public override Texture mainTexture { get { return sprite != null ? sprite.texture : null; } }
        public override void SetNativeSize() { if (sprite != null) rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height); }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
        public Rect uvRect { get; set; } = new Rect(0, 0, 1, 1);
        public override Texture mainTexture { get { return texture; } }
        public override void SetNativeSize() { if (texture != null) rectTransform.sizeDelta = new Vector2(texture.width, texture.height); }
    }

    public class Selectable : UIBehaviour, ISelectHandler, IDeselectHandler
    {
        public bool interactable { get; set; } = true;
        Graphic target;
        /// <summary>On a scene or prefab object, the Image beside it (as the editor sets it).</summary>
        public Graphic targetGraphic { get { if (target == null && gameObject.IsAuto) target = GetComponent<Image>(); return target; } set { target = value; } }
        public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
        /// <summary>Interactable, enabled, active, and no enclosing CanvasGroup that turns interaction off.</summary>
        public virtual bool IsInteractable()
        {
            if (!interactable) return false;
            for (Transform t = transform; t != null; t = t.parent)
                foreach (CanvasGroup g in t.gameObject.GetComponents<CanvasGroup>())
                {
                    if (!g.enabled) continue;
                    if (!g.interactable) return false;
                    if (g.ignoreParentGroups) return true;
                }
            return true;
        }
        public virtual void Select() { EventSystem.current?.SetSelectedGameObject(gameObject); }
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Any pointer button clicks here; Unity's Button only reacts to the left button.
            if (IsActive() && IsInteractable()) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public readonly ToggleEvent onValueChanged = new ToggleEvent();
        bool on;
        public bool isOn { get { return on; } set { if (on == value) return; on = value; onValueChanged.Invoke(value); } }
        public void SetIsOnWithoutNotify(bool value) { on = value; }
        /// <summary>
        /// No toggle group is checked and any button toggles; Unity ignores non-left clicks and
        /// lets a group keep one toggle on.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) { if (IsActive() && IsInteractable()) isOn = !isOn; }
    }

    public class Slider : Selectable, IDragHandler
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged { get; } = new SliderEvent();
        float min, max = 1, val;
        bool rangeSet;
        public bool wholeNumbers { get; set; }
        public float minValue { get { return min; } set { min = value; rangeSet = true; Set(val); } }
        public float maxValue { get { return max; } set { max = value; rangeSet = true; Set(val); } }
        /// <summary>A slider from a scene placeholder has no inspector range, so values are clamped only once the code has set one.</summary>
        public virtual float value { get { return val; } set { Set(value); } }
        public float normalizedValue { get { return max == min ? 0 : (val - min) / (max - min); } set { this.value = Mathf.Lerp(min, max, value); } }
        public void SetValueWithoutNotify(float input) { Set(input, false); }
        void Set(float input, bool notify = true)
        {
            if (rangeSet) input = Mathf.Clamp(input, min, max);
            if (wholeNumbers) input = Mathf.Round(input);
            if (val == input) return;
            val = input;
            if (notify) onValueChanged.Invoke(input);
        }
        public virtual void OnDrag(PointerEventData eventData)
        {
            RectTransform rt = (RectTransform)transform;
            // Moves the value by the horizontal drag delta over the slider's width, whatever the
            // slider's direction; Unity sets the value from the pointer's position in the handle
            // area.
            if (IsActive() && IsInteractable() && rt.sizeDelta.x > 0) normalizedValue += eventData.delta.x / rt.sizeDelta.x;
        }
    }

    public class Scrollbar : Selectable
    {
        [Serializable] public class ScrollEvent : UnityEvent<float> { }
        public ScrollEvent onValueChanged { get; } = new ScrollEvent();
        float val;
        public float value { get { return val; } set { float v = Mathf.Clamp01(value); if (v == val) return; val = v; onValueChanged.Invoke(v); } }
        /// <summary>
        /// Kept as set, with no clamping; Unity's Scrollbar clamps size to 0..1.
        /// </summary>
        public float size { get; set; } = 0.2f;
    }

    public class InputField : Selectable, IPointerClickHandler
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged { get; } = new OnChangeEvent();
        public SubmitEvent onEndEdit { get; } = new SubmitEvent();
        public ContentType contentType { get; set; }
        public int characterLimit { get; set; }
        public Text textComponent { get; set; }
        public Graphic placeholder { get; set; }
        public bool isFocused { get; private set; }
        string value = "";
        /// <summary>Setting the text applies the character limit, mirrors it into the text component (masked for passwords) and fires onValueChanged when it changed.</summary>
        public string text
        {
            get { return value; }
            set
            {
                string v = value ?? "";
                // Only the limit trims the text; Unity's InputField also drops characters the
                // content type rejects and, on single-line fields, newlines.
                if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
                if (v == this.value) return;
                this.value = v;
                if (textComponent != null) textComponent.text = contentType == ContentType.Password || contentType == ContentType.Pin ? new string('*', v.Length) : v;
                if (placeholder != null) placeholder.enabled = v.Length == 0;
                if (!quiet) onValueChanged.Invoke(v);
            }
        }
        bool quiet;
        public void SetTextWithoutNotify(string input) { quiet = true; try { text = input; } finally { quiet = false; } }
        /// <summary>
        /// Focus takes effect at once; Unity activates the field on its next update.
        /// </summary>
        public void ActivateInputField() { isFocused = true; }
        public void DeactivateInputField()
        {
            if (!isFocused) return;
            isFocused = false;
            onEndEdit.Invoke(value);
        }
        public virtual void OnPointerClick(PointerEventData eventData) { if (IsActive() && IsInteractable()) ActivateInputField(); }
        public override void OnDeselect(BaseEventData eventData) { DeactivateInputField(); }
        /// <summary>Host hook: the user focuses the field, types <paramref name="input"/> in place of its text and leaves it (onValueChanged, then onEndEdit).</summary>
        public void Enter(string input)
        {
            if (!IsActive() || !IsInteractable()) return;
            ActivateInputField();
            text = input;
            DeactivateInputField();
        }
    }

    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        public ScrollRectEvent onValueChanged { get; } = new ScrollRectEvent();
        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        /// <summary>
        /// Only stored: nothing here moves content by it, and there is no inertia or elasticity as
        /// in Unity.
        /// </summary>
        public Vector2 velocity { get; set; }
        Vector2 normal = new Vector2(0, 1);
        RectTransform View { get { return viewport ?? (RectTransform)transform; } }
        Vector2 Hidden { get { return content == null ? Vector2.zero : content.sizeDelta - View.sizeDelta; } }
        /// <summary>0..1 per axis; when content is larger than the view, content.anchoredPosition follows it (content anchored top-left).</summary>
        public Vector2 normalizedPosition
        {
            get { return normal; }
            set
            {
                Vector2 v = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y));
                if (v == normal) return;
                normal = v;
                Vector2 h = Hidden;
                if (content != null) content.anchoredPosition = new Vector2(h.x > 0 ? -v.x * h.x : content.anchoredPosition.x, h.y > 0 ? (1 - v.y) * h.y : content.anchoredPosition.y);
                onValueChanged.Invoke(v);
            }
        }
        public float horizontalNormalizedPosition { get { return normal.x; } set { normalizedPosition = new Vector2(value, normal.y); } }
        public float verticalNormalizedPosition { get { return normal.y; } set { normalizedPosition = new Vector2(normal.x, value); } }
        public void StopMovement() { velocity = Vector2.zero; }
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!IsActive()) return;
            Vector2 h = Hidden, d = eventData.delta;
            Vector2 v = normal;
            if (horizontal) v.x -= d.x / (h.x > 0 ? h.x : Mathf.Max(1, View.sizeDelta.x));
            if (vertical) v.y -= d.y / (h.y > 0 ? h.y : Mathf.Max(1, View.sizeDelta.y));
            normalizedPosition = v;
        }
        public virtual void OnEndDrag(PointerEventData eventData) { }
    }

    public class Dropdown : Selectable, IPointerClickHandler
    {
        public class OptionData
        {
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
            public OptionData(Sprite image) { this.image = image; }
            public OptionData(string text, Sprite image) { this.text = text; this.image = image; }
            public string text { get; set; }
            public Sprite image { get; set; }
        }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }
        public DropdownEvent onValueChanged { get; } = new DropdownEvent();
        public List<OptionData> options { get; set; } = new List<OptionData>();
        public Text captionText { get; set; }
        int val;
        public int value
        {
            get { return val; }
            set { int v = options.Count == 0 ? value : Mathf.Clamp(value, 0, options.Count - 1); if (v == val) return; val = v; RefreshShownValue(); onValueChanged.Invoke(v); }
        }
        public void RefreshShownValue() { if (captionText != null) captionText.text = val < options.Count ? options[val].text : ""; }
        public void AddOptions(List<OptionData> list) { options.AddRange(list); RefreshShownValue(); }
        public void AddOptions(List<string> list) { AddOptions(list.Select(s => new OptionData(s)).ToList()); }
        public void ClearOptions() { options.Clear(); val = 0; RefreshShownValue(); }
        /// <summary>A tap picks the next option (the list the real one would open has no objects here).</summary>
        public virtual void OnPointerClick(PointerEventData eventData) { if (IsActive() && IsInteractable() && options.Count > 0) value = (val + 1) % options.Count; }
    }

    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        public enum ScreenMatchMode { MatchWidthOrHeight, Expand, Shrink }
        public ScaleMode uiScaleMode { get; set; }
        public ScreenMatchMode screenMatchMode { get; set; }
        public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
        public float matchWidthOrHeight { get; set; }
        /// <summary>
        /// Kept as set; Unity's CanvasScaler recomputes the canvas scale from uiScaleMode and the
        /// screen on each update, and nothing here does.
        /// </summary>
        public float scaleFactor { get; set; } = 1;
    }

    public class GraphicRaycaster : BaseRaycaster
    {
        public enum BlockingObjects { None, TwoD, ThreeD, All }
        public BlockingObjects blockingObjects { get; set; }
        public bool ignoreReversedGraphics { get; set; } = true;
    }
}
