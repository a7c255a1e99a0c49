using System.Collections.Generic;
using NorvaBex.GameClient;

/// <summary>
/// The guns' bullets: fires them and keeps each gun under its cap of live bullets.
/// </summary>
public class BulletMgr : MB_Singleton<BulletMgr>
{
    /// <summary>Live bullets allowed per gun.</summary>
    public int maxBulletsPerGun = 20;

    readonly List<BulletBehaviour> bullets = new List<BulletBehaviour>();

    void Awake()
    {
        SetInstance(this);
    }

    /// <summary>False when the gun (1-based gun id) already has its cap of live bullets.</summary>
    public bool CheckFireEnable(int gunId)
    {
        int count = 0;
        for (int i = 0; i < bullets.Count; i++)
        {
            if (bullets[i].gunId == gunId)
            {
                count++;
            }
        }
        return count < maxBulletsPerGun;
    }

    /// <summary>Fires a bullet from the gun's muzzle at angle (the gun's local z angle); bulletId 0 = none.</summary>
    public void Fire(GunBehaviour gun, int gunId, float angle, bool isBackRow, bool isMine, int bulletId)
    {
        // TODO(issue 5): spawn a BulletBehaviour at gun.firePosition and start it (BulletBehaviour.Fire).
    }

    internal void Add(BulletBehaviour bullet)
    {
        if (!bullets.Contains(bullet))
        {
            bullets.Add(bullet);
        }
    }

    internal void Remove(BulletBehaviour bullet)
    {
        bullets.Remove(bullet);
    }
}
