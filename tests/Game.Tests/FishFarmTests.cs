/*
 * Pushes pond fish from the server through Sea.Push with query strings (mine, reward, size, type,
 * path), then checks each fish's status label, the Lua log for catch attempts, and the Gold on the
 * player's NetObject. Claims and deaths come back through the server, so they are awaited with
 * w.Until.
 */
using System;
using System.Linq;
using NorvaBex.GameClient;
using NorvaBex.GameClient.Fish;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The fish pond's fish (养鱼池).</summary>
public class FishFarmTests
{
    /// <summary>
    /// Reads whether the named child under the fish's status label is active.
    /// </summary>
    static bool Shown(FarmFishBehaviour fish, string child)
    {
        return fish.m_fishStatusTf.Find(child).gameObject.activeSelf;
    }

    [Fact]
    public void PondFishShowTheirOwnerOrClaimLabelDieAndTheirRewardIsClaimed()
    {
        using GameWorld w = new GameWorld();
        NetObject main = w.ToFishGame();
        FarmFishBehaviour mine = Sea.Push<FarmFishBehaviour>(w, "what=farm&mine=1&size=2&path=1");
        Assert.True(Shown(mine, "FishOwner/MyMasterName") && !Shown(mine, "FishOwner/OtherMasterName") && !Shown(mine, "GetReward"));
        // The owner label carries the fish's value of 500; a claim later adds the same 500 to
        // Gold.
        Assert.Equal("500金币", mine.m_fishStatusTf.Find("FishOwner/FishValue").GetComponent<Text>().text);
        // With size=2, only child 1 of the fish's first three children is active.
        Assert.Equal(new[] { false, true, false }, Enumerable.Range(0, 3).Select(i => mine.transform.GetChild(i).gameObject.activeSelf));
        // One frame lets the label follow the fish: it must sit 60 UI units above the fish's UI
        // position, within 3.
        Frames.Step();
        Vector3 ui = SuperUtils.SceneToUiPos(mine.transform.position);
        Assert.True(Vector3.Distance(new Vector3(ui.x, ui.y + 60, 0), mine.m_fishStatusTf.localPosition) < 3);

        FarmFishBehaviour other = Sea.Push<FarmFishBehaviour>(w, "what=farm&mine=0&path=2");
        Assert.True(Shown(other, "FishOwner/OtherMasterName") && !Shown(other, "FishOwner/MyMasterName"));
        Assert.Equal("鱼塘主", other.m_fishStatusTf.Find("FishOwner/OtherMasterName").GetComponent<Text>().text);
        // A fish owned by someone else can be caught, so the catch call opens CatchFishInfoPanel
        // with that fish's id.
        FishMgr.Get().LuaCatchFarmFish(other.fishIndex);
        Assert.Contains("[Lua] CLOpenUIAsyncOfS {\"uiName\":\"CatchFishInfoPanel\",\"parm1\":{\"id\":" + other.fishIndex, w.Log);

        // the reward button claims it (110): the server takes the fish back and pays
        FarmFishBehaviour claim = Sea.Push<FarmFishBehaviour>(w, "what=farm&mine=1&reward=1&path=3");
        Transform label = claim.m_fishStatusTf;
        Assert.True(Shown(claim, "GetReward") && !Shown(claim, "FishOwner"));
        long gold = main.GetLong("Gold");
        label.Find("GetReward/Button").GetComponent<Button>().onClick.Invoke();
        // Gold is read before the click so the wait can require the exact 500 reward.
        w.Until(() => !claim.gameObject.activeSelf && main.GetLong("Gold") == gold + 500, "the claimed reward");
        Assert.False(label.gameObject.activeSelf);
        // Catching a claimed fish opens ReconnectPanel instead of the catch panel.
        FishMgr.Get().LuaCatchFarmFish(claim.fishIndex);
        Assert.Contains("[Lua] CLOpenUIAsyncOfS {\"uiName\":\"ReconnectPanel\",\"content\":\"这条鱼已经被其他人捕捞或主人回收啦\"", w.Log);

        // the claimed fish's pooled label goes to a 魔晶鱼 (a fish of its own), its pooled object to the next 金币鱼:
        // one click on the label claims the 魔晶鱼 alone
        FarmFishBehaviour crystal = Sea.Push<FarmFishBehaviour>(w, "what=farm&type=165&mine=1&reward=1&path=1");
        FarmFishBehaviour coin = Sea.Push<FarmFishBehaviour>(w, "what=farm&mine=1&reward=1&path=2");
        // Pooled objects are reused: the crystal fish gets the claimed fish's label, and the coin
        // fish gets its FarmFishBehaviour.
        Assert.Same(label, crystal.m_fishStatusTf);
        Assert.Same(claim, coin);
        label.Find("GetReward/Button").GetComponent<Button>().onClick.Invoke();
        // The wait accepts at least 1000, and the next asserts require exactly 1000 with the coin
        // fish still live, so one click claims only the fish that holds the label.
        w.Until(() => !crystal.gameObject.activeSelf && main.GetLong("Gold") >= gold + 1000, "the 魔晶鱼's claim");
        Assert.True(coin.gameObject.activeSelf);
        Assert.Equal(gold + 1000, main.GetLong("Gold"));

        label = mine.m_fishStatusTf;
        // a death list whose first id this client doesn't have
        w.Push("what=farmdie&id=424242," + mine.fishIndex);
        w.Until(() => !mine.gameObject.activeSelf, "the pond fish's death");
        Assert.False(label.gameObject.activeSelf);
        Assert.Null(FishMgr.Get().GetFishById(mine.fishIndex));
        Assert.DoesNotContain("[Exception]", w.Log);
    }

    [Fact]
    public void APlayerWhoJoinsGetsTheRoomsPondFishAsPondFish()
    {
        using GameWorld w = new GameWorld();
        NetObject first = w.ToFishGame();
        FarmFishBehaviour pond = Sea.Push<FarmFishBehaviour>(w, "what=farm&mine=1&path=2");
        int id = pond.fishIndex;

        // another device's player joins the room, with the room's timer on (the joiner's fish follow its game scene)
        w.Lua("GoBackLogin()");
        // A new DeviceId prefixed with J and an empty fastAccount make the next login a different
        // player, which the Uid check confirms.
        PlayerPrefs.SetString("DeviceId", "J" + Guid.NewGuid().ToString("N"));
        PlayerPrefs.SetString("fastAccount", "");
        w.Server.RoomTimer = true;
        NetObject joiner = w.ToGame();
        Assert.NotEqual(first.GetString("Uid"), joiner.GetString("Uid"));
        FarmFishBehaviour seen = null;
        // seen is assigned inside the lambda, so it holds the pond fish once the joiner's client
        // has it.
        w.Until(() => (seen = Sea.Fish(id) as FarmFishBehaviour) != null, "the pond fish on the joiner's screen");
        Assert.True(Shown(seen, "FishOwner/OtherMasterName"));
        // The joiner sees the first player's Name as the other owner.
        Assert.Equal(first.GetString("Name"), seen.m_fishStatusTf.Find("FishOwner/OtherMasterName").GetComponent<Text>().text);
        FishMgr.Get().LuaCatchFarmFish(id);
        Assert.Contains("[Lua] CLOpenUIAsyncOfS {\"uiName\":\"CatchFishInfoPanel\",\"parm1\":{\"id\":" + id, w.Log);

        w.Push("what=farmclear");
        // farmclear removes the pond fish from the joiner's client.
        w.Until(() => Sea.Fish(id) == null, "the pond's clear");
        Assert.DoesNotContain("[Exception]", w.Log);
    }
}
