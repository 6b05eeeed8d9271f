// Stand-in for the EP host's EPControl framework: data tables and the binding of a property to a field.
using System;
using System.Data;

namespace EPControl
{
    public delegate void fnOnRowIndexChange(object sender, DataRow row, BLOBRow blobRow);

    /// <summary>the large binary fields of a row; none here</summary>
    public class BLOBRow
    {
    }

    /// <summary>a table with a current row</summary>
    [Serializable]
    public class EPTable
    {
        public DataTable Table;
        int nRow = -1;
        [NonSerialized]
        public fnOnRowIndexChange OnRowIndexChange;

        public EPTable(DataTable table)
        {
            Table = table;
        }
        public DataRow CurrentRow
        {
            get { return nRow >= 0 && nRow < Table.Rows.Count ? Table.Rows[nRow] : null; }
        }
        public void MoveTo(int row)
        {
            nRow = row;
            if (OnRowIndexChange != null)
                OnRowIndexChange(this, CurrentRow, null);
        }
        public void SaveField(int column, object value)
        {
            DataRow row = CurrentRow;
            if (row != null)
                row[column] = value;
        }
    }

    /// <summary>a property bound to a field of a table</summary>
    [Serializable]
    public class DataBind
    {
        public EPTable Table;
        public string BoundField = "";

        public void SetOnRowChange(fnOnRowIndexChange fn)
        {
            if (Table != null)
            {
                Table.OnRowIndexChange -= fn;
                Table.OnRowIndexChange += fn;
            }
        }
    }
}
