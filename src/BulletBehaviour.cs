using System.Collections.Generic;
using NorvaBex.GameClient.Fish;
using UnityEngine;

/// <summary>
/// A gun's bullet: flies from the muzzle at the gun's angle, bouncing off the screen's edges (towards the gun's
/// locked fish, if any, and then hitting only it), until it hits a fish on the fish layer; the local player's hit
/// is reported. It counts towards its gun's cap while it is active.
/// </summary>
public class BulletBehaviour : MonoBehaviour
{
    /// <summary>
    /// World units per second.
    /// </summary>
    public float speed = 10f;
    /// <summary>
    /// The firing gun's 1-based id.
    /// </summary>
    [HideInInspector]
    public int gunId;
    [HideInInspector]
    public int bulletId;
    [HideInInspector]
    public bool isMine;

    GunBehaviour gun;
    Vector3 velocity;
    FishBehaviour target;
    int targetIndex;

    /// <summary>
    /// angle: the world z angle (0 = up the screen).
    /// </summary>
    public void Fire(GunBehaviour gun, int gunId, float angle, bool isMine, int bulletId)
    {
        this.gun = gun;
        this.gunId = gunId;
        this.isMine = isMine;
        this.bulletId = bulletId;
        velocity = Quaternion.Euler(0, 0, angle) * Vector3.up * speed;
        transform.localEulerAngles = new Vector3(0, 0, angle);
        target = gun.lockFish;
        targetIndex = target != null ? target.fishIndex : 0;
    }

    void OnEnable()
    {
        BulletMgr.Get().Add(this);
    }

    void OnDisable()
    {
        BulletMgr.Get().Remove(this);
    }

    void Update()
    {
        if (target != null && (!target.gameObject.activeInHierarchy || target.isDead || target.isDying || target.fishIndex != targetIndex))
        {
            target = null;
        }
        if (target != null)
        {
            Vector3 to = target.transform.position - transform.position;
            to.z = 0;
            velocity = to.normalized * speed;
        }
        Vector3 p = transform.position + velocity * Time.deltaTime;
        float limitX = ResolutionMgr.Get().limitX;
        float limitY = ResolutionMgr.Get().limitY;
        if (p.x > limitX && velocity.x > 0 || p.x < -limitX && velocity.x < 0)
        {
            velocity.x = -velocity.x;
        }
        if (p.y > limitY && velocity.y > 0 || p.y < -limitY && velocity.y < 0)
        {
            velocity.y = -velocity.y;
        }
        transform.position = p;
    }

    /// <summary>
    /// A fish (layer "Layer8") is hit: the local player's bullet reports it (a robot or hosted seat's is
    /// reported for its owner), and the bullet ends.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {
        if (((1 << other.gameObject.layer) & LayerMask.GetMask("Layer8")) == 0)
        {
            return;
        }
        FishBehaviour fish = FishMgr.Get().GetFishByObj(other.gameObject);
        if (fish == null || fish.isDead || fish.isDying || (target != null && fish != target))
        {
            return;
        }
        fish.TakeDamage(isMine);
        List<int> hit = new List<int> { fish.fishIndex };
        if (isMine)
        {
            GunMgr.Get().HitFishToService(bulletId, 1, hit);
        }
        else if (gun.uidObj != null && gun.uidObj.GetValue("Overtaker") != null)
        {
            GunMgr.Get().HitFishToService(bulletId, 1, hit, gun.uidObj.m_objid);
        }
        gameObject.SetActive(false);
    }
}
