/*
 * Drives one reusable modal dialog under the top canvas, found and wrapped on first use and shared
 * by three show variants. Every variant goes through Show, which activates the dialog, turns on
 * the blur on CanvasGSRoot and clears all button listeners before the variant adds its own. Each
 * listener runs the caller's callback and then Hide. Hide reverses the visibility and blur, clears
 * listeners again, makes the sure button clickable and stops the network reconnect count.
 * updateBtnInfo redraws the sure label with a remaining time, using the base text that
 * ShowQuestionTimeOut stores.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using NorvaBex.GameClient;
using NorvaBex.GameClient.Network;

public static class AlertDialog
{
    /// <summary>
    /// Null until Init runs; Init sets this and ui together, so each entry point checks inst before
    /// touching ui.
    /// </summary>
    private static RectTransform inst = null;
    /// <summary>
    /// Caches the dialog's controls by child path under Bg; the paths must match the prefab
    /// hierarchy exactly, since a failed Find returns null and the chained GetComponent then
    /// throws.
    /// </summary>
    private class AlertUI
    {
        public Button btnSure;
        public Button btnCancel;
        public Button btnConfirm;
        public Text textInfo;
        public Text textBtnSure;
        public Text textBtnCancel;
        public Text textBtnConfirm;
        /// <summary>
        /// Base label for the sure button, set only by ShowQuestionTimeOut and read by
        /// updateBtnInfo to build the timed label.
        /// </summary>
        public string sureText;

        public AlertUI(RectTransform inst)
        {
            btnSure = inst.Find("Bg/btnSure").GetComponent<Button>();
            btnCancel = inst.Find("Bg/btnCancel").GetComponent<Button>();
            btnConfirm = inst.Find("Bg/btnComfirm").GetComponent<Button>();
            textInfo = inst.Find("Bg/InfoText").GetComponent<Text>();
            textBtnSure = inst.Find("Bg/btnSure/Text").GetComponent<Text>();
            textBtnCancel = inst.Find("Bg/btnCancel/Text").GetComponent<Text>();
            textBtnConfirm = inst.Find("Bg/btnComfirm/Text").GetComponent<Text>();
        }
    }

    static AlertUI ui;

    private static void Init()
    {
        // The cast yields null if the found child is not a RectTransform, and the next line's
        // constructor would then throw.
        inst = CanvasTopRoot.Get().TopUIRoot.rectTransform.Find("AlertRoot/AlertDialog") as RectTransform;
        ui = new AlertUI(inst);
    }


    /// <summary>
    /// Single-button notice: only the confirm button is shown, and onConfirm may be null, in which
    /// case a click only hides the dialog.
    /// </summary>
    public static void ShowConfirm(string content, Action onConfirm = null)
    {
        Show();

        ui.textInfo.text = content;

        ui.btnCancel.gameObject.SetActive(false);
        ui.btnSure.gameObject.SetActive(false);

        ui.btnConfirm.gameObject.SetActive(true);
        ui.textBtnConfirm.text = "确定";

        // Show has just removed older listeners, so one click runs only this callback once and
        // then Hide.
        ui.btnConfirm.onClick.AddListener(() =>
        {
            if (onConfirm != null)
            {
                onConfirm();
            }
            AlertDialog.Hide();
        });
    }

    /// <summary>
    /// Two-button question: onQuestion gets true from the sure button and false from the cancel
    /// button, and either click hides the dialog.
    /// </summary>
    public static void ShowCommonQuestion(string content, Action<bool> onQuestion)
    {
        Show();

        ui.textInfo.text = content;

        ui.btnCancel.gameObject.SetActive(true);
        ui.btnSure.gameObject.SetActive(true);
        ui.btnConfirm.gameObject.SetActive(false);

        ui.textBtnSure.text = "确定";
        ui.textBtnCancel.text = "取消";
        ui.btnSure.onClick.AddListener(() =>
        {
            if (onQuestion != null)
            {
                onQuestion(true);
            }
            AlertDialog.Hide();
        });

        ui.btnCancel.onClick.AddListener(() =>
        {
            if (onQuestion != null)
            {
                onQuestion(false);
            }
            AlertDialog.Hide();
        });
    }

    /// <summary>
    /// 此方法用于需要倒计时可能需求
    /// </summary>
    /// <param name="content">主提示</param>
    /// <param name="sureText">确定文本描述内容，带时间刷新显示</param>
    /// <param name="cancleText">取消文本描述</param>
    /// <param name="onQuestion"></param>
    /// <param name="timeOut">默认值0，等待玩家确定时间</param>
    public static void ShowQuestionTimeOut(string content, string sureText, string cancleText, Action<bool> onQuestion, int timeOut = 0)
    {
        // Initializes ahead of Show because the dialog is reparented first; when AlertRoot is not
        // found, the parent stays unchanged.
        if (inst == null) Init();
        Transform goParent = CanvasTopRoot.Get().TopUIRoot.rectTransform.Find("AlertRoot");
        if (goParent != null) inst.parent = goParent.transform;
        Show();

        ui.textInfo.text = content;

        ui.btnCancel.gameObject.SetActive(true);
        ui.btnSure.gameObject.SetActive(true);
        ui.btnConfirm.gameObject.SetActive(false);

        ui.sureText = sureText;
        // Runs after Show, so the active check in updateBtnInfo passes. With the default 0 it sets
        // the plain label and enables the button; with 5 the label becomes sureText plus "（5S）"
        // and interactable is left as is.
        updateBtnInfo(true, timeOut);
        ui.textBtnCancel.text = cancleText;
        ui.btnSure.onClick.AddListener(() =>
        {
            if (onQuestion != null)
            {
                onQuestion(true);
            }
            AlertDialog.Hide();
        });

        ui.btnCancel.onClick.AddListener(() =>
        {
            if (onQuestion != null)
            {
                onQuestion(false);
            }
            AlertDialog.Hide();
        });
    }

    /// <summary>
    /// Returns without change if the dialog was never initialized or is hidden. falg only reaches
    /// interactable once curTime is 0 or less; a positive count only rewrites the label.
    /// </summary>
    public static void updateBtnInfo(bool falg, int curTime)
    {
        if (ui == null || !inst.gameObject.activeInHierarchy)
        {
            return;
        }

        if (curTime <= 0)
        {
            ui.btnSure.interactable = falg;
            ui.textBtnSure.text = ui.sureText;
        }
        else
            ui.textBtnSure.text = ui.sureText + "（" + curTime + "S" + "）";
    }

    public static void Show()
    {
        if (inst == null)
        {
            Init();
        }
        inst.gameObject.SetActive(true);
        // Requires a CanvasGSRoot instance with gaussianBlur assigned; Hide turns the same blur
        // off.
        CanvasGSRoot.Get().gaussianBlur.enabled = true;

        // A dialog shown over another answers only for itself.
        ui.btnSure.onClick.RemoveAllListeners();
        ui.btnCancel.onClick.RemoveAllListeners();
        ui.btnConfirm.onClick.RemoveAllListeners();
    }

    public static void Hide()
    {
        if (inst == null)
        {
            Init();
        }
        inst.gameObject.SetActive(false);
        CanvasGSRoot.Get().gaussianBlur.enabled = false;

        ui.btnSure.onClick.RemoveAllListeners();
        ui.btnCancel.onClick.RemoveAllListeners();
        ui.btnConfirm.onClick.RemoveAllListeners();
        // Restores clickability so a dialog disabled through updateBtnInfo(false, 0) opens
        // clickable next time.
        ui.btnSure.interactable = true;
        // Runs on every hide, including the one StartScene.Init triggers, so NetManager must exist
        // by then.
        NetManager.Get().StopReconnectCount();
    }
}
