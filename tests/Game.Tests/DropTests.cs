/*
 * Kills spawned fish through Sea.Kill with a drop list of name:count pairs and checks what the
 * kill leaves behind: the award panel and its icons, the DropItems, the tip, Lua log lines, and
 * where each one lands. Timing is measured from Time.time at the kill.
 */
using System.Linq;
using NorvaBex.GameClient.Fish;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>What a killed fish drops, and the drop rules it rests on.</summary>
public class DropTests
{
    /// <summary>
    /// True when the component is within 0.01 of that gun's gunObj, which is where flown items end
    /// up.
    /// </summary>
    static bool AtGun(Component c, GunBehaviour gun)
    {
        return Vector3.Distance(c.transform.position, gun.gunObj.transform.position) < 0.01f;
    }

    [Fact]
    public void TheTopSpecialDropFliesToTheGunInTheAwardPanelWithItsTipAndOtherItemsFlyAsDropItems()
    {
        using GameWorld w = new GameWorld();
        w.ToFishGame();
        GunBehaviour gun = GunMgr.Get().panelGunList[0];
        Sea.Kill(w, Sea.Spawn(w, 20), "item_diamond_1:1,item_skill_hbomb:2,item_skill_dice_3:1");
        float t = Time.time;
        // item_skill_hbomb ranks first, so the diamond shows no panel; the coins and the dice come as well
        DropAwardPanel panel = Sea.Live<DropAwardPanel>("RedPagePool").Single();
        DropAwardItem[] icons = panel.GetComponentsInChildren<DropAwardItem>();
        // item_skill_hbomb:2 gives two icons, and both use the bomb sprite.
        Assert.Equal(2, icons.Length);
        Assert.All(icons, i => Assert.Equal("ico_bomb_06", i.transform.Find("UIFrame/icon").GetComponent<Image>().sprite.name));
        Assert.Equal(3, Sea.Live<DropItem>("DropItem").Length);
        Assert.Contains("[Lua] SetDicePoint 3 10 ", w.Log);

        // the icons leave together after their reveals (0.2 s) and 2.4 s more, and fly 0.8 s
        Assert.True(Frames.RunUntil(() => icons.All(i => !i.gameObject.activeInHierarchy), 4));
        // 0.2 + 2.4 + 0.8 = 3.4 s after the kill, which falls inside the 3.35 to 3.5 window.
        Assert.InRange(Time.time - t, 3.35f, 3.5f);
        Assert.All(icons, i => Assert.True(AtGun(i, gun)));
        Transform end = panel.transform.Find("EndEffect");
        Assert.True(end.gameObject.activeSelf && AtGun(end, gun));
        Frames.RunFor(0.1f);
        Transform tip = Sea.Live<Transform>("RedPagePool", "DropAwardTip").Single();
        // The tip shows the top item with its count of 2 and sits on the gun's luckyDisk.
        Assert.Equal("中小导弹*2", tip.Find("Text").GetComponent<Text>().text);
        Assert.Equal(gun.luckyDisk.transform.position, tip.position);
        Assert.True(Sea.Gone(panel, 3));
        Assert.False(tip.gameObject.activeSelf);
        // The panel is gone and the tip is hidden about 6 s after the kill.
        Assert.InRange(Time.time - t, 5.85f, 6f);

        Sea.Kill(w, Sea.Spawn(w, 20, 2), "item_skill_frozen:2");
        // The hufajixue drop from item_skill_frozen:2 shows its count as x2 and reaches the gun
        // within 2 s.
        DropItem item = Sea.Live<DropItem>("DropItem").Single(d => d.type == (int)DropItemType.hufajixue);
        Assert.Equal("x2", item.countText.text);
        Assert.True(Sea.Gone(item, 2));
        Assert.True(AtGun(item, gun));
        Assert.DoesNotContain("[Exception]", w.Log);
    }

    [Fact]
    public void RageSummonAndDoubleDropWithTheCoinsAndTheCoinsAreTheBetOverTenRoundedUp()
    {
        using GameWorld w = new GameWorld();
        w.ToFishGame();
        // The bet is set to 35 before the kill.
        w.Push("what=prop&name=BulletValue&value=35");
        Sea.Kill(w, Sea.Spawn(w, 20), "item_skill_rage:1,item_skill_summon:1,item_skill_double:2");
        DropItem[] drops = Sea.Live<DropItem>("DropItem");
        Assert.Equal(9, drops.Count(d => d.type == 1));
        // Besides the 9 coins, the three items drop exactly one each of types 46, 47 and 48, so
        // item_skill_double's count of 2 still makes a single item.
        Assert.Equal(new[] { 46, 47, 48 }, drops.Where(d => d.type != 1).Select(d => d.type).OrderBy(x => x));
        Assert.DoesNotContain("[Exception]", w.Log);
    }

    [Fact]
    public void AnotherSeatsKillDropsItsItemsToItsGunWithoutPanelDiceOrShake()
    {
        using GameWorld w = new GameWorld();
        w.ToFishGame();
        w.Push("what=bot");
        w.Until(() => GunMgr.Get().panelGunList[3] != null, "the robot's gun");
        GunBehaviour bot = GunMgr.Get().panelGunList[3];
        // The extra "&seat=3" credits the kill to the robot's seat, whose gun filled slot 3 of
        // panelGunList.
        Sea.Kill(w, Sea.Spawn(w, 20), "item_diamond_1:1,item_skill_dice_2:1", "&seat=3");
        DropItem[] drops = Sea.Live<DropItem>("DropItem");
        // Three coins and the diamond drop; item_skill_dice_2 makes no DropItem here.
        Assert.Equal(new[] { 1, 1, 1, (int)DropItemType.Diamond }, drops.Select(d => d.type).OrderBy(x => x));
        Assert.Empty(Sea.Live<DropAwardPanel>("RedPagePool"));
        Assert.DoesNotContain("SetDicePoint", w.Log);
        Assert.DoesNotContain("ShakeScene", w.Log);
        FishScore score = Sea.Live<FishScore>("FishScore").Single();
        // The score appears as 1200 in the other-seat text, while the own-seat text and add stay
        // hidden.
        Assert.Equal("1200", score.scoreTextOther.text);
        Assert.False(score.scoreText.gameObject.activeSelf || score.add.activeSelf);
        Assert.True(Frames.RunUntil(() => drops.All(d => !d.gameObject.activeSelf), 2.5f));
        Assert.All(drops, d => Assert.True(AtGun(d, bot)));
        Assert.DoesNotContain("[Exception]", w.Log);
    }
}
