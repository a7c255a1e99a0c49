using UnityEngine;

/// <summary>
/// A gun's bullet: flies from the muzzle at the gun's angle and reports the fish it hits. It counts towards its
/// gun's cap while it is active.
/// </summary>
public class BulletBehaviour : MonoBehaviour
{
    /// <summary>The firing gun's 1-based id.</summary>
    [HideInInspector]
    public int gunId;
    [HideInInspector]
    public int bulletId;
    [HideInInspector]
    public bool isMine;

    public void Fire(int gunId, float angle, bool isBackRow, bool isMine, int bulletId)
    {
        this.gunId = gunId;
        this.isMine = isMine;
        this.bulletId = bulletId;
        // TODO(issue 5): set the flight direction from angle (and isBackRow) and its speed.
    }

    void OnEnable()
    {
        if (BulletMgr.Get() != null)
        {
            BulletMgr.Get().Add(this);
        }
    }

    void OnDisable()
    {
        if (BulletMgr.Get() != null)
        {
            BulletMgr.Get().Remove(this);
        }
    }

    // TODO(issue 5): Update: fly, bounce off the screen edges; OnTriggerEnter2D with a fish (layer "Layer8"): the
    // local player's bullet reports it (GunMgr.HitFishToService(bulletId, 1, [fishIndex])); then the bullet ends.
}
