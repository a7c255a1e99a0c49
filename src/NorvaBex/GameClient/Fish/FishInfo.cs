/*
 * Holds one fish kind's settings as plain fields, filled by a single constructor call; the two
 * sound names and the prefab name default to empty strings and the off-screen offset to zero when
 * omitted.
 */
using UnityEngine;

namespace NorvaBex.GameClient.Fish
{
    public class FishInfo
    {
        public string name;
        public FishType contactFishType;
        public int groupIndex;
        public int belongType;
        public int sortLayer;
        public int rate;
        Vector2 scale;
        public Vector2 limit;
        public float speed;
        public string attackAudio;
        public string dieAudio;
        public string comePrefab;
        public float outScreenOffset;

        /// <summary>
        /// Callers must pass the first eight values in order; each argument is stored as given,
        /// with no range checks on rate, speed or limit.
        /// </summary>
        public FishInfo(string name, FishType contactFishType, int groupIndex, int belongType, int sortLayer, int rate,Vector2 limit, float speed ,string attackAudio = "", string dieAudio ="", string comePrefab = "", float outScreenOffset = 0.0f)
        {
            this.name = name;
            this.contactFishType = contactFishType;
            this.groupIndex = groupIndex;
            this.belongType = belongType;
            this.sortLayer = sortLayer;
            this.rate = rate;
            this.limit = limit;
            this.speed = speed;
            this.attackAudio = attackAudio;
            this.dieAudio = dieAudio;
            this.comePrefab = comePrefab;
            this.outScreenOffset = outScreenOffset;
        }
    }
}
