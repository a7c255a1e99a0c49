/*
 * Turns a killed fish's drop list into on-screen pickups. These are DropItem objects spawned from
 * the pooled "DropItem" prefab, award panels for the main role's seat, and dice points handed to
 * Lua. dropItemMap links each drop id to a DropItemInfo whose type selects what DropItem shows,
 * and dropOrders ranks the few ids that may take the single featured slot. CreateDropItem runs
 * three passes over DieFishInfo.Drop in a set order: coins scaled by Bet, then one featured item
 * or else every item, then dice. Start must have run first, because it fetches the pool and fills
 * both maps.
 */
using System.Collections.Generic;
using NorvaBex.GameClient.Network;
using PathologicalGames;
using UnityEngine;
using NorvaBex.GameClient.Fish;
using UnityEngine.UI;

namespace NorvaBex.GameClient.Fish
{
	public class DropItemMgr : MB_Singleton<DropItemMgr>
	{
		/// <summary>
		/// Fetched in Start; any spawn before Start finds these null.
		/// </summary>
		SpawnPool dropItemPool;
		Transform dropItemPrefab;

		/// <summary>
		/// Drop id to display info. Every lookup uses TryGetValue, so an id missing here counts as
		/// unknown: it stops coins in CanDropCoin, is skipped in CreateDropSpecialFirst and ends
		/// the loop in CreateDropSpecial.
		/// </summary>
		public Dictionary<string, DropItemInfo> dropItemMap = new Dictionary<string, DropItemInfo>();
		/// <summary>
		/// Rank for the featured drop: the lower number wins, and an id absent here can never be
		/// featured.
		/// </summary>
		public Dictionary<string, int> dropOrders = new Dictionary<string, int>();

		private void Awake()
		{
			// Registered in Awake rather than Start so the instance exists before any other
			// object's Start runs.
			SetInstance(this, false);
		}

		void Start()
		{
			dropItemPool = PoolManager.Pools["DropItem"];
			dropItemPrefab = dropItemPool.prefabs["DropItem"];
			// Caps live drop items at 60. With limitFIFO, a spawn past the cap recycles the oldest
			// live item instead of failing, so a long coin burst stays within 60 objects.
			dropItemPool.GetPrefabPool(dropItemPrefab).limitAmount = 60;
			dropItemPool.GetPrefabPool(dropItemPrefab).limitFIFO = true;
			dropItemPool.GetPrefabPool(dropItemPrefab).limitInstances = true;
			InitDropItemMap();
		}

		/// <summary>
		/// The indexer writes would just overwrite on a repeat call, but dropOrders.Add throws on a
		/// duplicate key, so this may run only once per instance.
		/// </summary>
		private void InitDropItemMap()
		{
			dropItemMap["item_diamond_1"] = new DropItemInfo("item_diamond_1", (int)DropItemType.Diamond);
			dropItemMap["item_color_ticket_1"] = new DropItemInfo("item_color_ticket_1", (int)DropItemType.color_ticket);
			dropItemMap["item_skill_frozen"] = new DropItemInfo("item_skill_frozen", (int)DropItemType.hufajixue);
			dropItemMap["item_skill_lock"] = new DropItemInfo("item_skill_lock", (int)DropItemType.suofajixue);
			dropItemMap["item_skill_bind_bomb"] = new DropItemInfo("item_skill_bind_bomb", (int)DropItemType.lianhuanzhadan);
			dropItemMap["item_debris_normal_bomb"] = new DropItemInfo("item_debris_normal_bomb", (int)DropItemType.potongzhadan);
			dropItemMap["item_debris_missile"] = new DropItemInfo("item_debris_missile", (int)DropItemType.hantanhuojian);
			dropItemMap["item_debris_nbomb"] = new DropItemInfo("item_debris_nbomb", (int)DropItemType.jiguangpao);
			dropItemMap["item_debris_hbomb"] = new DropItemInfo("item_debris_hbomb", (int)DropItemType.zhognxiaodaodan);
			dropItemMap["item_skill_vattack"] = new DropItemInfo("item_skill_vattack", (int)DropItemType.luoleifashe);
			dropItemMap["item_ticket"] = new DropItemInfo("item_ticket", (int)DropItemType.Cash);
			dropItemMap["item_stone"] = new DropItemInfo("item_stone", (int)DropItemType.FishRune);
			dropItemMap["item_mithril"] = new DropItemInfo("item_mithril", (int)DropItemType.Mithril);

			dropItemMap["item_skill_speed"] = new DropItemInfo("item_skill_speed", (int)DropItemType.jiasu);
			dropItemMap["item_powerstone"] = new DropItemInfo("item_powerstone", (int)DropItemType.PowerStone);
			dropItemMap["item_pkg_dongfeng"] = new DropItemInfo("item_pkg_dongfeng", (int)DropItemType.Pkg_dongfeng);
			dropItemMap["item_pkg_nanfeng"] = new DropItemInfo("item_pkg_nanfeng", (int)DropItemType.Pkg_nanfeng);
			dropItemMap["item_pkg_xifeng"] = new DropItemInfo("item_pkg_xifeng", (int)DropItemType.Pkg_xifeng);
			dropItemMap["item_pkg_beifeng"] = new DropItemInfo("item_pkg_beifeng", (int)DropItemType.Pkg_beifeng);
			dropItemMap["item_pkg_hongzhong"] = new DropItemInfo("item_pkg_hongzhong", (int)DropItemType.Pkg_hongzhong);
			dropItemMap["item_pkg_facai"] = new DropItemInfo("item_pkg_facai", (int)DropItemType.Pkg_facai);
			dropItemMap["item_pkg_baiban"] = new DropItemInfo("item_pkg_baiban", (int)DropItemType.Pkg_baiban);
			dropItemMap["item_pkg_spirit_stone"] = new DropItemInfo("item_pkg_spirit_stone", (int)DropItemType.Pkg_spirit_stone);

			dropItemMap["item_debris_GoldenStorm"] = new DropItemInfo("item_debris_GoldenStorm", (int)DropItemType.Debris_GoldenStorm);
			dropItemMap["item_debris_ankangyu"] = new DropItemInfo("item_debris_ankangyu", (int)DropItemType.Pkg_ankangyu);
			dropItemMap["item_debris_eyu"] = new DropItemInfo("item_debris_eyu", (int)DropItemType.Pkg_Debris_eyu);
			dropItemMap["item_debris_hudieyu"] = new DropItemInfo("item_debris_hudieyu", (int)DropItemType.Pkg_Debris_hudieyu);
			dropItemMap["item_debris_moguiyu"] = new DropItemInfo("item_debris_moguiyu", (int)DropItemType.Pkg_Debris_moguiyu);
			dropItemMap["item_debris_ChuXi"] = new DropItemInfo("item_debris_ChuXi", (int)DropItemType.Pkg_Debris_ChuXi);
			dropItemMap["item_PurpleWafer"] = new DropItemInfo("item_PurpleWafer", (int)DropItemType.PurpleWafer);
			dropItemMap["item_RedWafer"] = new DropItemInfo("item_RedWafer", (int)DropItemType.RedWafer);
			dropItemMap["item_YellowWafer"] = new DropItemInfo("item_YellowWafer", (int)DropItemType.YellowWafer);
			dropItemMap["item_skill_normal_bomb"] = new DropItemInfo("item_skill_normal_bomb", (int)DropItemType.Skill_normal_bomb);
			dropItemMap["item_skill_missile"] = new DropItemInfo("item_skill_missile", (int)DropItemType.Skill_missile);
			dropItemMap["item_skill_nbomb"] = new DropItemInfo("item_skill_nbomb", (int)DropItemType.Skill_nbomb);
			dropItemMap["item_skill_hbomb"] = new DropItemInfo("item_skill_hbomb", (int)DropItemType.Skill_hbomb);
			dropItemMap["item_skill_dice_1"] = new DropItemInfo("item_skill_dice_1", (int)DropItemType.Skill_dice_1);
			dropItemMap["item_skill_dice_2"] = new DropItemInfo("item_skill_dice_2", (int)DropItemType.Skill_dice_2);
			dropItemMap["item_skill_dice_3"] = new DropItemInfo("item_skill_dice_3", (int)DropItemType.Skill_dice_3);
			dropItemMap["item_skill_dice_4"] = new DropItemInfo("item_skill_dice_4", (int)DropItemType.Skill_dice_4);
			dropItemMap["item_skill_dice_5"] = new DropItemInfo("item_skill_dice_5", (int)DropItemType.Skill_dice_5);
			dropItemMap["item_skill_dice_6"] = new DropItemInfo("item_skill_dice_6", (int)DropItemType.Skill_dice_6);

			// The rage, summon and double items are keyed by their own ids, as the drop readers
			// look them up by DropInfo.Itemid.
			dropItemMap["BombCoin"] = new DropItemInfo("item_skill_dice_6", (int)DropItemType.BombCoin);
			dropItemMap["item_skill_rage"] = new DropItemInfo("item_skill_rage", (int)DropItemType.Skill_Rage);
			dropItemMap["item_skill_summon"] = new DropItemInfo("item_skill_summon", (int)DropItemType.Skill_Summon);
			dropItemMap["item_skill_double"] = new DropItemInfo("item_skill_double", (int)DropItemType.Skill_Double);

			// Ranks run from 1 to 9: item_skill_hbomb beats everything else, and item_diamond_1 is
			// chosen only when no other ranked id dropped.
			dropOrders.Add("item_skill_hbomb", 1);
			dropOrders.Add("item_skill_nbomb", 2);
			dropOrders.Add("item_debris_hbomb", 3);
			dropOrders.Add("item_debris_nbomb", 4);
			dropOrders.Add("item_RedWafer", 5);
			dropOrders.Add("item_YellowWafer", 6);
			dropOrders.Add("item_PurpleWafer", 7);
			dropOrders.Add("item_color_ticket_1", 8);
			dropOrders.Add("item_diamond_1", 9);
		}

        /// <summary>
        /// The three passes read the same Drop list independently, so one fish can yield coins, a
        /// featured item and dice together.
        /// </summary>
        public void CreateDropItem(int seatId, Vector3 pos, DieFishInfo dieFishInfo, bool showGoldRain, long goldCount)
        {
            CreateDropCoin(seatId, pos, dieFishInfo);
            CreateDropSpecialFirst(seatId, pos, dieFishInfo, showGoldRain, goldCount);
            CreateDropDice(seatId, pos, dieFishInfo);
        }

        /// <summary>
        /// Spawns a fixed 10 items of type 1 with count 0 and startCD 0. Each is placed at pos
        /// flattened to z 0 plus a random 0 to 2 on x and y, which fills a 2 by 2 square above and
        /// to the right of pos.
        /// </summary>
        public void UnlockDropCoin(int seatId, Vector3 pos, int rewardCount)
        {
            int dropNum = 10;
            pos = new Vector3(pos.x, pos.y, 0);
            for (int i = 0; i < dropNum; i++)
            {
                Transform root = dropItemPool.transform;
                Transform t = dropItemPool.Spawn(dropItemPrefab, root);
                DropItem dropItem = t.GetComponent<DropItem>();
                dropItem.SetInfo(seatId, pos + new Vector3(UnityEngine.Random.Range(0, 2.0f), UnityEngine.Random.Range(0, 2.0f), 0), 1, 0, 0);
            }
        }
        
        void CreateDropCoin(int seatId, Vector3 pos, DieFishInfo dieFishInfo)
        {
            if (!CanDropCoin(dieFishInfo))
            {
                return;
            }

            // Bet / 10 is rounded up. For example, Bet 35 gives 4 * 2 + 1 = 9 coins, Bet 5 gives
            // 3 coins, Bet 0 gives 1 coin, and any Bet above 90 is capped at 20.
            int jinbiNum = (int)(Mathf.Ceil(dieFishInfo.Bet / 10f) * 2 + 1);
            if (jinbiNum >= 20)
                jinbiNum = 20;

            // startCD grows by 0.05 before each coin. With 9 coins the first gets 0.05 and the
            // ninth 0.45, so the coins leave in a stream rather than all at once.
            float startCD = 0;
            int deskType = NetObjMgr.Instance.GetDesk().GetInt("Type");
            // Desk Type 12 to 15 or 17 turns every coin into the BombCoin type; other desks use
            // type 1, the same value UnlockDropCoin spawns.
            int type = (deskType >= 12 && deskType <= 15 || deskType == 17) ? (int)DropItemType.BombCoin : 1;
            for (int i = 0; i < jinbiNum; i++)
            {
                Transform t = dropItemPool.Spawn(dropItemPrefab, dropItemPool.transform);
                DropItem dropItem = t.GetComponent<DropItem>();
                startCD += 0.05f;
                dropItem.SetInfo(seatId, pos, type, 0, startCD);
            }
        }
        
        /// <summary>
        /// Coins drop only when every drop id is known to dropItemMap and none is Pkg_spirit_stone.
        /// An empty Drop list passes, so a fish with no drops still gives coins.
        /// </summary>
        bool CanDropCoin(DieFishInfo dieFishInfo)
        {
            for (int i = 0; i < dieFishInfo.Drop.Count; i++)
            {
                DropItemInfo dropItemInfo = null;
                dropItemMap.TryGetValue(dieFishInfo.Drop[i].Itemid, out dropItemInfo);

                if (dropItemInfo == null)
                {
                    return false;
                }

                if (dropItemInfo.type == (int)DropItemType.Pkg_spirit_stone)
                {
                    return false;
                }
            }
            return true;
        }

        void CreateDropSpecialFirst(int seatId, Vector3 pos, DieFishInfo dieFishInfo, bool showGoldRain, long goldCount)
        {
            // dropItemInfo is shared across iterations. TryGetValue resets it to null on a miss,
            // and that reset is what lets the null check skip unknown ids.
            DropItemInfo dropItemInfo = null;
            DropInfo dropInfo = null;
            int minOrder = 10000;
            int index = -1;

            for (int i = 0; i < dieFishInfo.Drop.Count; i++)
            {
                dropItemMap.TryGetValue(dieFishInfo.Drop[i].Itemid, out dropItemInfo);

                if (dropItemInfo == null)
                {
                    continue;
                }

                // A luoleifashe, or any type above 100, ends the whole pass as soon as it is met,
                // including the CreateDropSpecial fallback. A ranked item found before it is then
                // not shown either.
                if (dropItemInfo.type == (int)DropItemType.luoleifashe)
                {
                    return;
                }

                if (dropItemInfo.type > 100)
                {
                    return;
                }

                dropInfo = dieFishInfo.Drop[i];
                // Strict < keeps the first of equal ranks. Example: Drop = [item_diamond_1,
                // item_RedWafer] gives orders 9 then 5, so index ends at 1. Only the RedWafer is
                // shown, and other drops in the list get no pickup from this pass.
                if (dropOrders.ContainsKey(dropInfo.Itemid))
                {
                    int order = dropOrders[dropInfo.Itemid];
                    if (order < minOrder)
                    {
                        minOrder = order;
                        index = i;
                    }
                }
            }

            if (index != -1)
            {
                dropInfo = dieFishInfo.Drop[index];
                dropItemInfo = dropItemMap[dropInfo.Itemid];
                PlayDropAnimation(seatId, pos, dropItemInfo, dropInfo, showGoldRain, goldCount);
            }
            else
            {
                // No ranked id dropped, so every drop is handled one by one instead.
                CreateDropSpecial(seatId, pos, dieFishInfo, showGoldRain, goldCount);
            }
        }

        /// <summary>
        /// For the main role's seat (SeatID, default 0), the listed types open an award panel with
        /// the drop's Count and the info's name, then return with no gold rain and no pooled item.
        /// Every other case shows the red page when showGoldRain is set and spawns one item within
        /// 1 unit above and to the right of pos.
        /// </summary>
        void PlayDropAnimation(int seatId, Vector3 pos, DropItemInfo dropItemInfo, DropInfo dropInfo, bool showGoldRain, long goldCount)
        {
            if (seatId == NetObjMgr.Instance.GetMainRole().GetShort("SeatID", 0))
            {
                if (dropItemInfo.type == (int)DropItemType.Diamond || dropItemInfo.type == (int)DropItemType.color_ticket || dropItemInfo.type == (int)DropItemType.lianhuanzhadan ||
                    dropItemInfo.type == (int)DropItemType.potongzhadan || dropItemInfo.type == (int)DropItemType.hantanhuojian || dropItemInfo.type == (int)DropItemType.jiguangpao ||
                    dropItemInfo.type == (int)DropItemType.zhognxiaodaodan || dropItemInfo.type == (int)DropItemType.Pkg_spirit_stone || dropItemInfo.type == (int)DropItemType.PurpleWafer ||
                    dropItemInfo.type == (int)DropItemType.RedWafer || dropItemInfo.type == (int)DropItemType.YellowWafer || dropItemInfo.type == (int)DropItemType.Skill_normal_bomb ||
                    dropItemInfo.type == (int)DropItemType.Skill_missile || dropItemInfo.type == (int)DropItemType.Skill_nbomb || dropItemInfo.type == (int)DropItemType.Skill_hbomb
                    )
                {
                    RedPageMgr.Get().SpawnDropAwardPanel(dropInfo.Count, dropItemInfo.name, seatId);
                    return;
                }
            }

            if (showGoldRain)
            {
                RedPageMgr.Get().SpawnRedPage(goldCount, "ico_gold_1", 1, 1);
            }

            Transform root = dropItemPool.transform;
            Transform t = dropItemPool.Spawn(dropItemPrefab, root);

            DropItem dropItem = t.GetComponent<DropItem>();
            dropItem.SetInfo(seatId, pos + new Vector3(UnityEngine.Random.Range(0, 1.0f), UnityEngine.Random.Range(0, 1.0f), 0), dropItemInfo.type, dropInfo.Count, 0);
        }

        /// <summary>
        /// An unknown id here ends the loop, so drops after it are not shown; luoleifashe and types
        /// above 100 end it the same way.
        /// </summary>
        void CreateDropSpecial(int seatId, Vector3 pos, DieFishInfo dieFishInfo, bool showGoldRain, long goldCount)
        {
            for (int i = 0; i < dieFishInfo.Drop.Count; i++)
            {
                DropItemInfo dropItemInfo = null;
                dropItemMap.TryGetValue(dieFishInfo.Drop[i].Itemid, out dropItemInfo);

                if (dropItemInfo == null)
                {
                    return;
                }

                if (dropItemInfo.type == (int)DropItemType.luoleifashe)
                {
                    return;
                }

                if (dropItemInfo.type > 100)
                {
                    return;
                }

                if (seatId == NetObjMgr.Instance.GetMainRole().GetShort("SeatID", 0))
                {
                    if (dropItemInfo.type == (int)DropItemType.Diamond || dropItemInfo.type == (int)DropItemType.color_ticket || dropItemInfo.type == (int)DropItemType.lianhuanzhadan ||
                        dropItemInfo.type == (int)DropItemType.potongzhadan || dropItemInfo.type == (int)DropItemType.hantanhuojian || dropItemInfo.type == (int)DropItemType.jiguangpao ||
                        dropItemInfo.type == (int)DropItemType.zhognxiaodaodan || dropItemInfo.type == (int)DropItemType.Pkg_spirit_stone || dropItemInfo.type == (int)DropItemType.PurpleWafer ||
                        dropItemInfo.type == (int)DropItemType.RedWafer  || dropItemInfo.type == (int)DropItemType.YellowWafer || dropItemInfo.type == (int)DropItemType.Skill_normal_bomb ||
                        dropItemInfo.type == (int)DropItemType.Skill_missile || dropItemInfo.type == (int)DropItemType.Skill_nbomb || dropItemInfo.type == (int)DropItemType.Skill_hbomb)
                    {
                        RedPageMgr.Get().SpawnDropAwardPanel(dieFishInfo.Drop[i].Count, dropItemInfo.name, seatId);
                        // A panel drop skips the red page and the pooled item and moves on to the
                        // next drop.
                        continue;
                    }
                }
                // The red page is spawned once per drop that reaches this point, so two such drops
                // with showGoldRain give two red pages of goldCount each.
                if (showGoldRain)
                {
                    RedPageMgr.Get().SpawnRedPage(goldCount, "ico_gold_1", 1, 1);
                }

                Transform root = dropItemPool.transform;
                Transform t = dropItemPool.Spawn(dropItemPrefab, root);

                DropItem dropItem = t.GetComponent<DropItem>();
                dropItem.SetInfo(seatId, pos + new Vector3(UnityEngine.Random.Range(0, 1.0f), UnityEngine.Random.Range(0, 1.0f), 0), dropItemInfo.type, dieFishInfo.Drop[i].Count, 0);
            }
        }
        
        /// <summary>
        /// Runs only for the main role's seat. Both item_skill_dice_n and item_skill_dice_s_n send
        /// point n to Lua with the fish's Bet and the drop's PokerType, which becomes empty when
        /// null. Ids outside these twelve are ignored, and several dice drops send several calls.
        /// </summary>
        void CreateDropDice(int seatId, Vector3 pos, DieFishInfo dieFishInfo)
        {
            if (seatId != NetObjMgr.Instance.GetMainRole().GetShort("SeatID", 0))
            {
                return;
            }
            for (int i = 0; i < dieFishInfo.Drop.Count; i++)
            {
                string id = dieFishInfo.Drop[i].Itemid;
                int damage = dieFishInfo.Bet;
                string type = string.Empty;
                if (dieFishInfo.Drop[i].PokerType != null)
                {
                    type = dieFishInfo.Drop[i].PokerType;
                }

                if (id == "item_skill_dice_1" || id == "item_skill_dice_s_1")
                {
                    GlobalCSharpCallLua.Get().SetDicePoint(1, damage, type, pos);
                }
                else if (id == "item_skill_dice_2" || id == "item_skill_dice_s_2")
                {
                    GlobalCSharpCallLua.Get().SetDicePoint(2, damage, type, pos);
                }
                else if (id == "item_skill_dice_3" || id == "item_skill_dice_s_3")
                {
                    GlobalCSharpCallLua.Get().SetDicePoint(3, damage, type, pos);
                }
                else if (id == "item_skill_dice_4" || id == "item_skill_dice_s_4")
                {
                    GlobalCSharpCallLua.Get().SetDicePoint(4, damage, type, pos);
                }
                else if (id == "item_skill_dice_5" || id == "item_skill_dice_s_5")
                {
                    GlobalCSharpCallLua.Get().SetDicePoint(5, damage, type, pos);
                }
                else if (id == "item_skill_dice_6" || id == "item_skill_dice_s_6")
                {
                    GlobalCSharpCallLua.Get().SetDicePoint(6, damage, type, pos);
                }
            }
        }

        public void DespawnDropItem(DropItem dropItem)
        {
            // The item must have been spawned from dropItemPool.
            dropItemPool.Despawn(dropItem.transform);
        }
    }

    /// <summary>
    /// type holds a DropItemType value stored as int and is compared against casts of that enum
    /// throughout; name is the label passed to the award panel.
    /// </summary>
    public class DropItemInfo
    {
        public string name;
        public int type;

        public DropItemInfo(string name, int type)
        {
            this.name = name;
            this.type = type;
        }
    }
}
