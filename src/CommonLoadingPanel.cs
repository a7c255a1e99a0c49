using UnityEngine;
using UnityEngine.UI;
using NorvaBex.GameClient;

/// <summary>
/// The start-up loading panel: a splash image, a message and the progress (shown as a percentage).
/// </summary>
public class CommonLoadingPanel : MB_Singleton<CommonLoadingPanel>
{
    public GameObject splash;
    public Text msgText;
    public Text progressText;
    float progress;

    void Awake()
    {
        SetInstance(this);
    }

    public void ShowSplash(bool show)
    {
        splash.SetActive(show);
    }

    public void ShowMsg(string msg)
    {
        gameObject.SetActive(true);
        msgText.text = msg;
    }

    public void SetProgress(float value)
    {
        progress = Mathf.Clamp01(value);
        progressText.text = (int)(progress * 100 + 0.5f) + "%";
    }

    public void ResetProssValue()
    {
        SetProgress(0);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
