using System.Text;
using UnityEngine;

/// <summary>
/// Small helpers.
/// </summary>
public static class SuperUtils
{
    public static byte[] GetUtf8Bytes(string s)
    {
        return Encoding.UTF8.GetBytes(s);
    }

    /// <summary>
    /// A world point in canvas units from the screen's bottom-left (the screen point scaled to the canvas
    /// size, as FishMgr places the score pop-ups).
    /// </summary>
    public static Vector3 SceneToUiPos(Vector3 world)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(world);
        return new Vector3(p.x * ResolutionMgr.Get().canvasWidth / Screen.width, p.y * ResolutionMgr.Get().canvasHeight / Screen.height, 0);
    }
}
