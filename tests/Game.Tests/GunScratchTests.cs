using System;
using NorvaBex.GameClient.Fish;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class GunScratchTests
{
    readonly ITestOutputHelper o;
    public GunScratchTests(ITestOutputHelper o) { this.o = o; }

    [Fact]
    public void Paths()
    {
        using GameWorld w = new GameWorld();
        w.ToFishGame();
        for (int p = 1; p <= 8; p++)
        {
            FishBehaviour f = Sea.Spawn(w, 1, p);
            float t = Time.time;
            Vector3 a = f.transform.position;
            Frames.RunUntil(() => !f.isOutScreen, 20);
            o.WriteLine(p + " start " + a + " on after " + (Time.time - t) + " at " + f.transform.position);
            Frames.RunFor(1);
            o.WriteLine("   1s later " + f.transform.position);
        }
    }
}
