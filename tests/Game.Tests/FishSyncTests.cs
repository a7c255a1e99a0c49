using System;
using System.Linq;
using System.Text.Json;
using Google.Protobuf;
using NorvaBex.GameClient.Fish;
using UnityEngine;
using Xunit;

/// <summary>Issue 4, job 7: the late-join sync of the fish (62, 102).</summary>
public class FishSyncTests
{
    /// <summary>The server's sync message (62) with this JSON.</summary>
    internal static void Sync(GameWorld w, string json)
    {
        string data = Convert.ToBase64String(new JsonMessage { Value = json }.ToByteArray());
        w.Push("what=custom&msgid=62&b64=" + Uri.EscapeDataString(data));
    }

    [Fact]
    public void ThePlayerReportsItsFishForAJoinerAndAJoinerRebuildsThemFrozenWhenAsked()
    {
        using GameWorld w = new GameWorld();
        w.ToFishGame();
        FishBehaviour a = Sea.Spawn(w, 1), b = Sea.Spawn(w, 8, 2);
        Frames.RunFor(1);
        // type 1 for a joiner; the joiner is this player, so the report comes back through the server as type 2
        Sync(w, "{\"type\":1,\"uid\":100001}");
        const string Reply = "EnterInSyncFish ==>> {\"type\":2";
        w.Until(() => w.Log.Contains(Reply), "the report (102) forwarded");
        string line = w.Log.Split('\n').First(l => l.Contains(Reply));
        JsonElement[] fishs = JsonDocument.Parse(line.Substring(line.IndexOf('{'))).RootElement.GetProperty("fishs").EnumerateArray().ToArray();
        Assert.Equal(new[] { (a.fishIndex, 1, 1), (b.fishIndex, 8, 2) },
            fishs.Select(f => (f.GetProperty("id").GetInt32(), f.GetProperty("type").GetInt32(), f.GetProperty("path").GetInt32())));
        Assert.InRange(fishs[0].GetProperty("distance").GetSingle(), 1.15f, Sea.Distance(a));

        // type 2 from the room's record, to a player who has none of them yet: rebuilt part-way along, frozen
        FishMgr.Get().DespawnAllFish();
        w.Push("what=sync&froze=1");
        w.Until(() => Sea.Fish(a.fishIndex) != null && Sea.Fish(b.fishIndex) != null, "the rebuilt fish");
        FishBehaviour rebuilt = Sea.Fish(b.fishIndex);
        Assert.Equal((8, 2), (rebuilt.fishType, rebuilt.PathId));
        float d = Sea.Distance(rebuilt);
        Assert.True(d > 0);
        Frames.RunFor(0.5f);
        Assert.Equal(d, Sea.Distance(rebuilt));
        Assert.Contains("[Lua] SetFrozenEffect 1", w.Log);
        Assert.DoesNotContain("[Exception]", w.Log);
    }
}
