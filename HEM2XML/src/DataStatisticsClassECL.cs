using System.Collections;
using System.Collections.Generic;
using ESRI.ArcGIS.Geodatabase;

namespace HEM2XML
{
    public interface IDataStatisticsECL
    {
        string Field { get; set; }
        ICursor Cursor { get; set; }
        IEnumerator UniqueValues { get; }
        int UniqueValueCount { get; }
    }

    /// <summary>
    /// The distinct non-null values of Field over the rows of Cursor. The cursor is read once, on
    /// the first request.
    /// </summary>
    public class DataStatisticsClassECL : IDataStatisticsECL
    {
        private ArrayList values;

        public string Field { get; set; }
        public ICursor Cursor { get; set; }

        public IEnumerator UniqueValues
        {
            get { return GetValues().GetEnumerator(); }
        }

        public int UniqueValueCount
        {
            get { return GetValues().Count; }
        }

        private ArrayList GetValues()
        {
            if (values == null)
            {
                values = new ArrayList();
                HashSet<object> seen = new HashSet<object>();
                int fldIdx = Cursor.FindField(Field);
                IRow row;
                while ((row = Cursor.NextRow()) != null)
                {
                    object value = row.get_Value(fldIdx);
                    if (value != null && !(value is System.DBNull) && seen.Add(value))
                    {
                        values.Add(value);
                    }
                }
            }
            return values;
        }
    }
}
