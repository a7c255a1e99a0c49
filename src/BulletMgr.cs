using System.Collections.Generic;
using NorvaBex.GameClient;
using UnityEngine;

/// <summary>
/// The guns' bullets: fires them from a pool of bulletPrefab clones under this object and keeps each gun under its
/// cap of live bullets.
/// </summary>
public class BulletMgr : MB_Singleton<BulletMgr>
{
    /// <summary>
    /// Live bullets allowed per gun.
    /// </summary>
    public int maxBulletsPerGun = 20;
    public GameObject bulletPrefab;

    readonly List<BulletBehaviour> bullets = new List<BulletBehaviour>();
    readonly List<BulletBehaviour> pool = new List<BulletBehaviour>();
    int lastBulletId;

    void Awake()
    {
        SetInstance(this);
    }

    /// <summary>
    /// False when the gun (1-based gun id) already has its cap of live bullets.
    /// </summary>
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

    /// <summary>
    /// Fires a bullet from the gun's muzzle along its barrel; the local player's bullets get their id here,
    /// other seats' keep the server's (0 = none). Returns the bullet's id.
    /// </summary>
    public int Fire(GunBehaviour gun, int gunId, bool isMine, int bulletId)
    {
        BulletBehaviour bullet = pool.Find(b => !b.gameObject.activeSelf);
        if (bullet == null)
        {
            bullet = Instantiate(bulletPrefab, transform).GetComponent<BulletBehaviour>();
            pool.Add(bullet);
        }
        if (isMine)
        {
            bulletId = ++lastBulletId;
        }
        Vector3 muzzle = gun.firePosition.position;
        bullet.transform.position = new Vector3(muzzle.x, muzzle.y, 0);
        bullet.gameObject.SetActive(true);
        bullet.Fire(gun, gunId, gun.gunObj.transform.eulerAngles.z, isMine, bulletId);
        return bulletId;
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
