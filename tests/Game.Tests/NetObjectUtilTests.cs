/*
 * Runs NetObjectUtil's decoders against a real XLua state and hand-built byte blobs. LuaSide
 * installs the hooks the decoder calls: RecordCreator builds a record table with rows and an
 * AddRow method, TableCreator builds an empty row, and the global obj receives the properties.
 * Blob writes the same layout that the decoders read, so each test states the bytes it feeds and
 * compares the Lua values or cell values that come out. Dispose clears both hooks because they are
 * static and would otherwise carry into the next test.
 */
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Text;
using NorvaBex.GameClient;
using XLua;
using Xunit;

// NetObjectUtil decodes the object-model blobs into Lua tables of a real Lua state; the record hooks come from Lua.
public class NetObjectUtilTests : IDisposable
{
    // What the Lua layer provides: records made by RecordCreator with an AddRow method, rows made by TableCreator.
    const string LuaSide = @"
local NOU = CS.NorvaBex.GameClient.NetObjectUtil
local Record = {}
Record.__index = Record
function Record:AddRow(row) self.rows[#self.rows + 1] = row end
NOU.RecordCreator = function(name, types)
    return setmetatable({name = name, raw_types = types, colSize = types.Length, rows = {}}, Record)
end
NOU.TableCreator = function() return {} end
obj = {records = {}, gold = 7}
";

    /// <summary>
    /// Each test instance gets its own Lua state, and obj is the Lua global that BuildNetObject and
    /// BuildSyncProperty fill.
    /// </summary>
    readonly LuaEnv env = new LuaEnv();
    readonly LuaTable obj;

    public NetObjectUtilTests()
    {
        env.DoString(LuaSide);
        obj = env.Global.Get<LuaTable>("obj");
    }

    public void Dispose()
    {
        NetObjectUtil.RecordCreator = null;
        NetObjectUtil.TableCreator = null;
    }

    // Writes the wire layout: integers and lengths big-endian; float/double little-endian, as ReadValue reads them.
    class Blob
    {
        readonly List<byte> bytes = new List<byte>();

        public Blob S(short v) { var b = new byte[2]; BinaryPrimitives.WriteInt16BigEndian(b, v); return Add(b); }
        public Blob I(int v) { var b = new byte[4]; BinaryPrimitives.WriteInt32BigEndian(b, v); return Add(b); }
        public Blob L(long v) { var b = new byte[8]; BinaryPrimitives.WriteInt64BigEndian(b, v); return Add(b); }
        public Blob F(float v) { return Add(BitConverter.GetBytes(v)); }
        public Blob D(double v) { return Add(BitConverter.GetBytes(v)); }
        public Blob Byte(byte v) { return Add(new[] { v }); }
        /// <summary>
        /// The length is a byte count, not a character count, so "小鱼" is written as 6 followed by
        /// six UTF-8 bytes.
        /// </summary>
        public Blob Str(string s) { byte[] b = Encoding.UTF8.GetBytes(s); return S((short)b.Length).Add(b); }
        /// <summary>
        /// A property header is its name string followed by a 16-bit type id.
        /// </summary>
        public Blob Prop(string name, short type) { return Str(name).S(type); }
        public Blob Add(byte[] b) { bytes.AddRange(b); return this; }
        public byte[] Bytes() { return bytes.ToArray(); }
    }

    object[] Lua(string code)
    {
        return env.DoString(code);
    }

    [Fact]
    public void BlobsFillTheLuaObjectItsRecordsAndRows()
    {
        // The layout starts with the property count 7, then each header and value. Next come the
        // record count 1, the record's name, the column count 2, the column types 2 and 7, the row
        // count 2, and the cells of each row in column order.
        byte[] load = new Blob().S(7)
            .Prop("seat", 1).S(3)
            .Prop("金币", 2).I(123456)
            .Prop("uid", 3).L(9000000000L)
            .Prop("ready", 4).Byte((byte)'1')
            .Prop("rate", 5).F(1.5f)
            .Prop("exp", 6).D(0.25)
            .Prop("name", 7).Str("小鱼")
            .S(1).Str("items").S(2).S(2).S(7)
            .S(2).I(10).Str("a").I(20).Str("b")
            .Bytes();

        Assert.Same(obj, NetObjectUtil.BuildNetObject(obj, load));
        // In Lua, short, int and long all come back as long (seat's 3 becomes 3L), float and
        // double as double, and the byte '1' as true.
        Assert.Equal(new object[] { 3L, 123456L, 9000000000L, true, 1.5, 0.25, "小鱼" },
            Lua("return obj.seat, obj['金币'], obj.uid, obj.ready, obj.rate, obj.exp, obj.name"));
        Assert.Equal(new object[] { "items", 2L, 10L, "a", 20L, "b" },
            Lua("local it = obj.records.items return it.name, #it.rows, it.rows[1][1], it.rows[1][2], it.rows[2][1], it.rows[2][2]"));

        // A sync with count 2 overwrites only the two named properties: the gold value becomes 5,
        // ready's '0' becomes false, and seat keeps 3.
        NetObjectUtil.BuildSyncProperty(obj, 2, new Blob().Prop("金币", 2).I(5).Prop("ready", 4).Byte((byte)'0').Bytes());
        Assert.Equal(new object[] { 5L, false, 3L }, Lua("return obj['金币'], obj.ready, obj.seat"));

        LuaTable record = obj.Get<LuaTable>("records").Get<LuaTable>("items");
        // Given the record table, BuildRecordRow decodes the cells with that record's column
        // types, int then string.
        LuaTable row = NetObjectUtil.BuildRecordRow(record, NetObjectUtil.TableCreator(), new Blob().I(30).Str("c").Bytes());
        object first, second;
        row.Get(1, out first);
        row.Get(2, out second);
        Assert.Equal(30L, first);
        Assert.Equal("c", second);

        // This overload takes the column types and count directly, so a short and a double decode
        // without a record.
        row = NetObjectUtil.BuildRecordRow(new short[] { 1, 6 }, NetObjectUtil.TableCreator(), 2, new Blob().S(-4).D(2.5).Bytes());
        row.Get(1, out first);
        row.Get(2, out second);
        Assert.Equal(-4L, first);
        Assert.Equal(2.5, second);

        // Outside Lua, type 7 comes back as a .NET string.
        Assert.Equal("x", NetObjectUtil.BuildRecordCellValue(7, new Blob().Str("x").Bytes()));
    }

    [Fact]
    public void EachTypeIdDecodesItsOwnWidthAndByteOrder()
    {
        // 300 ASCII bytes plus one 3-byte character make the length 303, above 255, so both bytes
        // of the big-endian length are used.
        string longText = new string('a', 300) + "鱼";
        // BuildRecordCellValue keeps the native width: short stays short, int stays int and float
        // stays float, unlike the Lua path.
        object[] got =
        {
            NetObjectUtil.BuildRecordCellValue(1, new Blob().S(0x0102).Bytes()),
            NetObjectUtil.BuildRecordCellValue(1, new Blob().S(-2).Bytes()),
            NetObjectUtil.BuildRecordCellValue(2, new Blob().I(0x01020304).Bytes()),
            NetObjectUtil.BuildRecordCellValue(3, new Blob().L(-0x0102030405060708L).Bytes()),
            NetObjectUtil.BuildRecordCellValue(4, new Blob().Byte((byte)'1').Bytes()),
            NetObjectUtil.BuildRecordCellValue(4, new Blob().Byte(1).Bytes()),
            NetObjectUtil.BuildRecordCellValue(5, new Blob().F(-0.375f).Bytes()),
            NetObjectUtil.BuildRecordCellValue(6, new Blob().D(1e300).Bytes()),
            NetObjectUtil.BuildRecordCellValue(7, new Blob().Str(longText).Bytes()),
        };

        // the wire bool is the character '1'; a byte 1 is false
        Assert.Equal(new object[] { (short)0x0102, (short)-2, 0x01020304, -0x0102030405060708L, true, false, -0.375f, 1e300, longText }, got);
    }

    [Fact]
    public void AnUnknownTypeSetsNilAndConsumesNoBytes()
    {
        // "gold" (set to 7 by Lua) gets type 9: it is cleared, and "seat" is read from where gold's value would be
        NetObjectUtil.BuildSyncProperty(obj, 2, new Blob().Prop("gold", 9).Prop("seat", 1).S(4).Bytes());

        Assert.Equal(new object[] { true, 4L }, Lua("return obj.gold == nil, obj.seat"));
        // Type 0 is unknown as well and yields null.
        Assert.Null(NetObjectUtil.BuildRecordCellValue(0, new Blob().I(1).Bytes()));
    }
}
