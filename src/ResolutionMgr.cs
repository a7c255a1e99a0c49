using UnityEngine;

/// <summary>
/// The screen's and canvas's sizes for the code that maps between them. The canvas is the screen in pixels (one
/// canvas unit per pixel) and the world is the main camera's view (100 pixels per unit, origin at the centre).
/// </summary>
public class ResolutionMgr : Singleton<ResolutionMgr>
{
    public static ResolutionMgr Get()
    {
        return Instance;
    }

    /// <summary>
    /// The canvas size in canvas units.
    /// </summary>
    public float canvasWidth { get { return Screen.width; } }
    public float canvasHeight { get { return Screen.height; } }

    /// <summary>
    /// The half-width and half-height of the visible world, in world units.
    /// </summary>
    public float limitX { get { return Screen.width / 200f; } }
    public float limitY { get { return Screen.height / 200f; } }

    /// <summary>
    /// The half-width for the current screen (the same as limitX: the screen is not adapted).
    /// </summary>
    public float curLimitX { get { return limitX; } }

    /// <summary>
    /// The vertical adaptation scale (1: the screen is not adapted).
    /// </summary>
    public float adaptionScaleY { get { return 1f; } }
}
