// Stand-in for UnityEngine.UI: the components hold their values and raise their events; nothing
// is drawn. Button, Slider, InputField and Dropdown raise their events as the player's input
// would (the host clicks and types through them); a GridLayoutGroup places its children in rows.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// The methods here store nothing; Unity's VertexHelper keeps the added vertices and triangles
    /// to fill a mesh.
    /// </summary>
    public class VertexHelper
    {
        public void Clear()
        {
        }

        public void AddVert(Vector3 position, Color32 color, Vector2 uv0, Vector2 uv1, Vector3 normal, Vector4 tangent)
        {
        }

        public void AddTriangle(int idx0, int idx1, int idx2)
        {
        }
    }

    public abstract class Graphic : UIBehaviour
    {
        [SerializeField]
        private Color m_Color = Color.white;
        [SerializeField]
        private Material m_Material;
        [SerializeField]
        private bool m_RaycastTarget = true;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public virtual Material material
        {
            get { return m_Material != null ? m_Material : defaultMaterial; }
            set { m_Material = value; }
        }

        private static Material s_Default;

        public static Material defaultMaterial
        {
            get { return s_Default ?? (s_Default = new Material(Shader.Find("UI/Default"))); }
        }

        public virtual bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        public Canvas canvas
        {
            get { return GetComponentInParent<Canvas>(); }
        }

        /// <summary>
        /// Null here; Unity's Graphic returns the white texture, and its Image returns the sprite's
        /// texture, which this Image does not override.
        /// </summary>
        public virtual Texture mainTexture
        {
            get { return null; }
        }

        public virtual void SetNativeSize()
        {
        }

        // Rebuilds the mesh at once (Unity does it before drawing).
        public virtual void SetAllDirty()
        {
            OnPopulateMesh(new VertexHelper());
        }

        public Rect GetPixelAdjustedRect()
        {
            return rectTransform.rect;
        }

        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
        public virtual Material GetModifiedMaterial(Material baseMaterial)
        {
            return baseMaterial;
        }
    }

    public class Image : MaskableGraphic
    {
        [SerializeField]
        private Sprite m_Sprite;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public float preferredWidth
        {
            get { return m_Sprite != null ? m_Sprite.rect.width : 0f; }
        }

        public override void SetNativeSize()
        {
            if (m_Sprite != null)
                rectTransform.sizeDelta = new Vector2(m_Sprite.rect.width, m_Sprite.rect.height);
        }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField]
        private Texture m_Texture;
        [SerializeField]
        private Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

        public Texture texture
        {
            get { return m_Texture; }
            set { m_Texture = value; }
        }

        public Rect uvRect
        {
            get { return m_UVRect; }
            set { m_UVRect = value; }
        }

        public override Texture mainTexture
        {
            get { return m_Texture; }
        }

        public override void SetNativeSize()
        {
            if (m_Texture != null)
                rectTransform.sizeDelta = new Vector2(m_Texture.width, m_Texture.height);
        }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField]
        private string m_Text = "";
        private const int FontSize = 14;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }

        // No font here: a character is taken as half the font size wide.
        public float preferredWidth
        {
            get { return m_Text.Length * FontSize * 0.5f; }
        }
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField]
        private bool m_Interactable = true;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public bool IsInteractable()
        {
            return m_Interactable && isActiveAndEnabled;
        }

        /// <summary>
        /// Empty here; Unity makes this the event system's selected object.
        /// </summary>
        public virtual void Select()
        {
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField]
        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        /// <summary>
        /// Any pointer button clicks here; Unity's Button reacts to the left button only.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsInteractable())
                m_OnClick.Invoke();
        }
    }

    public class Slider : Selectable, IPointerDownHandler, IDragHandler
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        public float minValue = 0f;
        public float maxValue = 1f;
        public bool wholeNumbers;
        [SerializeField]
        private float m_Value;
        [SerializeField]
        private SliderEvent m_OnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged
        {
            get { return m_OnValueChanged; }
        }

        public float value
        {
            get { return m_Value; }
            set
            {
                float v = Mathf.Clamp(wholeNumbers ? (float)Math.Round(value) : value, minValue, maxValue);
                if (v == m_Value)
                    return;
                m_Value = v;
                m_OnValueChanged.Invoke(v);
            }
        }

        // A press or a drag sets the value at the pointer, along the slider's width.
        public void OnPointerDown(PointerEventData eventData)
        {
            OnDrag(eventData);
        }

        /// <summary>
        /// Measures along this slider's own rect, left to right; Unity uses the handle or fill
        /// area's parent rect and the slider's direction.
        /// </summary>
        public void OnDrag(PointerEventData eventData)
        {
            if (!IsInteractable())
                return;
            RectTransform rt = (RectTransform)transform;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, eventData.position, null, out Vector2 local);
            Rect r = rt.rect;
            value = Mathf.Lerp(minValue, maxValue, Mathf.Clamp01((local.x - r.x) / r.width));
        }
    }

    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public RectTransform content;
        public bool horizontal = true;
        public bool vertical = true;

        public void OnBeginDrag(PointerEventData eventData)
        {
        }

        // The content follows the drag on the scroll's axes.
        public void OnDrag(PointerEventData eventData)
        {
            if (content == null)
                return;
            // The content moves freely, with no clamping, elasticity or inertia; Unity's
            // ScrollRect keeps it to the viewport per its movement type.
            Vector2 p = content.anchoredPosition;
            if (horizontal)
                p.x += eventData.delta.x;
            if (vertical)
                p.y += eventData.delta.y;
            content.anchoredPosition = p;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
        }
    }

    public class InputField : Selectable
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [SerializeField]
        private string m_Text = "";
        public Graphic placeholder;
        public Text textComponent;
        [SerializeField]
        private SubmitEvent m_OnEndEdit = new SubmitEvent();

        public SubmitEvent onEndEdit
        {
            get { return m_OnEndEdit; }
        }

        public string text
        {
            get { return m_Text; }
            set
            {
                string v = value ?? "";
                if (v == m_Text)
                    return;
                m_Text = v;
                if (textComponent != null)
                    textComponent.text = v;
            }
        }

        public int caretPosition { get; set; }
        public int selectionAnchorPosition { get; set; }

        public void ActivateInputField()
        {
        }

        // Host-facing: the player types the text and leaves the field.
        public void Type(string value)
        {
            ActivateInputField();
            text = value;
            m_OnEndEdit.Invoke(m_Text);
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public string text;
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        [SerializeField]
        private List<OptionData> m_Options = new List<OptionData>();
        [SerializeField]
        private int m_Value;
        public Text captionText;
        [SerializeField]
        private DropdownEvent m_OnValueChanged = new DropdownEvent();

        public List<OptionData> options
        {
            get { return m_Options; }
        }

        public DropdownEvent onValueChanged
        {
            get { return m_OnValueChanged; }
        }

        public int value
        {
            get { return m_Value; }
            set
            {
                // With no options the value drops to 0, firing the event if it changed; Unity
                // changes nothing then.
                int v = m_Options.Count == 0 ? 0 : Mathf.Clamp(value, 0, m_Options.Count - 1);
                if (v == m_Value)
                    return;
                m_Value = v;
                RefreshShownValue();
                m_OnValueChanged.Invoke(v);
            }
        }

        public void RefreshShownValue()
        {
            // When the value lies past the options the caption keeps its text; Unity clamps to the
            // last option, or clears the caption when there are none.
            if (captionText != null && m_Value < m_Options.Count)
                captionText.text = m_Options[m_Value].text;
        }
    }

    public abstract class LayoutGroup : UIBehaviour
    {
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize = new Vector2(100f, 100f);
        public Vector2 spacing;

        // Places the active children in rows from the top left, as the layout would.
        void LateUpdate()
        {
            RectTransform rt = transform as RectTransform;
            if (rt == null)
                return;
            int columns = Math.Max(1, (int)((rt.rect.width + spacing.x) / (cellSize.x + spacing.x)));
            int i = 0;
            foreach (Transform child in transform)
            {
                if (!child.gameObject.activeSelf || !(child is RectTransform c))
                    continue;
                c.sizeDelta = cellSize;
                c.pivot = new Vector2(0.5f, 0.5f);
                c.anchoredPosition = new Vector2(rt.rect.x + (i % columns) * (cellSize.x + spacing.x) + cellSize.x / 2f,
                    rt.rect.y + rt.rect.height - (i / columns) * (cellSize.y + spacing.y) - cellSize.y / 2f);
                i++;
            }
        }
    }

    public class AspectRatioFitter : UIBehaviour
    {
        public float aspectRatio = 1f;
    }

    public class BaseRaycaster : UIBehaviour
    {
    }

    public class GraphicRaycaster : BaseRaycaster
    {
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            List<GameObject> mine = new List<GameObject>();
            foreach (GameObject go in Engine.AllSceneObjects())
                if (go.transform.IsChildOf(transform))
                    mine.Add(go);
            resultAppendList.AddRange(EventSystem.HitTest(mine, eventData.position));
        }
    }
}
