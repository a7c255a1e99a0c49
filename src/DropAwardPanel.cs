/*
 * Shows a burst of dropped awards. InitView lays out up to forty pooled icons in a grid, fades
 * each one in on a staggered timer, flies them all to a target point, and then despawns them. The
 * target is normally the gun at the given seat, but one item type goes to a fixed point in some
 * rookie-period room types. A coroutine started by InitView later pops a name-and-count tip above
 * that seat. When the tip's tween ends, it despawns the tip and this whole panel back to the same
 * pool. SetBg maps item type names to icon sprites.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using NorvaBex.GameClient;
using NorvaBex.GameClient.Context;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;

public class DropAwardPanel : MonoBehaviour
{

    private GridLayoutGroup m_grid;
    private SpawnPool RedPagePool;
    private Transform dropAwardPrefab;
    private Transform dropTipPrefab;
    private Transform effectTf;
    private Transform otherTf;

    /// <summary>
    /// Grid capacity is width times height, so at most 10*4 = 40 icons are shown; maxNum is
    /// computed in Awake.
    /// </summary>
    private int width = 10;
    private int height = 4;
    private int maxNum;


    /// <summary>
    /// Finds children by name and pool prefabs by key; InitView and DelayPopTip rely on all of
    /// these being set here.
    /// </summary>
    void Awake()
    {
        m_grid = transform.Find("Grid").GetComponent<GridLayoutGroup>();
        effectTf = transform.Find("EndEffect");
        otherTf = transform.Find("OthenGrid");
        RedPagePool = PoolManager.Pools["RedPagePool"];
        dropAwardPrefab = RedPagePool.prefabs["DropAwardItem"];
        dropTipPrefab = RedPagePool.prefabs["DropAwardTip"];
        maxNum = width * height;
    }

    public void InitView(int count, string typeName, int seatId)
    {
        // Icons are capped at maxNum, but the tip in DelayPopTip still shows the full count, e.g.
        // a count of 50 gives 40 icons and a tip ending in *50.
        int showNum = Mathf.Min(maxNum, count);
        // Above 16 icons (height*height with height 4), the constraint count is showNum/height
        // rounded up, e.g. 20 gives 5; otherwise it is the rounded-up square root, e.g. 9 gives 3
        // and 10 gives 4.
        if (showNum > height * height)
        {
            m_grid.constraintCount = (int)Mathf.Ceil((float)showNum / height);
        }
        else
        {
            m_grid.constraintCount = (int)Mathf.Ceil(Mathf.Sqrt(showNum));
        }

        // Hides the end effect left over from an earlier burst; the last icon's tween turns it on
        // again at the target.
        Utilss.SetActive(effectTf, false);

        //动画目标位置
        Vector3 endPos = new Vector3(0,0,0);
        int roomType = NetObjMgr.Instance.GetDesk().GetInt("Type");
        // The fixed endpoint is used only when the rookie timer is nonzero, the room type is in
        // the listed set and the item is the colour ticket; every other path flies to the seat's
        // gun.
        if(NetObjMgr.Instance.GetMainRole().GetInt("RookieActLeftTime") != 0)
        {
        if (roomType == 0 || roomType == 1 ||
            roomType == 2 ||
            roomType == 3 ||
             roomType == 9 || roomType == 10 ||
             roomType == 11 || roomType == 16)
        {
            if (typeName == "item_color_ticket_1")
            {
                endPos = new Vector3(0, 2.35f, 0);
            }
            else
            {
                endPos =GunMgr.Get().panelGunList[seatId].gunObj.transform.position;
            }
        }
        else
        {
            endPos =GunMgr.Get().panelGunList[seatId].gunObj.transform.position;
        }
        }else
        {
        endPos =GunMgr.Get().panelGunList[seatId].gunObj.transform.position;
        }

        //生成飞向炮台的Item并进行动画
        for (int i = 0; i < showNum; i++)
        {
            // A C# for loop shares one loop variable across iterations, so this per-iteration copy
            // is what lets each completion callback see its own index.
            int index = i;
            Transform item = RedPagePool.Spawn(dropAwardPrefab, m_grid.transform);
            Transform itemUIF = item.Find("UIFrame");
            // The frame stays hidden until the fade tween below completes.
            Utilss.SetActive(itemUIF, false);
            Image i_icon = item.Find("UIFrame/icon").GetComponent<Image>();
            if(i == 0)
            {
                // The sound plays once per burst, with the first icon.
                GlobalCSharpCallLua.Get().PlayAudio("propdisplay");
            }
            SetBg(typeName, i_icon);

            //每个物品实例化延迟不一样，直接采用计算延迟
            i_icon.DOFade(1, i * 0.1f).OnComplete(()=>
            {
                Utilss.SetActive(itemUIF, true);
            });
            // All icons start moving together after showNum*0.1 + 2.4 s, which is after the last
            // stagger; e.g. 5 icons wait 2.9 s and arrive at 3.7 s.
            item.DOMove(endPos, 0.8f).SetEase(Ease.Linear).SetDelay(showNum * 0.1f + 0.4f + 2).OnComplete(() =>
            {
                
                Utilss.SetActive(itemUIF,false);
                DropAwardItem _item = item.GetComponent<DropAwardItem>();
                if (!_item.hasBeenDespawned)//多个任务可以掉落一样的道具
                {
                    //回收
                    item.SetParent(otherTf);
                    RedPagePool.Despawn(item);
                    // Marks the item so a second completion for the same spawn skips the despawn;
                    // DropAwardItem clears the flag on its next spawn.
                    _item.hasBeenDespawned = true;
                }

                // Only the highest-index icon's callback places and shows the end effect at the
                // target.
                if (index == showNum - 1)
                {
                    //背景动画与标题动画
                    effectTf.position = endPos;
                    Utilss.SetActive(effectTf, true);
                }
            });
        }

        //手动回收
        float t = showNum * 0.1f + 1.2f + 2;
        // The delay equals the move delay plus the 0.8 s flight (0.4 + 0.8 = 1.2), so the tip
        // starts as the icons land; 5 icons give 3.7 s.
        StartCoroutine(DelayPopTip(count,typeName, seatId, t));

    }

    public IEnumerator DelayPopTip(int count, string typeName,int seatId, float time)
    {
                    yield return new WaitForSeconds(time);
        //弹出获得文字回收上面弹出
        Transform root = RedPagePool.transform;
        // The tip hangs under the pool's transform, not under this panel, because the panel is
        // despawned in the same callback below.
        Transform dropTipItem = RedPagePool.Spawn(dropTipPrefab, root);

        var startPos1 = GunMgr.Get().panelGunList[seatId].luckyDisk.transform.position;
        // The tip rises to 1.5 units above the seat's lucky disk, with z flattened to 0.
        var endPos1 = new Vector3(startPos1.x, startPos1.y +1.5f, 0);

        dropTipItem.position = startPos1;
        // The text is the configured item name, an asterisk and the full count, e.g. a count of 3
        // ends the text with *3.
        string tip = GlobalCSharpCallLua.Get().getItemConfig(typeName,"itemName") + "*" + count;
        dropTipItem.Find("Text").GetComponent<Text>().text = tip;

        // After a 2 s pause the tip rises for 0.5 s; on completion it hides the end effect and
        // returns both the tip and this panel to the pool, ending the burst.
        dropTipItem.DOMove(endPos1,0.5f).SetEase(Ease.Linear).SetDelay(2).OnComplete(() => 
        {
            Utilss.SetActive(effectTf,false);
            RedPagePool.Despawn(dropTipItem);
            RedPagePool.Despawn(transform);
        } );
    }

    /// <summary>
    /// Sets the icon sprite from a fixed path per type name; any name not listed leaves the image's
    /// current sprite unchanged.
    /// </summary>
    public void SetBg(string typeName, Image bg)
    {
        switch (typeName)
        {
            case "item_diamond_1":
            bg.sprite = Game.Loader.LoadAsset<Sprite>("Assets/Art/ZZTextures/icon/icon_hall_zs.png", false);
            
              break;
            case "ico_gold_1":
            bg.sprite = Game.Loader.LoadAsset<Sprite>("Assets/Art/ZZTextures/icon/icon_hall_jb.png", false);
            
              break;
            case "item_color_ticket_1":
            bg.sprite = Game.Loader.LoadAsset<Sprite>("Assets/Art/ZZTextures/icon/icon_currency_voucher_00.png", false);
              break;
            case "item_skill_bind_bomb":
            bg.sprite = Game.Loader.LoadAsset<Sprite>("Assets/Art/ZZTextures/icon/ico_BombDebris_01.png", false);
              break;
            case "item_debris_normal_bomb":
            bg.sprite = Game.Loader.LoadAsset<Sprite>("Assets/Art/ZZTextures/icon/ico_BombDebris_02.png", false);
              break;
            case "item_debris_missile":
            bg.sprite = Game.Loader.LoadAsset<Sprite>("Assets/Art/ZZTextures/icon/ico_BombDebris_03.png", false);
              break;
            case "item_debris_nbomb":
            bg.sprite = Game.Loader.LoadAsset<Sprite>("Assets/Art/ZZTextures/icon/ico_BombDebris_04.png", false);
              break;
            case "item_debris_hbomb":
            bg.sprite = Game.Loader.LoadAsset<Sprite>("Assets/Art/ZZTextures/icon/ico_BombDebris_05.png", false);
              break;
            case "item_pkg_spirit_stone":
            print("屏蔽了 error!!!!");
            bg.sprite = Game.Loader.LoadAsset<Sprite>("Assets/Art/ZZTextures/icon/ico_huolingshi_00.png", false);
              break;
            case "item_debris_ChuXi":
            bg.sprite = Game.Loader.LoadAsset<Sprite>("Assets/Art/ZZTextures/icon/ico_chuxipaotai_01.png", false);
              break;
            case "item_YellowWafer":
            bg.sprite = Game.Loader.LoadAsset<Sprite>("Assets/Art/ZZTextures/icon/ico_yuanjing_yellow.png", false);
              break;
            case "item_RedWafer":
            bg.sprite = Game.Loader.LoadAsset<Sprite>("Assets/Art/ZZTextures/icon/ico_yuanjing_red.png", false);
              break;
            case "item_PurpleWafer":
            bg.sprite = Game.Loader.LoadAsset<Sprite>("Assets/Art/ZZTextures/icon/ico_yuanjing_violet.png", false);
              break;
            case "item_skill_normal_bomb":
            bg.sprite = Game.Loader.LoadAsset<Sprite>("Assets/Art/ZZTextures/icon/ico_bomb_03.png", false);
              break;
            case "item_skill_missile":
            bg.sprite = Game.Loader.LoadAsset<Sprite>("Assets/Art/ZZTextures/icon/ico_bomb_04.png", false);
              break;
            case "item_skill_nbomb":
            bg.sprite = Game.Loader.LoadAsset<Sprite>("Assets/Art/ZZTextures/icon/ico_bomb_05.png", false);
              break;
            case "item_skill_hbomb":
            bg.sprite = Game.Loader.LoadAsset<Sprite>("Assets/Art/ZZTextures/icon/ico_bomb_06.png", false);
              break;

        }
    }
}
