using System.Linq;
using NorvaBex.GameClient.Fish;
using UnityEngine;
using Xunit;

/// <summary>The effects' lifetimes, and the rabbit's smoke and cannon.</summary>
public class FishEffectTests
{
    [Fact]
    public void EffectsGoAfterTheirTimeAndTheRabbitSmokeBringsItsCannon()
    {
        using GameWorld w = new GameWorld();
        w.ToFishGame();
        Sea.Kill(w, Sea.Spawn(w, 40));
        Effect die = Sea.Live<Effect>("Effect", "VFX_fish_die").Single();
        float t = Time.time;
        Assert.True(Sea.Gone(die, 2.5f));
        Assert.InRange(Time.time - t, 1.95f, 2.1f);

        // smoke where the rabbit starts (2 s), 1.5 s later where it lands (0.8 s), the cannon there 0.5 s after,
        // and the player's position picker 0.5 s after that
        GunBehaviour gun = GunMgr.Get().panelGunList[0];
        Vector3 from = new Vector3(-2, 1, 0), to = new Vector3(1, -1, 0);
        t = Time.time;
        gun.CreateSkillCannonMove((int)FishSkillType.Rabbit, 1, from, to, null, true);
        Vector3[] Smoke() => Sea.Live<Transform>("Effect", "Baopotu_yidongeffect").Select(s => s.position).ToArray();
        Assert.Equal(new[] { from }, Smoke());
        Frames.RunFor(1.6f);
        Assert.Equal(new[] { from, to }, Smoke().OrderBy(p => p.x));
        Assert.False(gun.robbitCannon.gameObject.activeSelf);
        Frames.RunFor(0.55f);
        Assert.Equal(new[] { to }, Smoke());
        Assert.True(gun.robbitCannon.gameObject.activeSelf);
        Assert.True(Vector3.Distance(to, gun.robbitCannon.transform.position) < 0.01f);
        Assert.True(Frames.RunUntil(() => w.Log.Contains("[Lua] OpenUI RobbitSelectPos false false"), 1));
        Assert.InRange(Time.time - t, 2.45f, 2.65f);
        Assert.Empty(Smoke());
        Assert.DoesNotContain("[Exception]", w.Log);
    }
}
