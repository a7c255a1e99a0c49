// Stand-in for the game's servers: the gate's objects and the encoder of NetObjectUtil's blob layout.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;

namespace ServerStub
{
    /// <summary>A property: type ids as NetObjectUtil reads them (1 short, 2 int, 3 long, 4 bool, 5 float, 6 double, 7 string).</summary>
    sealed class Prop
    {
        public string Name;
        public short Type;
        public object Value;
    }

    sealed class Rec
    {
        public string Name;
        public short[] Types;
        public readonly List<object[]> Rows = new List<object[]>();
    }

    /// <summary>A game object as the gate keeps it (player, desk, viewport item).</summary>
    sealed class Obj
    {
        public long Id;
        public int Type;
        public readonly List<Prop> Props = new List<Prop>();
        public readonly List<Rec> Recs = new List<Rec>();

        public Prop Find(string name)
        {
            return Props.Find(p => p.Name == name);
        }

        public Prop Set(string name, short type, object value)
        {
            Prop p = Find(name);
            if (p == null)
            {
                p = new Prop { Name = name };
                Props.Add(p);
            }
            p.Type = type;
            p.Value = Blob.Convert(type, value);
            return p;
        }

        public Rec Rec(string name)
        {
            Rec r = Recs.Find(x => x.Name == name);
            if (r == null)
            {
                throw new ArgumentException("no record " + name);
            }
            return r;
        }
    }

    /// <summary>Encodes the blobs NetObjectUtil decodes: integers big-endian, float and double as BinaryReader reads them (little-endian).</summary>
    static class Blob
    {
        /// <summary>LOAD_OBJECT: props with their types, then records with column types and rows.</summary>
        public static byte[] Object(Obj o)
        {
            return Write(w =>
            {
                Short(w, o.Props.Count);
                WriteProps(w, o.Props);
                Short(w, o.Recs.Count);
                foreach (Rec r in o.Recs)
                {
                    Value(w, 7, r.Name);
                    Short(w, r.Types.Length);
                    foreach (short t in r.Types)
                    {
                        Short(w, t);
                    }
                    Short(w, r.Rows.Count);
                    foreach (object[] row in r.Rows)
                    {
                        WriteRow(w, r.Types, row);
                    }
                }
            });
        }

        /// <summary>PropertySync / SyncVpitemPro data (no count).</summary>
        public static byte[] Props(params Prop[] props)
        {
            return Write(w => WriteProps(w, props));
        }

        public static byte[] Row(short[] types, object[] row)
        {
            return Write(w => WriteRow(w, types, row));
        }

        public static byte[] Cell(short type, object value)
        {
            return Write(w => Value(w, type, value));
        }

        /// <summary>A value of the given type from a number, bool or text (admin requests).</summary>
        public static object Convert(short type, object v)
        {
            IFormatProvider inv = CultureInfo.InvariantCulture;
            string s = v as string;
            switch (type)
            {
                case 1: return System.Convert.ToInt16(v, inv);
                case 2: return System.Convert.ToInt32(v, inv);
                case 3: return System.Convert.ToInt64(v, inv);
                case 4: return s != null ? (s == "1" || s.ToLowerInvariant() == "true") : System.Convert.ToBoolean(v, inv);
                case 5: return System.Convert.ToSingle(v, inv);
                case 6: return System.Convert.ToDouble(v, inv);
                case 7: return System.Convert.ToString(v, inv);
            }
            throw new ArgumentException("bad type " + type);
        }

        static void WriteProps(BinaryWriter w, IEnumerable<Prop> props)
        {
            foreach (Prop p in props)
            {
                Value(w, 7, p.Name);
                Short(w, p.Type);
                Value(w, p.Type, p.Value);
            }
        }

        static void WriteRow(BinaryWriter w, short[] types, object[] row)
        {
            for (int i = 0; i < types.Length; i++)
            {
                Value(w, types[i], row[i]);
            }
        }

        static void Value(BinaryWriter w, short type, object v)
        {
            switch (type)
            {
                case 1: Short(w, (short)v); break;
                case 2: w.Write(IPAddress.HostToNetworkOrder((int)v)); break;
                case 3: w.Write(IPAddress.HostToNetworkOrder((long)v)); break;
                case 4: w.Write((byte)((bool)v ? '1' : '0')); break;
                case 5: w.Write((float)v); break;
                case 6: w.Write((double)v); break;
                case 7:
                    byte[] bytes = Encoding.UTF8.GetBytes((string)v);
                    Short(w, bytes.Length);
                    w.Write(bytes);
                    break;
            }
        }

        static void Short(BinaryWriter w, int v)
        {
            w.Write(IPAddress.HostToNetworkOrder((short)v));
        }

        static byte[] Write(Action<BinaryWriter> write)
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);
            write(w);
            w.Flush();
            return ms.ToArray();
        }
    }
}
