using UnityEngine;
using NorvaBex.GameClient;

/// <summary>
/// The busy spinner shown while a login request is on its way.
/// </summary>
public class PanelProgressCircle : MB_Singleton<PanelProgressCircle>
{
    public GameObject circle;

    void Awake()
    {
        SetInstance(this);
    }

    public void Show()
    {
        circle.SetActive(true);
    }

    public void Hide()
    {
        circle.SetActive(false);
    }
}
