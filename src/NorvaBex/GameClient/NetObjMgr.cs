using System;
using System.Collections.Generic;

namespace NorvaBex.GameClient
{
    /// <summary>
    /// Object types of LOAD_OBJECT (the servers' stand-in sends 1 for players).
    /// </summary>
    public enum ObjectType
    {
        TYPE_DESK = 2,
    }

    /// <summary>
    /// The objects, viewports and listeners of the game connection. NetManager fills it from the
    /// gate's messages on the main thread. Property listeners (RegProChanged) hear a property by
    /// name, and a record by its name when the record changes.
    /// </summary>
    public class NetObjMgr
    {
        public static readonly NetObjMgr Instance = new NetObjMgr();

        readonly Dictionary<long, NetObject> objects = new Dictionary<long, NetObject>();
        readonly Dictionary<int, ViewPort> viewPorts = new Dictionary<int, ViewPort>();
        readonly List<Action<NetObject>> addListeners = new List<Action<NetObject>>();
        readonly List<Action<NetObject>> delListeners = new List<Action<NetObject>>();
        readonly Dictionary<string, List<Action<NetObject, string>>> propListeners = new Dictionary<string, List<Action<NetObject, string>>>();
        long? mainRoleId;
        long? deskId;

        /// <summary>
        /// Forgets every object and viewport (back to login); listeners stay.
        /// </summary>
        public void Clear()
        {
            objects.Clear();
            viewPorts.Clear();
            mainRoleId = null;
            deskId = null;
        }

        /// <summary>
        /// Decodes the LOAD_OBJECT blob; an object with the same id is replaced.
        /// </summary>
        public NetObject AddNetObj(long id, byte[] data)
        {
            NetObject obj = new NetObject(id, data);
            objects[id] = obj;
            return obj;
        }

        public NetObject GetNetObj(long id)
        {
            NetObject obj;
            return objects.TryGetValue(id, out obj) ? obj : null;
        }

        public void RemoveNetObj(long id)
        {
            objects.Remove(id);
            if (mainRoleId == id) mainRoleId = null;
            if (deskId == id) deskId = null;
        }

        public void SetMainRole(long id)
        {
            mainRoleId = id;
        }

        public NetObject GetMainRole()
        {
            return mainRoleId.HasValue ? GetNetObj(mainRoleId.Value) : null;
        }

        public void SetDesk(long id)
        {
            deskId = id;
        }

        public NetObject GetDesk()
        {
            return deskId.HasValue ? GetNetObj(deskId.Value) : null;
        }

        /// <summary>
        /// The player (an object with a Uid) sitting at the 0-based seat, or null.
        /// </summary>
        public NetObject GetPlayerBySeatId(short seatId)
        {
            foreach (NetObject obj in objects.Values)
            {
                if (obj.GetValue("Uid") != null && obj.GetValue("SeatID") != null && obj.GetShort("SeatID") == seatId)
                {
                    return obj;
                }
            }
            return null;
        }

        /// <summary>
        /// The viewport item whose "ID" is itemId (the player's items), or null.
        /// </summary>
        public ViewPortItem GetItem(string itemId)
        {
            foreach (ViewPort vp in viewPorts.Values)
            {
                foreach (ViewPortItem item in vp.Items)
                {
                    if (item.GetString("ID") == itemId)
                    {
                        return item;
                    }
                }
            }
            return null;
        }

        public ViewPort AddViewPort(int viewid, long objectId, byte[] data)
        {
            ViewPort vp = new ViewPort(viewid, objectId, data);
            viewPorts[viewid] = vp;
            return vp;
        }

        public void RemoveViewPort(int viewid)
        {
            viewPorts.Remove(viewid);
        }

        public ViewPort GetViewPort(int viewid)
        {
            ViewPort vp;
            return viewPorts.TryGetValue(viewid, out vp) ? vp : null;
        }

        public void RegAddObj(Action<NetObject> cb)
        {
            addListeners.Add(cb);
        }

        public void RegDelObj(Action<NetObject> cb)
        {
            delListeners.Add(cb);
        }

        /// <summary>
        /// Removes the callback from both the add and the delete listeners.
        /// </summary>
        public void UnReg(Action<NetObject> cb)
        {
            addListeners.Remove(cb);
            delListeners.Remove(cb);
        }

        public void RegProChanged(string name, Action<NetObject, string> cb)
        {
            List<Action<NetObject, string>> list;
            if (!propListeners.TryGetValue(name, out list))
            {
                list = new List<Action<NetObject, string>>();
                propListeners[name] = list;
            }
            list.Add(cb);
        }

        public void UnReg(string name, Action<NetObject, string> cb)
        {
            List<Action<NetObject, string>> list;
            if (propListeners.TryGetValue(name, out list))
            {
                list.Remove(cb);
            }
        }

        public void CallAddObj(NetObject obj)
        {
            foreach (Action<NetObject> cb in addListeners.ToArray())
            {
                cb(obj);
            }
        }

        public void CallDelObj(NetObject obj)
        {
            foreach (Action<NetObject> cb in delListeners.ToArray())
            {
                cb(obj);
            }
        }

        internal void CallProChanged(NetObject obj, string name)
        {
            List<Action<NetObject, string>> list;
            if (propListeners.TryGetValue(name, out list))
            {
                foreach (Action<NetObject, string> cb in list.ToArray())
                {
                    cb(obj, name);
                }
            }
        }
    }
}
