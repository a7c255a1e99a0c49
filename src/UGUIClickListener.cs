using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Relays a UI object's pointer events to delegates: onClick on a click, onPointerDown(true) on a press and
/// onPointerDown(false) on the release.
/// </summary>
public class UGUIClickListener : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
{
    public Action<PointerEventData> onClick;
    public Action<bool, PointerEventData> onPointerDown;

    /// <summary>
    /// The object's listener, added when it has none.
    /// </summary>
    public static UGUIClickListener Get(GameObject go)
    {
        UGUIClickListener listener = go.GetComponent<UGUIClickListener>();
        if (listener == null)
        {
            listener = go.AddComponent<UGUIClickListener>();
        }
        return listener;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (onClick != null)
        {
            onClick(eventData);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (onPointerDown != null)
        {
            onPointerDown(true, eventData);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (onPointerDown != null)
        {
            onPointerDown(false, eventData);
        }
    }
}
