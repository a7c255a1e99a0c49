using System;
using BansheeGz.BGSpline.Components;
using BansheeGz.BGSpline.Curve;
using NorvaBex.GameClient.Fish;
using PathologicalGames;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game scene ("game", which the Lua layer changes to once the player has entered the game), fish side: the
/// canvases the code finds by path, the fish, path, effect, drop, score and reward managers, their pools with blank
/// prefabs holding only the children and components the code looks up, and the prefabs loaded by asset path. GunScene
/// adds GunMgr and its children under the same root. Everything is built under the inactive root "Game", which is
/// then activated, so every Awake finds the whole scene.
/// </summary>
internal static class GameScene
{
    internal static void Build()
    {
        GameObject root = new GameObject("Game");
        root.SetActive(false);
        GameObject canvasTop = Node(root, "CanvasTop", true);
        Node(Node(canvasTop, "PopUIRoot", true), "PopUI", true);
        GameObject canvasGS = Node(root, "CanvasGS", true);
        Node(canvasGS, "BGUIRoot", true);
        Node(canvasGS, "EffectRoot", true);

        Node(root, "FishMgr").AddComponent<FishMgr>();
        Node(root, "FishPathMgr").AddComponent<FishPathMgr>();
        Node(root, "EffectMgr").AddComponent<EffectMgr>();
        Node(root, "DropItemMgr").AddComponent<DropItemMgr>();
        Node(root, "FishScoreMgr").AddComponent<FishScoreMgr>();
        Node(root, "RedPageMgr").AddComponent<RedPageMgr>();
        Node(root, "SameBombMgr").AddComponent<SameBombMgr>();
        GameObject prize = Node(root, "PrizeFontMgr");
        GameObject prizeFont = Node(prize, "PrizeFont", true);
        prize.AddComponent<PrizeFontMgr>().prizeText = prizeFont.AddComponent<Text>();
        prizeFont.SetActive(false);

        // FishXuLie: a fish per FishInfo name; pond fish have their size models as direct children.
        SpawnPool fishPool = Pool(root, "FishXuLie");
        foreach (FishType type in Enum.GetValues(typeof(FishType)))
        {
            string name = FishMgr.GetFishNameByType((int)type, 0);
            if (name.Length > 0 && !fishPool.prefabs.ContainsKey(name))
            {
                fishPool.AddPrefab(Fish(name).transform);
            }
        }

        GameObject movement = Prefab("movementObj");
        movement.AddComponent<BGCurve>();
        movement.AddComponent<BGCcMath>();
        movement.AddComponent<BGCcCursor>();
        movement.AddComponent<BGCcCursorChangeLinear>();
        movement.AddComponent<BGCcCursorObjectTranslate>();
        movement.AddComponent<BGCcCursorObjectRotate>();
        movement.AddComponent<FishMovement>();
        Pool(root, "MoveObj").AddPrefab(movement.transform);

        // FishScore is a canvas: one unit a screen pixel from the bottom-left (anchoredPosition in canvas units).
        SpawnPool scorePool = Pool(root, "FishScore");
        scorePool.transform.position = new Vector3(-Screen.width / 200f, -Screen.height / 200f, 0);
        scorePool.transform.localScale = Vector3.one * 0.01f;
        GameObject score = Prefab("FishScore", true);
        FishScore fishScore = score.AddComponent<FishScore>();
        fishScore.scoreText = Node(score, "ScoreText", true).AddComponent<Text>();
        fishScore.scoreTextOther = Node(score, "ScoreTextOther", true).AddComponent<Text>();
        fishScore.add = Node(score, "Add", true);
        fishScore.baoji = Node(score, "Baoji", true);
        fishScore.rectTransform = (RectTransform)score.transform;
        fishScore.fonts = new Font[] { new Font(), new Font() };
        scorePool.AddPrefab(score.transform);

        GameObject status = Prefab("FarmFishStatus", true);
        Image button = Node(Node(status, "GetReward", true), "Button", true).AddComponent<Image>();
        button.gameObject.AddComponent<Button>();
        GameObject owner = Node(status, "FishOwner", true);
        Node(owner, "MyMasterName", true);
        Node(owner, "OtherMasterName", true).AddComponent<Text>();
        Node(owner, "FishValue", true).AddComponent<Text>();
        Assets.Register("Assets/DevHere/Prefabs/UI/_Game/FarmFishStatus.prefab", status);

        GameObject summon = Prefab("SummonBuff", true);
        summon.AddComponent<SkillEffect>();
        Assets.Register("Assets/DevHere/ZZPrefabs/Skills/SummonBuff.prefab", summon);

        // Effect: the EffectType effects, FishDieEffectMgr's and SameBombMgr's, the rabbit's bombs and the HeDan.
        SpawnPool effectPool = Pool(root, "Effect");
        foreach (string name in new[] { "VFX_fish_die", "VFX_HuoZhong_Boom_1", "VFX_hedan_boom", "Tongbaogui_siwangeffect",
            "Tongbaogui_jishaeffect", "Tongbaogui_pengzhuangeffect", "Baopotu_yidongeffect", "VFX_hedan_boom_01",
            "VFX_yulei_boom", "HuoZhongDieFish", "HuoZhongDrop", "EnergyFishDie", "QiPao", "SameBomb" })
        {
            GameObject effect = Prefab(name);
            effect.AddComponent<Effect>();
            effectPool.AddPrefab(effect.transform);
        }
        GameObject bomb = Prefab("RobbitBomb");
        bomb.AddComponent<RobbitBomb>();
        effectPool.AddPrefab(bomb.transform);
        GameObject heDan = Prefab("HeDan");
        heDan.AddComponent<HeDanEffect>();
        effectPool.AddPrefab(heDan.transform);

        GameObject dropItem = Prefab("DropItem");
        dropItem.AddComponent<DropItem>().countText = Node(dropItem, "Count", true).AddComponent<Text>();
        Pool(root, "DropItem").AddPrefab(dropItem.transform);

        SpawnPool redPagePool = Pool(root, "RedPagePool");
        GameObject panel = Prefab("DropAwardPanel", true);
        panel.AddComponent<DropAwardPanel>();
        Node(panel, "Grid", true).AddComponent<GridLayoutGroup>();
        Node(panel, "EndEffect", true);
        Node(panel, "OthenGrid", true);
        redPagePool.AddPrefab(panel.transform);
        GameObject awardItem = Prefab("DropAwardItem", true);
        awardItem.AddComponent<DropAwardItem>();
        Node(Node(awardItem, "UIFrame", true), "icon", true).AddComponent<Image>();
        redPagePool.AddPrefab(awardItem.transform);
        GameObject tip = Prefab("DropAwardTip", true);
        Node(tip, "Text", true).AddComponent<Text>();
        redPagePool.AddPrefab(tip.transform);
        foreach (string icon in new[] { "icon_hall_zs", "icon_hall_jb", "icon_currency_voucher_00", "ico_BombDebris_01",
            "ico_BombDebris_02", "ico_BombDebris_03", "ico_BombDebris_04", "ico_BombDebris_05", "ico_huolingshi_00",
            "ico_chuxipaotai_01", "ico_yuanjing_yellow", "ico_yuanjing_red", "ico_yuanjing_violet", "ico_bomb_03",
            "ico_bomb_04", "ico_bomb_05", "ico_bomb_06" })
        {
            Assets.Register("Assets/Art/ZZTextures/icon/" + icon + ".png", new Sprite { name = icon });
        }

        GunScene.Build(root);
        root.SetActive(true);
    }

    /// <summary>A fish: a FishSpineBehaviour with its skeleton child "fish" (or a pond fish's FarmFishBehaviour with
    /// three size models), a circle collider on layer 8 and the lock marker.</summary>
    static GameObject Fish(string name)
    {
        GameObject fish = Prefab(name);
        fish.layer = 8;
        fish.AddComponent<CircleCollider2D>();
        GameObject body;
        if (name.StartsWith("养鱼池", StringComparison.Ordinal))
        {
            body = Node(fish, "Size1");
            Node(fish, "Size2");
            Node(fish, "Size3");
            fish.AddComponent<FarmFishBehaviour>();
        }
        else
        {
            body = Node(fish, "fish");
            body.AddComponent<MeshRenderer>();
            body.AddComponent<SkeletonAnimation>();
            fish.AddComponent<FishSpineBehaviour>();
        }
        GameObject suoding = Node(body, "Suoding");
        suoding.SetActive(false);
        fish.GetComponent<FishBehaviour>().suodingObj = suoding;
        return fish;
    }

    /// <summary>A blank prefab under the inactive asset holder, so its scripts wake only in its clones.</summary>
    static GameObject Prefab(string name, bool ui = false)
    {
        GameObject go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        go.transform.SetParent(Assets.Holder, false);
        return go;
    }

    static SpawnPool Pool(GameObject root, string name)
    {
        return Node(root, name).AddComponent<SpawnPool>();
    }

    static GameObject Node(GameObject parent, string name, bool ui = false)
    {
        GameObject go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }
}
