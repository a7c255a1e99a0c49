/// <summary>
/// The XuKong (虚空之眼, FishSkillType.Missile) cannon: it owns the XKBullentBehaviour beam and shows its power
/// meter; the beam tells the server of its state and the fish it hits through the base class.
/// </summary>
public class XKSkillCannon : BaseFunctionCannon
{
    public XKBullentBehaviour beam;

    /// <summary>
    /// The beam comes out ready, its meter full.
    /// </summary>
    public override void Equip()
    {
        beam.transform.localEulerAngles = UnityEngine.Vector3.zero;
        beam.gameObject.SetActive(true);
        beam.PlayEffect(1);
        beam.ShowContinuousEffect(true);
        beam.ShowchuchangEffect();
        SetPowerShow(100);
    }

    /// <summary>
    /// A press opens or refreshes the beam at angle, a release tells the aim; a report that the owner's
    /// cannon is gone takes it off.
    /// </summary>
    public override void Use(float angle, bool backRow, bool isOpenOrRefresh, bool isGunLive)
    {
        beam.StartFire(angle, backRow, isOpenOrRefresh, isGunLive);
    }

    /// <summary>
    /// The power meter, 0..100 percent.
    /// </summary>
    public void SetPowerShow(int percent)
    {
        numText.text = percent + "%";
    }
}
