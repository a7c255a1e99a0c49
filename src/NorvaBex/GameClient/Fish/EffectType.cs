namespace NorvaBex.GameClient.Fish
{
    /// <summary>
    /// The pooled effects EffectMgr spawns (CreateEffect/CreatePrefab map each to a prefab of the "Effect" pool).
    /// </summary>
    public enum EffectType
    {
        BossBonusFishDieEffect,
        EFFECT_HUOZHONG,
        EFFECT_HEDAN_BOM,
        EFFECT_TONGBAOGUI_DEAD,
        EFFECT_TONGBAOGUI_HITFISH,
        EFFECT_TONGBAOGUI_PENGZHUANG,
        EFFECT_ROBBITYAN,
        EFFECT_HEDAN_BOM_1,
        EFFECT_HEDAN_BOM_2,
        EFFECT_HEDAN_BOM_3,
        EFFECT_HEDAN_BOM_4,
        EFFECT_HEDAN_BOM_5,
        EFFECT_YULEI_BOOM,
        HUOZHONG_DIEFISH,
    }
}
