/*
 * Drives the start scene from splash to login. Awake registers the singleton and subscribes to
 * sceneLoaded, which hides the splash 0.2 seconds after each load, and OnDestroy unsubscribes.
 * Start hides the alert and applies the log switch. CheckHotUpdate waits for SwitchCraftMgr and
 * then either skips asset updating or runs an AssetsUpdater, and both paths end in
 * OnABUpdateComplete. That prepares the App, initializes the Lua client and starts IE_PrepearNet,
 * which waits on each manager in turn while stepping the progress bar, then loads CDN data and
 * goes to login or to server selection.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using NorvaBex;
using NorvaBex.GameClient;
using SimpleJson;
using UnityEngine.SceneManagement;

public class StartScene : MB_Singleton<StartScene>
{
    private AssetsUpdater _updater;
    public GameObject reporter;
    public bool showGM = true;
    public bool showLog = true;

    // Use this for initialization
    void Awake()
    {
        StartScene.SetInstance(this, false);
        // Unsubscribed in OnDestroy, so a destroyed instance no longer starts coroutines on later
        // loads.
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += _sceneLoaded;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        UnityEngine.SceneManagement.SceneManager.sceneLoaded -= _sceneLoaded;
    }

    void Start()
    {
        Debug.Log("StartScene.Start");
        Init();
    }

    IEnumerator IE_WaitSomething()
    {
        yield return new WaitForSeconds(0.2f);
        CommonLoadingPanel.Get().ShowSplash(false);
    }

    void _sceneLoaded(Scene scene, LoadSceneMode mode)
    {
        StartCoroutine(IE_WaitSomething());
    }

    public void Init()
    {
        AlertDialog.Hide();
        Debug.unityLogger.logEnabled = showLog;
        // reporter must be assigned in the inspector, or this line throws.
        reporter.SetActive(showLog);

    }


    private void PanelInit()
    {
        CommonLoadingPanel.Get().SetProgress(0);
    }

    IEnumerator IE_WaitCdn(bool updateAB)
    {
        SDKManager.Instance().BaiDuStart();
        SwitchCraftMgr.Get().Init();
        // WaitUntil polls allOk once per frame until it returns true.
        yield return new WaitUntil(SwitchCraftMgr.Get().allOk);

        Debug.Log("StartScene.CheckHotUpdate");
        if (!updateAB)
        {
            Debug.Log("CheckUpdate....False");
            OnABUpdateComplete();
        }
        else
        {
            Debug.Log("CheckUpdate....True");
            // Only reached with updateAB true, so StartUpdate sets ignoreAssetBundle to false on
            // this path.
            StartUpdate(updateAB);
        }
    }

    public void CheckHotUpdate(bool updateAB)
    {
        StartCoroutine(IE_WaitCdn(updateAB));
    }

    private void StartUpdate(bool updateAB)
    {
        Debug.Log("StartScene.StartUpdate");
        _updater = this.gameObject.AddComponent<AssetsUpdater>();
        // The updater calls back here when it finishes and on progress, joining the same path as a
        // skipped update.
        _updater.UpdateComplete = OnABUpdateComplete;
        _updater.OnProgress = OnProgress;
        //默认WIFI、StreamingAssets已有资源默认下载，除非被手动关闭
        //此参数用于测试，非release使用
        _updater.ignoreAssetBundle = !updateAB;
        _updater.StartUpdate(Context.Game.Config);
    }


    private void OnABUpdateComplete()
    {
        MB_Singleton<App>.Get().PrepareStartApp();
        FirstLoadingComplete();
    }

    private void FirstLoadingComplete()
    {
        //初始化LuaClient
        Context.Game.LuaClient.Init(Context.Game);

        CommonLoadingPanel.Get().Hide();
        StartCoroutine(IE_PrepearNet());
    }

    IEnumerator IE_PrepearNet()
    {
        CommonLoadingPanel loading = CommonLoadingPanel.Get();
        loading.ShowMsg("正在准备网络");
        loading.ResetProssValue();
        // The bar moves 0.25, 0.45, 0.65, 0.85 as each manager reports ready, then to 1 when the
        // CDN data callback arrives.
        loading.SetProgress(0.25f);

        CDNMgr.Get().Init();
        yield return new WaitUntil(CDNMgr.Get().allOk);

        loading.SetProgress(0.45f);

        ShopSortMgr.Get().Init();
        yield return new WaitUntil(ShopSortMgr.Get().allOk);

        loading.SetProgress(0.65f);

        RiskController.Get().Initialize();
        yield return new WaitUntil(RiskController.Get().allOk);

        loading.SetProgress(0.85f);

        BlockWord.Get().LoadWordFile();
        yield return new WaitUntil(BlockWord.Get().allOk);

        URLManager.Get().LoadCDNData((cdnData) =>
        {
            loading.SetProgress(1);
            // A null result shows a one-button notice whose click asks Lua to show the quit flow.
            if (cdnData == null)
            {
                AlertDialog.ShowConfirm("获取服务器参数失败，请联系客服。", () =>
                {
                    GlobalCSharpCallLua.Get().ShowQuit();
                });
            }
            else
            {
                InitializeSelectLoginServerPanel(cdnData);
            }
        });
    }

    /// <summary>
    /// 当获取cdn配置成功时动态创建服务器列表供选择，登陆之前允许用户选择服务器
    /// </summary>
    void InitializeSelectLoginServerPanel(JsonObject cdnConfigs)
    {
        // Zero keys only logs an error and the flow stops here. One key becomes ChannelName and
        // login starts at once. Several keys hide the loading panel, open the selection panel and
        // add one list item per key.
        if (cdnConfigs.Keys.Count <= 0)
        {
            Debug.LogError("暂无可登陆服务器");
        }
        else if (cdnConfigs.Keys.Count == 1)
        {
            foreach (var channelName in cdnConfigs.Keys)
            {
                URLManager.Get().ChannelName = channelName;
                break;
            }

            BeginLoginAfterSelectLoginServer();
        }
        else
        {
            CommonLoadingPanel.Get().gameObject.SetActive(false);
            GlobalCSharpCallLua.Get().OpenUI("SelectLoginServerPanel", true);
            foreach (var cfg in cdnConfigs)
            {
                GlobalCSharpCallLua.Get().CallAppendLoginServerListItem(cfg.Key);
            }
        }
    }

    public void BeginLoginAfterSelectLoginServer()
    {
        GlobalCSharpCallLua.Get().TryToChangeScene("login");
        SDKManager.Instance().ReportStart();
    }

    /*---------------------------------------------更新-------------------------------------------*/
    private void OnProgress(int type, int index, int total)
    {
        Debug.Log(string.Format("OnProgress> type = {0}, index = {1}, total = {2}", new object[] { type, index, total }));
        //0:检查更新，1：下载资源
        if (type == 0)
        {
            CommonLoadingPanel.Get().ShowMsg("检查更新");
            CommonLoadingPanel.Get().SetProgress(0);
        }
        else if (type == 1)
        {
            string progressValueStr = string.Format("下载资源中    {0:f2}MB/{1:f2}MB",
                                    _updater.sumLoadedBytes * 1.0f / (1024 * 1024),
                                    _updater.sumUpdateBytes * 1.0f / (1024 * 1024));
            // Adding 1 to the total keeps the divisor from being zero: with 0 bytes to update the
            // value is 0/1 = 0, and 512 loaded of 1023 gives 0.5.
            float progressValue = _updater.sumLoadedBytes * 1.0f / (_updater.sumUpdateBytes + 1);
            Debug.Log(string.Format("percent = {0}, loaded = {1}, total = {2}",
                                                                 new object[] { progressValue, _updater.sumLoadedBytes, _updater.sumUpdateBytes }));
            CommonLoadingPanel.Get().ShowMsg(progressValueStr);
            CommonLoadingPanel.Get().SetProgress(progressValue);
        }
    }
}
