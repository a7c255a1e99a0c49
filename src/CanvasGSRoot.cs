/*
 * Scene singleton that holds this canvas's layer nodes, UI camera and blur component; Awake
 * registers the instance so Get returns it, and AlertDialog toggles its gaussianBlur.
 */
using UnityEngine;
using NorvaBex.GameClient;

public class CanvasGSRoot : MB_Singleton<CanvasGSRoot>
{
    public CanvasNode BGUIRoot;
    public CanvasNode BottomUIRoot;
    public CanvasNode PopUIRoot;
    public CanvasNode DialogUIRoot;
    public CanvasNode TopUIRoot;
    public Camera UICamera;
    public GaussianBlur gaussianBlur;

    void Awake()
    {
        CanvasGSRoot.SetInstance(this, false);
    }

    void Start()
    {
    }
}
