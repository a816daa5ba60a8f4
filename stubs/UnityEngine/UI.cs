// Stand-in for Unity's UnityEngine.UI: the UI components as plain values and events (Text, Image, Button.onClick,
// InputField, Toggle with its group, Slider, Scrollbar, ...). Nothing is drawn: layout groups and mesh effects are inert.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// One vertex of a UI mesh.
    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        static Material defaultMaterial;

        [SerializeField] protected Color m_Color = Color.white;
        [SerializeField] protected Material m_Material;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }

        /// The material set on it, else the shared default UI material.
        public virtual Material material
        {
            get
            {
                if (m_Material != null) return m_Material;
                if (defaultMaterial == null) defaultMaterial = new Material { name = "Default UI Material" };
                return defaultMaterial;
            }
            set { m_Material = value; }
        }

        public RectTransform rectTransform { get { return (RectTransform)transform; } }

        public virtual void SetNativeSize() { }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        [NonSerialized] Sprite m_OverrideSprite;
        [SerializeField] bool m_PreserveAspect;
        [SerializeField] float m_FillAmount = 1f;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        /// The sprite shown: the override when there is one, else sprite.
        public Sprite overrideSprite { get { return m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; } set { m_OverrideSprite = value; } }
        public bool preserveAspect { get { return m_PreserveAspect; } set { m_PreserveAspect = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }

        /// Sizes the RectTransform to the shown sprite's texture.
        public override void SetNativeSize()
        {
            // This stub sizes to the whole texture. Unity takes the sprite's rect divided by
            // pixelsPerUnit and also sets anchorMax to anchorMin.
            Sprite s = overrideSprite;
            if (s == null || s.texture == null) return;
            rectTransform.sizeDelta = new Vector2(s.texture.width, s.texture.height);
        }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;
        public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        [SerializeField] int m_FontSize = 14;
        [SerializeField] TextAnchor m_Alignment = TextAnchor.UpperLeft;

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
        public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; } }
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] Graphic m_TargetGraphic;
        [SerializeField] bool m_Interactable = true;

        /// The target graphic as an Image; on a prefab that the stand-in made it is the Image on the same object.
        public Image image
        {
            get
            {
                // Unity's getter only casts the target graphic and does no lookup.
                if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Image>();
                return m_TargetGraphic as Image;
            }
            set { m_TargetGraphic = value; }
        }
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
    }

    public class InputField : Selectable
    {
        [SerializeField] string m_Text = "";
        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] ToggleGroup m_Group;
        [SerializeField] bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        /// Setting a different value fires onValueChanged; turning on a toggle of a group turns the group's others off.
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                if (m_Group != null && IsActive())
                {
                    if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
                    {
                        m_IsOn = true;
                        m_Group.NotifyToggleOn(this);
                    }
                }
                onValueChanged.Invoke(m_IsOn);
            }
        }

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                if (m_Group != null) m_Group.UnregisterToggle(this);
                m_Group = value;
                // As in Unity, joining a group does not switch the group's other toggles off.
                if (value != null && IsActive()) value.RegisterToggle(this);
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (m_Group != null) m_Group.RegisterToggle(this);
        }

        protected override void OnDisable()
        {
            if (m_Group != null) m_Group.UnregisterToggle(this);
            base.OnDisable();
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] bool m_AllowSwitchOff;
        readonly List<Toggle> toggles = new List<Toggle>();

        public bool allowSwitchOff { get { return m_AllowSwitchOff; } set { m_AllowSwitchOff = value; } }

        internal void RegisterToggle(Toggle t) { if (!toggles.Contains(t)) toggles.Add(t); }
        internal void UnregisterToggle(Toggle t) { toggles.Remove(t); }

        internal bool AnyTogglesOn()
        {
            foreach (Toggle t in toggles) if (t != null && t.isOn) return true;
            return false;
        }

        internal void NotifyToggleOn(Toggle toggle)
        {
            // Unity first checks that the toggle belongs to the group and throws if not; this stub
            // has no such check.
            foreach (Toggle t in toggles.ToArray())
                if (t != null && t != toggle) t.isOn = false;
        }
    }

    public class Slider : Selectable
    {
        [SerializeField] float m_MaxValue = 1f;
        [SerializeField] float m_Value;

        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; this.value = m_Value; } }
        /// Kept between 0 and maxValue.
        public float value
        {
            get { return m_Value; }
            // Unity clamps between minValue and maxValue, rounds when wholeNumbers is set and
            // fires onValueChanged. This stub has a fixed floor of 0 and no event.
            set { m_Value = value < 0f ? 0f : value > m_MaxValue ? m_MaxValue : value; }
        }
    }

    public class Scrollbar : Selectable
    {
        [SerializeField] float m_Value;
        [SerializeField] float m_Size = 0.2f;

        public float value { get { return m_Value; } set { m_Value = Mathf.Clamp01(value); } }
        public float size { get { return m_Size; } set { m_Size = Mathf.Clamp01(value); } }
    }

    public abstract class LayoutGroup : UIBehaviour { }

    /// Inert: nothing is laid out in this stand-in.
    public class GridLayoutGroup : LayoutGroup { }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        public abstract void ModifyMesh(VertexHelper vh);
    }

    public class Shadow : BaseMeshEffect
    {
        [SerializeField] Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
        public Color effectColor { get { return m_EffectColor; } set { m_EffectColor = value; } }

        /// No mesh is built in this stand-in, so there is nothing to add.
        public override void ModifyMesh(VertexHelper vh) { }
    }

    public class Outline : Shadow { }

    /// The vertices of a UI mesh, as a plain list.
    public class VertexHelper
    {
        readonly List<UIVertex> verts = new List<UIVertex>();

        public int currentVertCount { get { return verts.Count; } }

        public void GetUIVertexStream(List<UIVertex> stream)
        {
            // Unity's stream lists three vertices per triangle, expanded from the indices. This
            // stub copies the stored vertices as they are.
            stream.Clear();
            stream.AddRange(verts);
        }

        public void PopulateUIVertex(ref UIVertex vertex, int i) { vertex = verts[i]; }
        public void SetUIVertex(UIVertex vertex, int i) { verts[i] = vertex; }
    }
}
