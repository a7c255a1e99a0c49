namespace NorvaBex.GameClient.Fish
{
    /// <summary>
    /// The kinds of drop a DropItem shows (DropItemInfo.type, DropItem.SetInfo's type). They share one number space
    /// with the coins DropItemMgr drops: 1 is the plain coin, BombCoin (39) the bomb coin dropped in the BombCoin
    /// rooms (desk types 12..15 and 17), so no other value is 1 or 39.
    /// </summary>
    public enum DropItemType
    {
        Diamond = 2,
        color_ticket = 3,
        hufajixue = 4,
        suofajixue = 5,
        lianhuanzhadan = 6,
        potongzhadan = 7,
        hantanhuojian = 8,
        jiguangpao = 9,
        zhognxiaodaodan = 10,
        luoleifashe = 11,
        Cash = 12,
        FishRune = 13,
        Mithril = 14,
        jiasu = 15,
        PowerStone = 16,
        Pkg_dongfeng = 17,
        Pkg_nanfeng = 18,
        Pkg_xifeng = 19,
        Pkg_beifeng = 20,
        Pkg_hongzhong = 21,
        Pkg_facai = 22,
        Pkg_baiban = 23,
        Pkg_spirit_stone = 24,
        Debris_GoldenStorm = 25,
        Pkg_ankangyu = 26,
        Pkg_Debris_eyu = 27,
        Pkg_Debris_hudieyu = 28,
        Pkg_Debris_moguiyu = 29,
        Pkg_Debris_ChuXi = 30,
        PurpleWafer = 31,
        RedWafer = 32,
        YellowWafer = 33,
        Skill_normal_bomb = 34,
        Skill_missile = 35,
        Skill_nbomb = 36,
        Skill_hbomb = 37,
        BombCoin = 39,
        Skill_dice_1 = 40,
        Skill_dice_2 = 41,
        Skill_dice_3 = 42,
        Skill_dice_4 = 43,
        Skill_dice_5 = 44,
        Skill_dice_6 = 45,
        Skill_Rage = 46,
        Skill_Summon = 47,
        Skill_Double = 48,
    }
}
