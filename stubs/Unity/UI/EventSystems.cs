// Stand-in for the Unity engine's UI: UnityEngine.EventSystems (event data, handler interfaces) and PointerInput,
// which plays the touch input module: the host and the tests call Down/Up/Click with screen points.
//
// UI coordinates: a UI object's RectTransform has a world position like any Transform; its screen point follows the
// camera convention (screen = world * 100 + screen centre, pixels from the bottom-left). Its hit rect is sizeDelta
// screen pixels centred on that point (scale and rotation ignored); a zero sizeDelta, or no RectTransform, covers
// the whole screen. A point hits the topmost (last in hierarchy order: the scene's roots, then the roots kept across
// scene loads (the app's canvases, drawn above the scene), each in creation order, then children in sibling order,
// depth first) active and enabled Graphic with raycastTarget whose rect holds the point.
// Events start at that object and go to the first object up its parents that has an active handler, as
// Unity's ExecuteEvents does. Down: selection (ISelectHandler/IDeselectHandler) moves to the hit's first
// ISelectHandler, then IPointerDownHandler; the pressed object is the one that took the down event, else the
// first IPointerClickHandler up the parents. Up: IPointerUpHandler on the pressed object, then
// IPointerClickHandler on it when the point's click handler is the same object.
using System;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }

    public static class PointerInput
    {
        static PointerEventData current;
        static GameObject pressed, selected;

        public static void Down(Vector2 screenPos)
        {
            GameObject hit = Raycast(screenPos);
            current = new PointerEventData { position = screenPos };

            Select(hit != null ? HandlerOf<ISelectHandler>(hit) : null);
            GameObject press = hit != null ? ExecuteHierarchy<IPointerDownHandler>(hit, h => h.OnPointerDown(current)) : null;
            if (press == null && hit != null)
            {
                press = HandlerOf<IPointerClickHandler>(hit);
            }
            pressed = press;
        }

        public static void Up(Vector2 screenPos)
        {
            if (current == null)
            {
                return;
            }
            current.position = screenPos;
            GameObject hit = Raycast(screenPos);
            if (pressed != null)
            {
                Execute<IPointerUpHandler>(pressed, h => h.OnPointerUp(current));
                if (hit != null && HandlerOf<IPointerClickHandler>(hit) == pressed)
                {
                    Execute<IPointerClickHandler>(pressed, h => h.OnPointerClick(current));
                }
            }
            current = null;
            pressed = null;
        }

        public static void Click(Vector2 screenPos)
        {
            Down(screenPos);
            Up(screenPos);
        }

        // The topmost object under the point whose Graphic takes raycasts, or null.
        public static GameObject Raycast(Vector2 screenPos)
        {
            GameObject hit = null;
            GameObject[] all = GameObject.s_All.ToArray();
            foreach (bool kept in new[] { false, true })
            {
                foreach (GameObject go in all)
                {
                    if (go.transform.parent == null && go.m_KeepOnLoad == kept)
                    {
                        Visit(go.transform, screenPos, ref hit);
                    }
                }
            }
            return hit;
        }

        // Depth first in hierarchy order, so the last object hit is the topmost.
        static void Visit(Transform t, Vector2 p, ref GameObject hit)
        {
            if (!t.gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (Graphic g in t.GetComponents<Graphic>())
            {
                if (g.raycastTarget && g.IsActive() && Contains(g, p))
                {
                    hit = t.gameObject;
                }
            }
            for (int i = 0; i < t.childCount; i++)
            {
                Visit(t.GetChild(i), p, ref hit);
            }
        }

        static bool Contains(Graphic g, Vector2 p)
        {
            RectTransform rt = g.rectTransform;
            if (rt == null || (rt.sizeDelta.x == 0 && rt.sizeDelta.y == 0))
            {
                return true;
            }
            Vector3 w = rt.position;
            float cx = w.x * 100f + Screen.width / 2f;
            float cy = w.y * 100f + Screen.height / 2f;
            return Math.Abs(p.x - cx) <= rt.sizeDelta.x / 2 && Math.Abs(p.y - cy) <= rt.sizeDelta.y / 2;
        }

        static void Select(GameObject go)
        {
            if (go == selected)
            {
                return;
            }
            BaseEventData data = new BaseEventData();
            if (selected != null)
            {
                Execute<IDeselectHandler>(selected, h => h.OnDeselect(data));
            }
            selected = go;
            if (go != null)
            {
                Execute<ISelectHandler>(go, h => h.OnSelect(data));
            }
        }

        static bool CanSend(Component c)
        {
            Behaviour b = c as Behaviour;
            return b == null || (b.enabled && b.gameObject.activeInHierarchy);
        }

        // The first object from go up its parents with an active T component.
        static GameObject HandlerOf<T>(GameObject go) where T : IEventSystemHandler
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                foreach (Component c in t.GetComponents<Component>())
                {
                    if (c is T && CanSend(c))
                    {
                        return t.gameObject;
                    }
                }
            }
            return null;
        }

        static bool Execute<T>(GameObject go, Action<T> call) where T : IEventSystemHandler
        {
            if (go == null)
            {
                return false;
            }
            bool any = false;
            foreach (Component c in go.GetComponents<Component>())
            {
                if (c is T && CanSend(c))
                {
                    // As in Unity, a handler's exception is logged and the event goes on.
                    try
                    {
                        call((T)(object)c);
                    }
                    catch (Exception e)
                    {
                        Frames.LogException(e);
                    }
                    any = true;
                }
            }
            return any;
        }

        static GameObject ExecuteHierarchy<T>(GameObject go, Action<T> call) where T : IEventSystemHandler
        {
            GameObject target = HandlerOf<T>(go);
            Execute(target, call);
            return target;
        }
    }
}
