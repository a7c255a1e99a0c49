using UnityEngine;

/// <summary>
/// The blur behind dialogs on CanvasGSRoot's camera; AlertDialog turns it on while a dialog shows.
/// Nothing is drawn here, so only its enabled state matters.
/// </summary>
public class GaussianBlur : MonoBehaviour
{
}
