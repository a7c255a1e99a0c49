using UnityEngine;
using UnityEngine.UI;
using NorvaBex.GameClient;

/// <summary>
/// The login scene's panel. After a failed channel login it shows again with a tip for the next attempt.
/// </summary>
public class LandPanel : MB_Singleton<LandPanel>
{
    public Text tipText;

    void Awake()
    {
        SetInstance(this);
    }

    /// <summary>
    /// cancelled: the SDK sign-in was given up (codes 2000/2001); expired: it must be signed in anew (1004/1005).
    /// </summary>
    public void CheckNextLogin(bool cancelled, bool expired)
    {
        Debug.Log("LandPanel.CheckNextLogin " + cancelled + " " + expired);
        PanelProgressCircle.Get().Hide();
        gameObject.SetActive(true);
        tipText.text = cancelled ? "登录已取消" : expired ? "登录已失效，请重新登录" : "登录失败，请重试";
    }
}
