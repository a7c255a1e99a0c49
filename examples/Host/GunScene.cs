using System.Reflection;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game scene, gun side, under the game scene's root: GunMgr with the children it finds (the full-screen "Bg"
/// that takes the touches, the four seats' guns with their "UserInfo" and hidden skill cannons (TongBao, XuKong,
/// rabbit), the empty-seat bubbles, the auto-fire button, "BanTouch", "SpiritScore", "DownUI/Gun1/Pochan"), and
/// BulletMgr with the bullet prefab. Positions are world units (100 screen pixels a unit, the screen's centre at
/// 0,0). The lower guns sit at the bottom corners; the upper ones (3 top-right, 4 top-left, across from 1 and 2)
/// are turned 180 degrees, so they face down. Beside them, the winners ticker that the Lua layer fills
/// (AutoScro.InitView) at the top of the screen.
/// </summary>
internal static class GunScene
{
    internal static void Build(GameObject root)
    {
        GameObject mgr = Node(root, "GunMgr");
        mgr.SetActive(false);
        Node(mgr, "Bg", 0, 0, 0, 0).AddComponent<Image>();
        GameObject down = Node(mgr, "DownUI");
        GameObject up = Node(mgr, "UpUI");
        Gun(down, 1, -3.2f, -3.2f);
        Gun(down, 2, 3.2f, -3.2f);
        Gun(up, 3, 3.2f, 3.2f);
        Gun(up, 4, -3.2f, 3.2f);
        Node(mgr.transform.Find("DownUI/Gun1").gameObject, "Pochan").SetActive(false);
        GameObject icon = Node(Node(Node(Node(down, "Down"), "ToggleAuto"), "Mask"), "Icon", 5.8f, -3.1f, 80, 80);
        icon.AddComponent<Image>();
        icon.AddComponent<Button>();
        Label(icon, "Text", 0, 0, "自动");
        Node(mgr, "SpiritScore");
        GameObject banTouch = Node(mgr, "BanTouch", 0, 0, 0, 0);
        banTouch.AddComponent<Image>();
        banTouch.SetActive(false);
        mgr.AddComponent<GunMgr>();
        mgr.SetActive(true);

        BulletMgr bulletMgr = Node(root, "BulletMgr").AddComponent<BulletMgr>();
        bulletMgr.bulletPrefab = BulletPrefab();

        // the ticker: its rows, one under another below "Model", scroll up to it; each row has its "PName" and "Gold"
        GameObject winners = Node(root, "WinnerScroll");
        Node(winners, "Model", 0, 2.8f);
        GameObject grid = Node(winners, "Grid");
        for (int i = 0; i < 3; i++)
        {
            GameObject row = Node(grid, "Row" + i, 0, 2.3f - 0.5f * i);
            Label(row, "PName", -0.9f, 0, "");
            Label(row, "Gold", 0.9f, 0, "");
            row.SetActive(false);
        }
        Set(winners.AddComponent<AutoScro>(), "m_grid", grid.transform);
    }

    /// <summary>A seat's gun (slot n), hidden until a player sits there, and its empty-seat bubble.</summary>
    static void Gun(GameObject parent, int n, float x, float y)
    {
        float turn = n > 2 ? 180 : 0;
        GameObject bubble = Node(parent, "NotHave" + n, x, y);
        Label(bubble, "Text", 0, 0, "等待加入");

        GameObject go = Node(parent, "Gun" + n, x, y);
        go.transform.localEulerAngles = new Vector3(0, 0, turn);
        go.SetActive(false);
        GunBehaviour gun = go.AddComponent<GunBehaviour>();
        gun.posIndex = n;
        gun.gunObj = Node(go, "Gun");
        gun.firePosition = Node(gun.gunObj, "FirePos", 0, 0.9f).transform;
        gun.gunValueText = Label(go, "GunValue", 0, -0.35f, "");
        gun.luckyDisk = Node(go, "LuckyDisk", 0, 1.8f);
        gun.luckyDiskText = Label(gun.luckyDisk, "Score", 0, 0, "");
        gun.luckyDisk.SetActive(false);
        gun.huoZhongObj = Node(go, "HuoZhong", -1.3f, 0.3f);
        gun.huoZhongText = Label(gun.huoZhongObj, "Count", 0, 0, "");
        gun.huoZhongMask = Hidden(gun.huoZhongObj, "Mask");
        gun.huoZhongObj.SetActive(false);
        gun.skillAnNiu = Hidden(go, "SkillBtn");
        gun.autoEffect = Hidden(go, "AutoEffect");
        gun.lockObj = Hidden(go, "Lock");
        gun.skillVfx = Hidden(go, "SkillVFX");
        gun.touziObj = Hidden(go, "Touzi");
        gun.rageObj = Hidden(go, "Rage");
        gun.skillText = Label(go, "Skill", 0, 1.2f, "");
        gun.skillText.gameObject.SetActive(false);
        gun.trialAutoText = Label(go, "TrialAuto", 1.3f, 0.6f, "");
        gun.trialAutoText.gameObject.SetActive(false);
        Cannons(go, gun);

        GameObject info = Node(go, "UserInfo", 1.4f, 0);
        GunUserBehaviour user = info.AddComponent<GunUserBehaviour>();
        user.nameText = Label(info, "Name", 0, 0.15f, "");
        user.goldText = Label(info, "Gold", 0, -0.15f, "");
    }

    /// <summary>The bullet prefab, under the asset holder so only its clones run (made once).</summary>
    static GameObject BulletPrefab()
    {
        Transform made = Assets.Holder.Find("Bullet");
        if (made != null)
        {
            return made.gameObject;
        }
        GameObject bullet = Node(Assets.Holder.gameObject, "Bullet");
        bullet.AddComponent<BulletBehaviour>();
        CircleCollider2D collider = bullet.AddComponent<CircleCollider2D>();
        collider.isTrigger = true;
        collider.radius = 0.15f;
        return bullet;
    }

    /// <summary>The gun's skill cannons, hidden: TongBao (the cannon and its bouncing projectile with spine, curves,
    /// six particle groups and a trigger collider), XuKong (the cannon with its meter, the beam with its effects,
    /// spine and fire point at the beam's far end) and the rabbit's.</summary>
    static void Cannons(GameObject go, GunBehaviour gun)
    {
        GameObject tb = Node(go, "TBSkillCannon");
        gun.tbCannon = tb.AddComponent<TBSkillCannon>();
        GameObject tbBullet = Node(tb, "Bullet");
        TBBullentBehaviour projectile = gun.tbCannon.bullet = tbBullet.AddComponent<TBBullentBehaviour>();
        tbBullet.AddComponent<CircleCollider2D>().isTrigger = true;
        Transform[] groups = new Transform[6];
        for (int i = 0; i < groups.Length; i++)
        {
            groups[i] = Hidden(tbBullet, "Particles" + i).transform;
            Node(groups[i].gameObject, "PS").AddComponent<ParticleSystem>();
        }
        Set(projectile, "m_spineAni", Node(tbBullet, "Spine").AddComponent<SkeletonGraphic>());
        Set(projectile, "_curve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)));
        Set(projectile, "_rotateCurve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)));
        Set(projectile, "_CannonParent", gun.tbCannon);
        Set(projectile, "m_goParticleList", groups);
        tb.SetActive(false);

        GameObject xk = Node(go, "XKSkillCannon");
        gun.xkCannon = xk.AddComponent<XKSkillCannon>();
        gun.xkCannon.numText = Label(xk, "Power", 0, -0.6f, "");
        GameObject beam = Node(xk, "Beam");
        XKBullentBehaviour xkBeam = gun.xkCannon.beam = beam.AddComponent<XKBullentBehaviour>();
        foreach (string vfx in new[] { "m_vfxdianliu", "m_vfxyan", "m_vfxdianliu1", "m_vfxjuguangKai", "m_vfxjuguangjieshu" })
        {
            Set(xkBeam, vfx, Hidden(beam, vfx.Substring(2)).transform);
        }
        Set(xkBeam, "_firePos", Node(beam, "FirePos", 0, 8).transform);
        Set(xkBeam, "m_spineAni", Node(beam, "Spine").AddComponent<SkeletonGraphic>());
        Set(xkBeam, "_CannonParent", gun.xkCannon);
        xk.SetActive(false);

        GameObject robbit = Node(go, "RobbitCannon");
        gun.robbitCannon = robbit.AddComponent<BaseFunctionCannon>();
        gun.robbitCannon.numText = Label(robbit, "Num", 0, 0.8f, "");
        robbit.SetActive(false);
    }

    /// <summary>Sets a script's serialized field, as the scene file would.</summary>
    static void Set(object script, string field, object value)
    {
        script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(script, value);
    }

    static GameObject Hidden(GameObject parent, string name)
    {
        GameObject go = Node(parent, name);
        go.SetActive(false);
        return go;
    }

    /// <summary>A label; it takes no touches.</summary>
    static Text Label(GameObject parent, string name, float x, float y, string text)
    {
        Text label = Node(parent, name, x, y, 160, 30).AddComponent<Text>();
        label.text = text;
        label.raycastTarget = false;
        return label;
    }

    /// <summary>A UI node at local x, y (world units) of width by height screen pixels (0 by 0: the whole screen).</summary>
    static GameObject Node(GameObject parent, string name, float x = 0, float y = 0, float width = 0, float height = 0)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        ((RectTransform)go.transform).sizeDelta = new Vector2(width, height);
        return go;
    }
}
