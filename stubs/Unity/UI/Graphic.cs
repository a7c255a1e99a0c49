// Stand-in for the Unity engine's UI: UIBehaviour, Graphic/MaskableGraphic, UIVertex, VertexHelper, mesh effects.
// A Graphic marked dirty is rebuilt at the end of the frame (UnityEngine.Frames.EndOfFrame), or at once by Rebuild():
// OnPopulateMesh fills a VertexHelper, then every enabled IMeshModifier on the same GameObject runs ModifyMesh.
// The result stays readable: `vertices` (as built) and `GetUIVertexStream()` (one vertex per triangle corner).
// Mesh positions are in the RectTransform's local units: the rect is sizeDelta centred on the pivot.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }

        public virtual bool IsActive()
        {
            return enabled && gameObject.activeInHierarchy;
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;

    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
    }

    public class VertexHelper
    {
        readonly List<UIVertex> verts = new List<UIVertex>();
        readonly List<int> indices = new List<int>();

        public int currentVertCount { get { return verts.Count; } }

        public void Clear()
        {
            verts.Clear();
            indices.Clear();
        }

        public void AddVert(UIVertex v) { verts.Add(v); }

        public void AddTriangle(int idx0, int idx1, int idx2)
        {
            indices.Add(idx0);
            indices.Add(idx1);
            indices.Add(idx2);
        }

        // One vertex per triangle corner (a quad gives 6).
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (int i in indices)
            {
                stream.Add(verts[i]);
            }
        }

        // Every three vertices form a triangle of their own.
        public void AddUIVertexTriangleStream(List<UIVertex> stream)
        {
            int start = verts.Count;
            verts.AddRange(stream);
            for (int i = 0; i + 2 < stream.Count; i += 3)
            {
                AddTriangle(start + i, start + i + 1, start + i + 2);
            }
        }

        internal void CopyTo(List<UIVertex> v, List<int> idx)
        {
            v.Clear();
            v.AddRange(verts);
            idx.Clear();
            idx.AddRange(indices);
        }
    }

    public interface IMeshModifier
    {
        void ModifyMesh(VertexHelper vh);
    }

    public abstract class Graphic : UIBehaviour
    {
        static readonly List<Graphic> dirty = new List<Graphic>();

        Color m_Color = Color.white;
        [System.NonSerialized]
        bool isDirty;
        readonly List<UIVertex> m_Vertices = new List<UIVertex>();
        readonly List<int> m_Indices = new List<int>();

        public bool raycastTarget = true;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; SetVerticesDirty(); }
        }

        protected bool useLegacyMeshGeneration { get; set; }

        public RectTransform rectTransform { get { return transform as RectTransform; } }

        // The mesh of the last rebuild, vertices as built (a quad: 4, or 6 once a mesh effect rewrote it as a stream).
        public List<UIVertex> vertices { get { return m_Vertices; } }

        // The mesh of the last rebuild, one vertex per triangle corner (6 per quad).
        public List<UIVertex> GetUIVertexStream()
        {
            List<UIVertex> stream = new List<UIVertex>();
            foreach (int i in m_Indices)
            {
                stream.Add(m_Vertices[i]);
            }
            return stream;
        }

        public virtual void SetAllDirty()
        {
            SetVerticesDirty();
        }

        public virtual void SetVerticesDirty()
        {
            // As in Unity, an inactive Graphic is not queued; OnEnable marks it dirty again.
            if (!IsActive() || isDirty)
            {
                return;
            }
            isDirty = true;
            dirty.Add(this);
            Frames.EndOfFrame -= RebuildDirty;
            Frames.EndOfFrame += RebuildDirty;
        }

        static void RebuildDirty()
        {
            Graphic[] list = dirty.ToArray();
            dirty.Clear();
            foreach (Graphic g in list)
            {
                g.isDirty = false;
                try
                {
                    if (g != null && g.IsActive())
                    {
                        g.Rebuild();
                    }
                }
                catch (System.Exception e)
                {
                    Frames.LogException(e);
                }
            }
        }

        public void Rebuild()
        {
            isDirty = false;
            VertexHelper vh = new VertexHelper();
            OnPopulateMesh(vh);
            foreach (Component c in GetComponents<Component>())
            {
                IMeshModifier modifier = c as IMeshModifier;
                Behaviour b = c as Behaviour;
                if (modifier != null && (b == null || b.enabled))
                {
                    modifier.ModifyMesh(vh);
                }
            }
            vh.CopyTo(m_Vertices, m_Indices);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetAllDirty();
        }

        // The rect in local units: sizeDelta centred on the pivot (zero without a RectTransform).
        void GetRect(out float xMin, out float yMin, out float xMax, out float yMax)
        {
            Vector2 size = rectTransform != null ? rectTransform.sizeDelta : Vector2.zero;
            xMin = -size.x / 2;
            yMin = -size.y / 2;
            xMax = size.x / 2;
            yMax = size.y / 2;
        }

        // One quad over the rect in `color`: bottom-left, top-left, top-right, bottom-right.
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            float xMin, yMin, xMax, yMax;
            GetRect(out xMin, out yMin, out xMax, out yMax);
            AddQuad(vh, new Vector3(xMin, yMax, 0), new Vector3(xMax, yMax, 0), new Vector3(xMax, yMin, 0),
                new Vector3(xMin, yMin, 0), true);
        }

        // Adds a quad from its corners; bottomFirst orders it BL, TL, TR, BR (Graphic), else TL, TR, BR, BL (Text).
        internal void AddQuad(VertexHelper vh, Vector3 tl, Vector3 tr, Vector3 br, Vector3 bl, bool bottomFirst)
        {
            int start = vh.currentVertCount;
            Color32 c = color;
            Vector3[] corners = bottomFirst ? new[] { bl, tl, tr, br } : new[] { tl, tr, br, bl };
            foreach (Vector3 p in corners)
            {
                vh.AddVert(new UIVertex { position = p, color = c });
            }
            vh.AddTriangle(start, start + 1, start + 2);
            vh.AddTriangle(start + 2, start + 3, start);
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public abstract class BaseMeshEffect : UIBehaviour, IMeshModifier
    {
        public Graphic graphic { get { return GetComponent<Graphic>(); } }

        public abstract void ModifyMesh(VertexHelper vh);

        protected override void OnEnable()
        {
            base.OnEnable();
            if (graphic != null)
            {
                graphic.SetVerticesDirty();
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            if (graphic != null)
            {
                graphic.SetVerticesDirty();
            }
        }
    }
}
