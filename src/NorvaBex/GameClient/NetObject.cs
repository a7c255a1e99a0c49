/*
 * Decodes an object blob into named properties and tables, using NetObjectUtil readers. The blob
 * holds a property count and name/value pairs, then a record count, and for each record its name,
 * its column types and its rows. Every property write goes through PropertyTable, which keeps the
 * changed names. Sync applies later updates, and CallChangedCallBack then reports each changed
 * name once to NetObjMgr's listeners and clears the list. Because the constructor also writes
 * through Set, the first callback reports the properties loaded at construction too. Typed getters
 * convert the stored value and fall back to a default when the name is missing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace NorvaBex.GameClient
{
    /// <summary>
    /// An object of the game connection: named properties and records, decoded from the blob
    /// layout that NetObjectUtil reads (with NetObjectUtil's own value readers). The getters
    /// convert between the stored type and the one asked for; a missing property gives the default.
    /// </summary>
    public class NetObject
    {
        public long m_objid;
        public readonly PropertyTable Properties;
        public readonly IDictionary<string, Record> Records = new Dictionary<string, Record>();
        bool isMain;

        public NetObject(long id, byte[] data)
        {
            m_objid = id;
            Properties = new PropertyTable(this);
            // A null or empty blob leaves an object with no properties and no records.
            if (data == null || data.Length == 0)
            {
                return;
            }
            BinaryReader reader = new BinaryReader(new MemoryStream(data));
            ReadProperties(reader, (short)NetObjectUtil.ReadValue(reader, 1));
            short recordCount = (short)NetObjectUtil.ReadValue(reader, 1);
            for (int i = 0; i < recordCount; i++)
            {
                string name = (string)NetObjectUtil.ReadValue(reader, 7);
                // The column-type count sizes the array, and each row later reads one value per
                // column type, in this order.
                short[] types = new short[(short)NetObjectUtil.ReadValue(reader, 1)];
                for (int j = 0; j < types.Length; j++)
                {
                    types[j] = (short)NetObjectUtil.ReadValue(reader, 1);
                }
                Record rec = new Record(this, name, types);
                short rowCount = (short)NetObjectUtil.ReadValue(reader, 1);
                for (int j = 0; j < rowCount; j++)
                {
                    // Rows arrive in order from 0, so inserting at j appends.
                    rec.ReadRow(reader, j);
                }
                // A second record with the same name replaces the first.
                Records[name] = rec;
            }
        }

        void ReadProperties(BinaryReader reader, int count)
        {
            for (int i = 0; i < count; i++)
            {
                string name = (string)NetObjectUtil.ReadValue(reader, 7);
                // Set also queues the name for the next CallChangedCallBack.
                Properties.Set(name, NetObjectUtil.ReadValueAutoGetType(reader));
            }
        }

        /// <summary>
        /// Applies count property updates (PropertySync's layout), then tells the listeners.
        /// </summary>
        public void Sync(int count, byte[] data)
        {
            // The data must hold exactly count name/value pairs; any surplus bytes are ignored.
            ReadProperties(new BinaryReader(new MemoryStream(data)), count);
            Properties.CallChangedCallBack();
        }

        public void SetMain(bool main)
        {
            isMain = main;
        }

        public Record GetRecord(string name)
        {
            Record rec;
            return Records.TryGetValue(name, out rec) ? rec : null;
        }

        public object GetValue(string name)
        {
            return Properties.Get(name);
        }

        public short GetShort(string name, short def = 0)
        {
            return Get(name, def);
        }

        public int GetInt(string name)
        {
            return Get(name, 0);
        }

        public long GetLong(string name)
        {
            return Get(name, 0L);
        }

        public string GetString(string name)
        {
            return Get<string>(name, null);
        }

        public bool GetBool(string name)
        {
            // A stored string is true only for "1" or any casing of "true", so "yes" or "0" gives
            // false without trying a conversion.
            string s = GetValue(name) as string;
            if (s != null)
            {
                return s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase);
            }
            return Get(name, false);
        }

        T Get<T>(string name, T def)
        {
            object v = GetValue(name);
            // Convert.ChangeType uses the invariant culture, so a stored "12" read as int gives
            // 12; 70000 read as short throws OverflowException.
            return v == null ? def : (T)Convert.ChangeType(v, typeof(T), CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// The property values of a NetObject; remembers which changed until CallChangedCallBack.
    /// </summary>
    public class PropertyTable
    {
        readonly NetObject owner;
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        readonly List<string> changed = new List<string>();

        internal PropertyTable(NetObject owner)
        {
            this.owner = owner;
        }

        internal void Set(string name, object value)
        {
            values[name] = value;
            // Each name is kept once, in first-change order, so two writes before the callback
            // give one notice.
            if (!changed.Contains(name))
            {
                changed.Add(name);
            }
        }

        internal object Get(string name)
        {
            object v;
            return values.TryGetValue(name, out v) ? v : null;
        }

        /// <summary>
        /// Calls NetObjMgr's listeners of each property changed since the last call.
        /// </summary>
        public void CallChangedCallBack()
        {
            // The list is copied and cleared before the listeners run, so a name a listener sets
            // waits for the next call.
            string[] names = changed.ToArray();
            changed.Clear();
            foreach (string name in names)
            {
                NetObjMgr.Instance.CallProChanged(owner, name);
            }
        }
    }
}
