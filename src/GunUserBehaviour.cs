using NorvaBex.GameClient;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A seat's player info ("UserInfo" child of each gun): the player's name and the coins shown for them.
/// </summary>
public class GunUserBehaviour : MonoBehaviour
{
    public Text nameText;
    public Text goldText;
    /// <summary>
    /// The 1-based gun number (SeatID + 1).
    /// </summary>
    [HideInInspector]
    public int index;
    [HideInInspector]
    public int uid;
    /// <summary>
    /// The coins shown for the player.
    /// </summary>
    [HideInInspector]
    public long curGoldNum;

    NetObject player;

    /// <summary>
    /// Follows the player's "Gold".
    /// </summary>
    public void InitHandle()
    {
        NetObjMgr.Instance.UnReg("Gold", OnGoldChanged);
        NetObjMgr.Instance.RegProChanged("Gold", OnGoldChanged);
    }

    public void SetGunUserInfo(int uid, NetObject player)
    {
        this.uid = uid;
        this.player = player;
        nameText.text = player != null ? player.GetString("Name") : "";
        SetGold(player != null ? player.GetLong("Gold") : 0);
    }

    void SetGold(long gold)
    {
        curGoldNum = gold;
        goldText.text = gold.ToString();
    }

    public void Clear()
    {
        NetObjMgr.Instance.UnReg("Gold", OnGoldChanged);
        player = null;
        uid = 0;
        SetGold(0);
    }

    void OnGoldChanged(NetObject obj, string name)
    {
        if (obj == player)
        {
            SetGold(obj.GetLong("Gold"));
        }
    }

    void OnDestroy()
    {
        NetObjMgr.Instance.UnReg("Gold", OnGoldChanged);
    }
}
