using System.Collections.Generic;
using System.IO;

namespace NorvaBex.GameClient
{
    /// <summary>
    /// A table of a NetObject: typed columns, rows indexed from 0. Rows and cells are decoded with
    /// NetObjectUtil's value readers (BuildRecordRow's and BuildRecordCellValue's layouts).
    /// </summary>
    public class Record
    {
        public readonly string name;
        readonly NetObject owner;
        readonly short[] types;
        readonly List<object[]> rows = new List<object[]>();

        internal Record(NetObject owner, string name, short[] types)
        {
            this.owner = owner;
            this.name = name;
            this.types = types;
        }

        /// <summary>
        /// Reads one row and inserts it at row.
        /// </summary>
        internal void ReadRow(BinaryReader reader, int row)
        {
            object[] values = new object[types.Length];
            for (int k = 0; k < types.Length; k++)
            {
                values[k] = NetObjectUtil.ReadValue(reader, types[k]);
            }
            rows.Insert(row, values);
        }

        public void AddRow(int row, byte[] data)
        {
            ReadRow(new BinaryReader(new MemoryStream(data)), row);
        }

        public void DelRow(int row)
        {
            rows.RemoveAt(row);
        }

        public void SetVal(int row, int col, byte[] data)
        {
            rows[row][col] = NetObjectUtil.BuildRecordCellValue(types[col], data);
        }

        public void ClearRecord()
        {
            rows.Clear();
        }

        /// <summary>
        /// Calls NetObjMgr's listeners registered under the record's name.
        /// </summary>
        public void CallChangedCallBack()
        {
            NetObjMgr.Instance.CallProChanged(owner, name);
        }

        public List<object[]> GetValues()
        {
            return rows;
        }

        public object GetVal(int row, int col)
        {
            if (row < 0 || row >= rows.Count || col < 0 || col >= types.Length)
            {
                return null;
            }
            return rows[row][col];
        }
    }
}
