using System.Collections.Generic;

/// <summary>
/// The gun skins' table: each skin's index and its battery skill's hit area. The project has six skins, ids 0..5
/// ("BatteryInUse"); skins 1 and 5 (1-based numbers) hit a rectangle along the barrel, the others a sector.
/// </summary>
public class SkinIndexMgr : Singleton<SkinIndexMgr>
{
    public SkinIndexMgr()
    {
        for (int i = 0; i < 6; i++)
        {
            GunIndexBySkinId[i] = i;
            gunMall.Add(new GunMallInfo { posX = 1f, distance = 6f, angle = 30f });
        }
    }

    public static SkinIndexMgr Get()
    {
        return Instance;
    }

    /// <summary>
    /// The battery skill's hit area per entry (FishMgr indexes it with the 1-based seat - 1).
    /// </summary>
    public List<GunMallInfo> gunMall = new List<GunMallInfo>();

    /// <summary>
    /// Skin id ("BatteryInUse") → 0-based skin index.
    /// </summary>
    public Dictionary<int, int> GunIndexBySkinId = new Dictionary<int, int>();
}

/// <summary>
/// One entry of SkinIndexMgr.gunMall: the battery skill's hit area.
/// </summary>
public class GunMallInfo
{
    /// <summary>
    /// The rectangle's half-width (skins 1 and 5), world units.
    /// </summary>
    public float posX;
    /// <summary>
    /// The sector's radius, world units.
    /// </summary>
    public float distance;
    /// <summary>
    /// The sector's half-angle, degrees.
    /// </summary>
    public float angle;
}
