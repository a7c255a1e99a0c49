using UnityEngine;

/// <summary>
/// A UI layer under a canvas root (CanvasTopRoot/CanvasGSRoot); dialogs are parented to its rectTransform.
/// </summary>
public class CanvasNode : MonoBehaviour
{
    public RectTransform rectTransform
    {
        get { return transform as RectTransform; }
    }
}
