using SimpleJson;

namespace NorvaBex.GameClient.Fish
{
    /// <summary>
    /// The fish pond (养鱼池) game's data for the Lua panels.
    /// </summary>
    public class FarmFishGameMgr : Singleton<FarmFishGameMgr>
    {
        public static FarmFishGameMgr Get()
        {
            return Instance;
        }

        /// <summary>
        /// A pond fish's data for the catch panel ("CatchFishInfoPanel"), under the keys the server's
        /// farm-fish JSON uses.
        /// </summary>
        public object GetFarmFishData(FarmFishInfo info)
        {
            JsonObject data = new JsonObject();
            data["id"] = info.fishId;
            data["fishId"] = info.fishType;
            data["curValue"] = info.fishValue;
            data["fishName"] = info.fishName;
            data["catchCost"] = info.Cost;
            data["costType"] = info.costType;
            data["pusherUid"] = info.masterId;
            data["pusherName"] = info.masterName;
            data["maxCatchTimes"] = info.fishAllTimes;
            data["catchFailTimes"] = info.fishCatchTimes;
            data["size"] = info.fishSize;
            data["canGetReward"] = info.canGetReward ? 1 : 0;
            return data;
        }
    }
}
