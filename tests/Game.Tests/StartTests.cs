/*
 * Runs the start-up path of GameWorld: hot update from the content server, Lua loading, channel
 * selection and the move to the login scene, plus the shared AlertDialog. With one channel the
 * client goes straight to login, while two channels wait for a choice made in Lua. A failed
 * content server shows a dialog whose confirm quits, and a repeated update fetches only files that
 * are missing or differ. The dialog test checks which buttons each AlertDialog variant shows, the
 * blur behind it, and that a dialog answers only its own callback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using NorvaBex.GameClient;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Start-up and the dialog it and the connection use.</summary>
public class StartTests
{
    public StartTests()
    {
        Frames.Reset();
    }

    [Fact]
    public void OneChannelUpdatesLoadsAndGoesToTheLoginScene()
    {
        using GameWorld world = new GameWorld();
        Text msg = CommonLoadingPanel.Get().msgText;
        HashSet<string> shown = new HashSet<string>();
        // The loading text changes between frames, so every frame's text is collected until the
        // login scene is active.
        world.Until(() =>
        {
            shown.Add(msg.text);
            return SceneManager.GetActiveScene().name == "login";
        }, "the login scene");

        Assert.Contains("检查更新", shown);
        Assert.Contains(shown, m => m.StartsWith("下载资源中"));
        // One file, main.lua, is downloaded into UpdatePath and loaded by Lua.
        Assert.Contains("OnProgress> type = 1, index = 1, total = 1", world.Log);
        Assert.True(File.Exists(Path.Combine(Context.Game.Config.UpdatePath, "main.lua")));
        Assert.Contains("[Lua] main.lua loaded", world.Log);
        // The last loading message and 100% remain once the login scene is reached.
        Assert.Equal("正在准备网络", msg.text);
        Assert.Equal("100%", CommonLoadingPanel.Get().progressText.text);
        Assert.Equal("Main", URLManager.Get().ChannelName);
        world.Until(() => LandPanel.Get() != null, "the login panel");
    }

    [Fact]
    public void TwoChannelsAreListedAndTheChosenOneGoesOn()
    {
        using GameWorld world = new GameWorld("--channels", "2");
        // With "--channels 2" Lua lists both channels in the server select panel, and start-up
        // stays off the login scene until one is chosen.
        world.Until(() => world.Log.Contains("[Lua] CallAppendLoginServerListItem Second"), "the server list");

        Assert.Contains("[Lua] OpenUI SelectLoginServerPanel true", world.Log);
        Assert.Contains("[Lua] CallAppendLoginServerListItem Main", world.Log);
        Assert.False(CommonLoadingPanel.Get().gameObject.activeSelf);
        Assert.NotEqual("login", SceneManager.GetActiveScene().name);

        world.Lua("SelectLoginServer('Second')");
        world.ToLogin();
        Assert.Equal("Second", URLManager.Get().ChannelName);
    }

    [Fact]
    public void ContentServerDownShowsTheDialogAndConfirmingQuits()
    {
        using GameWorld world = new GameWorld(null);
        // an earlier hot update left the Lua scripts
        Directory.CreateDirectory(Context.Game.Config.UpdatePath);
        // Confirming the dialog calls Lua ShowQuit, which needs main.lua already present in
        // UpdatePath.
        File.Copy(Path.Combine(AppContext.BaseDirectory, "Lua", "main.lua"), Path.Combine(Context.Game.Config.UpdatePath, "main.lua"));

        world.WaitDialog("获取服务器参数失败，请联系客服。");
        world.Click("btnComfirm");

        Assert.Contains("[Lua] ShowQuit", world.Log);
        Assert.Null(world.Dialog);
    }

    [Fact]
    public void HotUpdateFetchesOnlyMissingOrChangedFiles()
    {
        using GameWorld world = new GameWorld();
        world.ToLogin();
        string file = Path.Combine(Context.Game.Config.UpdatePath, "main.lua");
        string original = File.ReadAllText(file);
        // Update runs a fresh AssetsUpdater and returns the last file index OnProgress reported: 0
        // when nothing was fetched, 1 when one file was.
        int Update()
        {
            int stored = 0;
            bool done = false;
            AssetsUpdater updater = new GameObject("Updater").AddComponent<AssetsUpdater>();
            updater.OnProgress = (type, index, total) => stored = index;
            updater.UpdateComplete = () => done = true;
            updater.StartUpdate(Context.Game.Config);
            world.Until(() => done, "the update");
            return stored;
        }

        // Right after ToLogin the files match, so nothing is fetched; after main.lua is changed,
        // the next run fetches it and restores the server's content.
        Assert.Equal(0, Update());
        File.WriteAllText(file, "-- changed");
        Assert.Equal(1, Update());
        Assert.Equal(original, File.ReadAllText(file));
    }

    [Fact]
    public void DialogsShowTheirButtonsAndAnswerOnce()
    {
        using GameWorld world = new GameWorld();
        world.ToLogin();
        List<string> answers = new List<string>();

        // a dialog shown over another answers only for itself
        AlertDialog.ShowConfirm("stale", () => answers.Add("stale"));
        AlertDialog.ShowConfirm("c", () => answers.Add("confirm"));
        Assert.Equal("c", world.Dialog);
        // ShowConfirm shows only the confirm button, and the blur stays on until the dialog
        // closes.
        Assert.Null(world.Button("btnSure"));
        Assert.Equal("确定", world.ButtonText("btnComfirm"));
        Assert.True(CanvasGSRoot.Get().gaussianBlur.enabled);
        world.Click("btnComfirm");
        Assert.Null(world.Dialog);
        Assert.False(CanvasGSRoot.Get().gaussianBlur.enabled);

        // ShowCommonQuestion shows sure and cancel buttons, and cancel answers false.
        AlertDialog.ShowCommonQuestion("q", yes => answers.Add("question " + yes));
        Assert.Null(world.Button("btnComfirm"));
        Assert.Equal("取消", world.ButtonText("btnCancel"));
        world.Click("btnCancel");

        // The sure button shows the seconds left until updateBtnInfo(false, 0) drops the count.
        // Clicking sure then leaves the dialog open and does not answer; cancel answers false.
        AlertDialog.ShowQuestionTimeOut("t", "重连", "返回登录", yes => answers.Add("timeout " + yes), 5);
        Assert.Equal("重连（5S）", world.ButtonText("btnSure"));
        AlertDialog.updateBtnInfo(false, 0);
        Assert.Equal("重连", world.ButtonText("btnSure"));
        world.Click("btnSure");
        Assert.Equal("t", world.Dialog);
        world.Click("btnCancel");

        // Only one answer from each dialog arrives, in the order the dialogs were closed.
        Assert.Equal(new[] { "confirm", "question False", "timeout False" }, answers);
        Assert.Null(world.Dialog);
    }
}
