/*
 * Loads the fish path tables from binary assets and hands out pooled FishMovement objects built
 * from them. The serializable classes describe the BinaryFormatter payloads: a string-keyed map of
 * paths, and arrays of formations whose subs carry their own points. Start fetches the MoveObj
 * pool and loads the three tables. The path map is instance data, while the formation and group
 * arrays are static, loaded once and also loaded on demand by their getters. Each SetFishMovement
 * spawns a movement object and fills it through a FishMovement Set overload; DespawnSingleMovement
 * returns it.
 */
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace NorvaBex.GameClient.Fish
{
    /// <summary>
    /// Field names and types must stay in step with the serialized assets, since BinaryFormatter
    /// maps fields by name when reading them.
    /// </summary>
    [System.Serializable]
    public class PathPointInfo
    {
        public string file;
        public string description;
        public string createDate;
        public string modeXYZ;
        public int count;

        public Dictionary<string, PathPointData> data;
    }

    [System.Serializable]
    public class PathPointData
    {
        public string name;
        public int count; //控制点
        public float length;
        public float rotationZ;

        public PointInfo[] points;

    }

    [System.Serializable]
    public class PointInfo
    {
        public int type;
        /// <summary>
        /// point holds x at [0] and y at [1]; control holds two [x, y] handle pairs, read only when
        /// type is not 0.
        /// </summary>
        public float[] point;
        public float[][] control;
    }

    [System.Serializable]
    public class PathFormationInfo
    {
        public string file;
        public string description;
        public string createData;
        public int count;

        public PathFormationData[] data;
    }

    
    [System.Serializable]
    public class PathFormationData
    {
        public string id;
        public string description;
        public int[] randomList;
        public int fishCount;
        public int[] combines;

        public float totalTime;
        public int subCount;
        public PathFormationSub[] subs;
    }


    [System.Serializable]
    public class PathFormationSub
    {
        public float delay;//表示这一部分开始出鱼的时间 
        public int fishCount;
        public float interval;//出鱼狂的时间间隔
        public int[] fishes;
        public float lifetime;//控制每次出鱼后游戏的时间
        public float moveSpeed;//调整运动速度的大小
        public float moveStartDelay;//出鱼后生成路径的时间
        public string description;
        public float rotationZ;
        public PointInfo[] points;
        public int pastFishCount;

        /// <summary>
        /// Shallow copy: scalar fields are independent, but the fishes and points arrays are shared
        /// with the source, so editing their elements changes both.
        /// </summary>
        public PathFormationSub Copy()
        {
            return (PathFormationSub)MemberwiseClone();
        }
    }

    [System.Serializable]
    public class GroupInfo
    {
        public Dictionary<string, GroupData> data;

    }

    [System.Serializable]
    public class GroupData
    {
        public int index;
        public int count;
        public PointInfo[] points;
    }

    public class FishPathMgr : MonoBehaviour {
        static FishPathMgr instance;
        Dictionary<string, PathPointData> fishPathPointMap = new Dictionary<string, PathPointData>();
        /// <summary>
        /// Static, so the formation table is loaded once and survives across manager instances; the
        /// null check in its loader relies on this.
        /// </summary>
        static PathFormationData[] fishPathFormationData = null; //鱼的阵型数据

        static PathFormationData[] fishGropData = null; //鱼的合阵字典
        Dictionary<string, GroupData> fishGroupMap = new Dictionary<string, GroupData>();

        //路径对象池
        SpawnPool fishMovementPool;

        public static FishPathMgr Get()
        {
            return instance;
        }
        void Awake()
        {
            instance = this;
        }

        // Use this for initialization
        void Start()
        {
            // The pool must exist before Start; the three loads follow, and the path map is
            // rebuilt on every Start.
            fishMovementPool = PoolManager.Pools["MoveObj"];

            InitFishPathPointMap();
            InitFishPathFormationData();
            InitFishGroupData();

        }


        void InitFishPathPointMap()
        {
   
                fishPathPointMap.Clear();
            // The asset bytes are copied into a memory stream and rewound to position 0 before
            // deserializing.
            TextAsset t = Context.Game.Loader.LoadAsset<TextAsset>("Assets/DevHere/Datas/PathPointTable.bytes");
            MemoryStream stream = new MemoryStream();
            stream.Write(t.bytes, 0, t.bytes.Length);
            stream.Position = 0;

            BinaryFormatter bf = new BinaryFormatter();
            fishPathPointMap = (Dictionary<string, PathPointData>)bf.Deserialize(stream);
            stream.Close();
 
        }

        /// <summary>
        /// 通过配置Excel配置的类表 获取路径
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public PathPointData GetPathPointData(int index)
        {
            // Paths are keyed by the decimal text of their id, so id 12 looks up "12".
            if (fishPathPointMap.ContainsKey(""+ index))
            {
				return fishPathPointMap[""+ index];
            }
            else
            {
				Debug.LogError("GetPathPointData not find " + index);
				// A missing id logs an error and falls back to path "1"; if that key is also
				// absent, the indexer throws KeyNotFoundException.
				return  fishPathPointMap["1"];
            }
        }

        static void InitFishPathFormationData()
        {
            if (fishPathFormationData != null)
                return;
   
            TextAsset t = Context.Game.Loader.LoadAsset<TextAsset>("Assets/DevHere/Datas/FishFormationTable.bytes");
            MemoryStream stream = new MemoryStream();
            stream.Write(t.bytes, 0, t.bytes.Length);
            stream.Position = 0;

            BinaryFormatter bf = new BinaryFormatter();
            fishPathFormationData = (PathFormationData[])bf.Deserialize(stream);
            stream.Close();
   
        }

        /// <summary>
        /// Loads the table on first use, so it works before Start; an index outside the array
        /// throws IndexOutOfRangeException.
        /// </summary>
        public static PathFormationData GetPathFormationData(int index)
        {
            InitFishPathFormationData();
            return fishPathFormationData[index];
        }

        static void InitFishGroupData()
        {
            if (fishGropData != null)
                return;
            
            TextAsset t = Context.Game.Loader.LoadAsset<TextAsset>("Assets/DevHere/Datas/FishGroupTable.bytes");
            MemoryStream stream = new MemoryStream();
            stream.Write(t.bytes, 0, t.bytes.Length);
            stream.Position = 0;

            BinaryFormatter bf = new BinaryFormatter();
            // The group table is read as an array of formation records, the same shape as the
            // formation table.
            fishGropData = (PathFormationData[])bf.Deserialize(stream);
            stream.Close();
        }

        /// <summary>
        /// Unlike formations, an out-of-range index, negatives included, returns null instead of
        /// throwing.
        /// </summary>
        public static PathFormationData GetGroupData(int groupIndex)
        {
            InitFishGroupData();
            if(groupIndex>= 0 && groupIndex < fishGropData.Length)
            {
                return fishGropData[groupIndex];
            }

            return null;
        }

        public FishMovement SetFishMovement(FishBehaviour fishBehaviour, int pathId)
        {
            // The fish with this name gets a fixed rotation and position and no movement object,
            // so callers must handle a null return.
            if (fishBehaviour.fishName == "雷龙")
            {
                fishBehaviour.transform.localRotation = Quaternion.Euler(0, -90, 0);
                fishBehaviour.transform.localPosition = new Vector3(0, 0, 6);
                return null;
            }
            var pathData = GetPathPointData(pathId);

            Transform itemPrefab = fishMovementPool.prefabs["movementObj"];
            Transform group = fishMovementPool.transform;
            // Each spawn takes a movement object from the MoveObj pool under the pool's transform,
            // and its leftover rotation is cleared before Set builds the curve.
            Transform obj = fishMovementPool.Spawn(itemPrefab, group);
            obj.transform.localRotation = Quaternion.Euler(0, 0, 0);

            FishMovement fishMovement = obj.GetComponent<FishMovement>();

            fishMovement.Set(fishBehaviour, pathData);

            return fishMovement;
        }

        /// <summary>
        /// 按阵型子路径设置路径
        /// </summary>
        /// <param name="fishBehaviour"></param>
        /// <param name="pathFormationSub"></param>
        /// <returns></returns>
        public FishMovement SetFishMovement(FishBehaviour fishBehaviour, PathFormationSub pathFormationSub)
        {
            // Formation variant: uses the sub's own points and rotation, with no id lookup or
            // fallback.
            Transform itemPrefab = fishMovementPool.prefabs["movementObj"];
            Transform group = fishMovementPool.transform;
            Transform obj = fishMovementPool.Spawn(itemPrefab, group);
            obj.transform.localRotation = Quaternion.Euler(0, 0, 0);

            FishMovement fishMovement = obj.GetComponent<FishMovement>();

            fishMovement.Set(fishBehaviour, pathFormationSub);
            return fishMovement;
        }

        /// <summary>
        /// 设置路径，可自定义偏移位移
        /// </summary>
        /// <param name="fishBehaviour"></param>
        /// <param name="pathId"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        public FishMovement SetFishMovement(FishBehaviour fishBehaviour, int pathId, float[] point)
        {
            var pathData = GetPathPointData(pathId);

            Transform itemPrefab = fishMovementPool.prefabs["movementObj"];
            Transform group = fishMovementPool.transform;
            Transform obj = fishMovementPool.Spawn(itemPrefab, group);
            obj.transform.localRotation = Quaternion.Euler(0, 0, 0);

            FishMovement fishMovement = obj.GetComponent<FishMovement>();

            fishMovement.Set(fishBehaviour, pathData, point);

            return fishMovement;
        }

        public void DespawnSingleMovement(FishMovement fishMovement)
        {
            // Unity's overloaded bool test skips both null and destroyed movements.
            if (fishMovement)
                fishMovementPool.Despawn(fishMovement.transform);
        }
    }
}
