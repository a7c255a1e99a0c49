/*
 * Scene singleton that holds the top canvas's layer nodes, UI camera and a raw image; Awake
 * registers it, and AlertDialog finds its dialog and AlertRoot under TopUIRoot.
 */
using UnityEngine;
using UnityEngine.UI;
using NorvaBex.GameClient;

public class CanvasTopRoot : MB_Singleton<CanvasTopRoot>
{

    public CanvasNode UIRoot;
    public CanvasNode BGUIRoot;
    public CanvasNode BottomUIRoot;
    public CanvasNode PopUIRoot;
    public CanvasNode DialogUIRoot;
    public CanvasNode TopUIRoot;
    public Camera UICamera;
    public RawImage m_RawImage;
    // Use this for initialization
    void Awake()
    {
        CanvasTopRoot.SetInstance(this, false);
    }
}
