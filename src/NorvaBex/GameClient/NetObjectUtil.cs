/*
 * Decodes binary payloads into xLua tables. An object body is a block of named, type-tagged
 * properties followed by a block of records. Each record is a name, a list of column type codes
 * and rows of values in those types. Counts, lengths and type codes are big-endian 16-bit values.
 * Lua-side factories in the static RecordCreator and TableCreator delegates build each record and
 * row table, and the record's own AddRow function stores the rows. Single rows, cells or property
 * batches can also be decoded alone when the caller already knows the count or types.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using XLua;


namespace NorvaBex.GameClient
{
    public class NetObjectUtil
    {
        /// <summary>
        /// The CSharpCallLua attribute lets xLua convert Lua functions into these delegate types.
        /// </summary>
        [CSharpCallLua]
        public delegate void AddRecordDelegate(LuaTable self, string name, LuaTable record);

        [CSharpCallLua]
        public delegate LuaTable RecordCreatorDelegate(string name, short[] types);

        [CSharpCallLua]
        public delegate LuaTable TableCreatorDelegate();

        [CSharpCallLua]
        public delegate void AddRowDelegate(System.Object a, System.Object b);

        /// <summary>
        /// Must be assigned from Lua before any payload with records is parsed, since invoking a
        /// null delegate throws NullReferenceException. It receives the record name and its column
        /// type codes and returns the record table.
        /// </summary>
        public static RecordCreatorDelegate RecordCreator;

        /// <summary>
        /// Returns a fresh table for each record row, and likewise must be assigned before records
        /// are parsed.
        /// </summary>
        public static TableCreatorDelegate TableCreator;

        public static LuaTable BuildNetObject(LuaTable lua, byte[] data)
        {
            MemoryStream stream = new MemoryStream(data);
            BinaryReader reader = new BinaryReader(stream);

            // Order matters: both blocks share one stream position, so the record block is read
            // exactly where the property block ends.
            ParseProperty(stream, reader, lua);
            ParseRecord(stream, reader, lua);

            return lua;
        }

        public static LuaTable BuildSyncProperty(LuaTable lua, int count, byte[] data)
        {
            MemoryStream stream = new MemoryStream(data);
            BinaryReader reader = new BinaryReader(stream);

            // No count prefix is read here, so the data starts directly at the first property's
            // name length.
            ParseProperty(stream, reader, lua, count);

            return lua;
        }


        public static LuaTable BuildRecord(LuaTable lua, int count, byte[] data)
        {
            MemoryStream stream = new MemoryStream(data);
            BinaryReader reader = new BinaryReader(stream);

            return lua;
        }


        public static LuaTable BuildRecordRow(LuaTable record, LuaTable row, byte[] data)
        {
            // Column types and column count come from fields the record table itself stores under
            // raw_types and colSize.
            short[] tableTypes; record.Get("raw_types", out tableTypes);
            int colSize; record.Get("colSize", out colSize);
            return BuildRecordRow(tableTypes, row, colSize, data);
        }


        public static LuaTable BuildRecordRow(short[] types, LuaTable row, int colSize, byte[] data)
        {
            System.IO.MemoryStream stream = new System.IO.MemoryStream(data);
            System.IO.BinaryReader reader = new System.IO.BinaryReader(stream);

            // colSize must not exceed types.Length or indexing throws, and cells go to 1-based
            // keys to match Lua arrays.
            for (int i = 0; i < colSize; i++)
            {
                row.Set(i + 1, ReadValue(reader, types[i]));
            }

            return row;
        }

        public static System.Object BuildRecordCellValue(int type, byte[] data)
        {
            System.IO.MemoryStream stream = new System.IO.MemoryStream(data);
            System.IO.BinaryReader reader = new System.IO.BinaryReader(stream);
            // The caller supplies the type code, so the data holds only the value bytes.
            return ReadValue(reader, type);
        }





        private static LuaTable ParseProperty(MemoryStream stream, BinaryReader reader, LuaTable lua)
        {
            // HostToNetworkOrder swaps the little-endian read so the wire value is taken as
            // big-endian: bytes 00 03 give 3.
            short propertyCount = IPAddress.HostToNetworkOrder(reader.ReadInt16());
            return ParseProperty(stream, reader, lua, (int)propertyCount);
        }

        private static LuaTable ParseProperty(MemoryStream stream, BinaryReader reader, LuaTable lua, int count)
        {
            for (int i = 0; i < count; i++)
            {
                //read name
                short nameLength = IPAddress.HostToNetworkOrder(reader.ReadInt16());
                // A wire length above 32767 reads as a negative short, which makes ReadBytes
                // throw.
                byte[] nameBytes = reader.ReadBytes(nameLength);
                string propertyName = System.Text.Encoding.UTF8.GetString(nameBytes);

                //read value
                System.Object value = ReadValueAutoGetType(reader);
                // Each property carries its own type code before the value, and a repeated name
                // overwrites the earlier value in the table.
                lua.Set(propertyName, value);
            }

            return lua;
        }



        private static LuaTable ParseRecord(MemoryStream stream, BinaryReader reader, LuaTable lua)
        {
            //insure record
            LuaTable records = lua.Get<LuaTable>("records");
            // The records table is fetched from lua, not created, so it must exist before parsing.
            short recordCount = IPAddress.HostToNetworkOrder(reader.ReadInt16());

            for (int i = 0; i < recordCount; i++)
            {
                //record名字
                short nameLength = IPAddress.HostToNetworkOrder(reader.ReadInt16());
                byte[] nameBytes = reader.ReadBytes(nameLength);
                string recordName = System.Text.Encoding.UTF8.GetString(nameBytes);

                //类型长度
                int typesCount = IPAddress.HostToNetworkOrder(reader.ReadInt16());
                // The 16-bit column count is widened to int and sizes the type array that every
                // row of this record reuses.
                short[] types = new short[typesCount];
                for (int j = 0; j < typesCount; j++)
                {
                    types[j] = IPAddress.HostToNetworkOrder(reader.ReadInt16());
                }

                //insure value
                LuaTable lv = RecordCreator(recordName, types);

                //值
                int rowCount = IPAddress.HostToNetworkOrder(reader.ReadInt16());
                // AddRow is looked up once per record and called with the record as its first
                // argument, as a Lua method call with self.
                NetObjectUtil.AddRowDelegate addRow = lv.Get<NetObjectUtil.AddRowDelegate>("AddRow");
                for (int j = 0; j < rowCount; j++)
                {
                    LuaTable row = TableCreator();

                    // Each row holds exactly typesCount cells, read in column order with that
                    // column's type code.
                    for (int k = 0; k < typesCount; k++)
                    {
                        System.Object value = ReadValue(reader, types[k]);
                        row.Set(k + 1, value);
                    }
                    //进record
                    addRow(lv, row);
                }
                // The record is stored under its name only after all its rows are added, and a
                // duplicate name replaces the earlier record.
                records.Set(recordName, lv);
            }

            return lua;
        }

        //读取值，返回一个object供放入lua table
        internal static System.Object ReadValue(BinaryReader reader, int type)
        {
            System.Object value = null;

            // Type codes: 1 int16, 2 int32, 3 int64, 4 bool byte, 5 float, 6 double, 7
            // length-prefixed UTF-8 string. Any other code yields null and consumes no bytes, so
            // the next read starts at the same position.
            switch (type)
            {
                case 1:
                    {
                        short tmp = IPAddress.HostToNetworkOrder(reader.ReadInt16());
                        value = tmp;
                    }
                    break;
                case 2:
                    {
                        // Bytes 00 00 01 00 read as 65536 little-endian, and the swap turns them
                        // into 256.
                        int tmp = IPAddress.HostToNetworkOrder(reader.ReadInt32());
                        value = tmp;
                    }
                    break;
                case 3:
                    {
                        long tmp = IPAddress.HostToNetworkOrder(reader.ReadInt64());
                        value = tmp;
                    }
                    break;
                case 4:
                    {
                        // Only the ASCII character '1' (0x31) gives true, and a raw byte 1 gives
                        // false.
                        bool tmp = reader.ReadByte() == '1';
                        value = tmp;
                    }
                    break;
                case 5:
                    {
                        // Floating-point values get no byte swap, so they are read in
                        // BinaryReader's little-endian order, unlike the integers.
                        float tmp = reader.ReadSingle();
                        value = tmp;
                    }
                    break;
                case 6:
                    {
                        double tmp = reader.ReadDouble();
                        value = tmp;
                    }
                    break;
                case 7:
                    {
                        short nameLength = IPAddress.HostToNetworkOrder(reader.ReadInt16());
                        byte[] nameBytes = reader.ReadBytes(nameLength);
                        string nameString = System.Text.Encoding.UTF8.GetString(nameBytes);

                        value = nameString;
                    }
                    break;
            }

            return value;
        }

        internal static System.Object ReadValueAutoGetType(BinaryReader reader)
        {
            // Used where the wire carries a 16-bit type code before the value, as for properties.
            short type = IPAddress.HostToNetworkOrder(reader.ReadInt16());
            return ReadValue(reader, type);
        }

    }
}
