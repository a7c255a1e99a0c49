// Stand-in for the Unity engine's UI: Text, Image, RawImage, Selectable, Button, Dropdown, GridLayoutGroup.
// Text builds one quad per visible (non-white-space) character on one line centred on the pivot, each quad
// CharWidth x CharHeight local units, in the order top-left, top-right, bottom-right, bottom-left.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        public const float CharWidth = 10f;
        public const float CharHeight = 20f;

        string m_Text = "";

        public virtual string text
        {
            get { return m_Text; }
            set
            {
                string v = value ?? "";
                if (v != m_Text)
                {
                    m_Text = v;
                    SetVerticesDirty();
                }
            }
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            float x = -m_Text.Length * CharWidth / 2;
            float top = CharHeight / 2;
            float bottom = -CharHeight / 2;
            foreach (char ch in m_Text)
            {
                if (!char.IsWhiteSpace(ch))
                {
                    AddQuad(vh, new Vector3(x, top, 0), new Vector3(x + CharWidth, top, 0),
                        new Vector3(x + CharWidth, bottom, 0), new Vector3(x, bottom, 0), false);
                }
                x += CharWidth;
            }
        }
    }

    public class Image : MaskableGraphic
    {
        Sprite m_Sprite;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; SetAllDirty(); }
        }
    }

    public class RawImage : MaskableGraphic
    {
    }

    public class Selectable : UIBehaviour, ISelectHandler, IDeselectHandler
    {
        public bool interactable = true;

        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && interactable)
            {
                onClick.Invoke();
            }
        }
    }

    // Nothing is drawn, so the base handlers have no list to open or close.
    public class Dropdown : Selectable, IPointerClickHandler
    {
        public class DropdownEvent : UnityEvent<int>
        {
        }

        protected override void Awake()
        {
            base.Awake();
        }

        public virtual void OnPointerClick(PointerEventData eventData) { }
        public virtual void OnSubmit(BaseEventData eventData) { }
        public virtual void OnCancel(BaseEventData eventData) { }
    }

    // Holds its settings only; children keep the positions they are given.
    public class GridLayoutGroup : UIBehaviour
    {
        public int constraintCount = 2;
    }
}
