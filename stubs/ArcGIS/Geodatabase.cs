// Stand-in for ArcGIS ArcObjects (Geodatabase), which cannot run here: only the members HEM2XML
// calls. A file geodatabase is a folder "*.gdb"; each table or feature class in it is a file
// "<Name>.xml" holding a DataTable with its schema. A feature class has a SHAPE column of WKT and
// the extended properties ShapeType, FeatureType, SpatialReference and FactoryCode.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geodatabase
{
    public enum esriDatasetType { esriDTAny, esriDTFeatureClass, esriDTTable }
    public enum esriFieldType { esriFieldTypeSmallInteger, esriFieldTypeInteger, esriFieldTypeDouble, esriFieldTypeString, esriFieldTypeDate, esriFieldTypeOID, esriFieldTypeGeometry }
    public enum esriFeatureType { esriFTSimple, esriFTAnnotation, esriFTDimension }
    public enum esriSchemaLock { esriSharedSchemaLock, esriExclusiveSchemaLock }

    public interface IWorkspace
    {
        string PathName { get; }
        IEnumDataset get_Datasets(esriDatasetType datasetType);
    }

    public interface IWorkspace2
    {
        bool get_NameExists(esriDatasetType datasetType, string name);
    }

    public interface IFeatureWorkspace
    {
        ITable OpenTable(string name);
        IQueryDef CreateQueryDef();
    }

    public interface IWorkspaceFactory2
    {
        IWorkspace OpenFromFile(string fileName, int hWnd);
    }

    public interface IScratchWorkspaceFactory2
    {
        IWorkspace DefaultScratchWorkspace { get; }
    }

    public interface IDataset
    {
        string Name { get; }
        IWorkspace Workspace { get; }
        IName FullName { get; }
        void Delete();
    }

    public interface IEnumDataset
    {
        IDataset Next();
    }

    public interface IGeoDataset
    {
        ISpatialReference SpatialReference { get; }
    }

    public interface ISchemaLock
    {
        void ChangeSchemaLock(esriSchemaLock schemaLock);
    }

    public interface IField
    {
        esriFieldType Type { get; }
    }

    public interface IFields
    {
        IField get_Field(int index);
        int FindField(string name);
    }

    public interface IClass
    {
        IFields Fields { get; }
        int FindField(string name);
    }

    public interface ITable : IClass
    {
        int RowCount(IQueryFilter queryFilter);
        ICursor Search(IQueryFilter queryFilter, bool recycling);
    }

    public interface IFeatureClass : IClass
    {
        esriGeometryType ShapeType { get; }
        esriFeatureType FeatureType { get; }
        string AliasName { get; }
        int FeatureCount(IQueryFilter queryFilter);
        IFeatureCursor Search(IQueryFilter queryFilter, bool recycling);
    }

    public interface IRow
    {
        object get_Value(int index);
    }

    public interface IFeature : IRow
    {
        IGeometry Shape { get; }
    }

    public interface ICursor
    {
        int FindField(string name);
        IRow NextRow();
        void Flush();
    }

    public interface IFeatureCursor
    {
        IFeature NextFeature();
        void Flush();
    }

    public interface IQueryFilter
    {
        string WhereClause { get; set; }
    }

    public class QueryFilterClass : IQueryFilter
    {
        public string WhereClause { get; set; }
    }

    public interface IQueryDef
    {
        string Tables { get; set; }
        string SubFields { get; set; }
        string WhereClause { get; set; }
        ICursor Evaluate();
    }

    public interface IWorkspaceName : IName
    {
    }

    public interface IDatasetName
    {
        string Name { get; set; }
        IWorkspaceName WorkspaceName { get; set; }
    }

    public interface IFeatureClassName
    {
    }

    public interface ITableName
    {
    }

    public interface IFeatureDatasetName
    {
    }

    public interface IQueryName2
    {
        string PrimaryKey { get; set; }
        IQueryDef QueryDef { get; set; }
    }

    public interface IObjectClassDescription
    {
    }

    public class FeatureClassDescriptionClass : IObjectClassDescription
    {
    }

    public interface IEnumFieldError
    {
    }

    public interface IEnumInvalidObject
    {
    }

    public interface IGeometryDef
    {
    }

    public interface IFieldChecker
    {
        IWorkspace InputWorkspace { get; set; }
        IWorkspace ValidateWorkspace { get; set; }
        void Validate(IFields fields, out IEnumFieldError error, out IFields fixedFields);
    }

    /// <summary>
    /// Every field is valid in a stand-in geodatabase, so the fields pass through unchanged.
    /// </summary>
    public class FieldCheckerClass : IFieldChecker
    {
        public IWorkspace InputWorkspace { get; set; }
        public IWorkspace ValidateWorkspace { get; set; }

        public void Validate(IFields fields, out IEnumFieldError error, out IFields fixedFields)
        {
            error = null;
            fixedFields = fields;
        }
    }

    public interface IFeatureDataConverter
    {
        IEnumInvalidObject ConvertFeatureClass(IFeatureClassName inputDatasetName, IQueryFilter inputQueryFilter, IFeatureDatasetName outputFDatasetName,
            IFeatureClassName outputFClassName, IGeometryDef outputGeometryDef, IFields outputFields, string configKey, int flushInterval, int parentHWND);
        IEnumInvalidObject ConvertTable(IDatasetName inputDatasetName, IQueryFilter inputQueryFilter, IDatasetName outputDatasetName,
            IFields outputFields, string configKey, int flushInterval, int parentHWND);
    }

    /// <summary>
    /// Writes a copy of the dataset that the input name opens into the workspace of the output
    /// name, under the output name.
    /// </summary>
    public class FeatureDataConverterClass : IFeatureDataConverter
    {
        public IEnumInvalidObject ConvertFeatureClass(IFeatureClassName inputDatasetName, IQueryFilter inputQueryFilter, IFeatureDatasetName outputFDatasetName,
            IFeatureClassName outputFClassName, IGeometryDef outputGeometryDef, IFields outputFields, string configKey, int flushInterval, int parentHWND)
        {
            return ConvertTable((IDatasetName)inputDatasetName, inputQueryFilter, (IDatasetName)outputFClassName, outputFields, configKey, flushInterval, parentHWND);
        }

        public IEnumInvalidObject ConvertTable(IDatasetName inputDatasetName, IQueryFilter inputQueryFilter, IDatasetName outputDatasetName,
            IFields outputFields, string configKey, int flushInterval, int parentHWND)
        {
            // Only the two names are used: every row of the input is copied, and the query filter
            // and output fields have no effect. The stub returns null. ArcObjects applies the
            // filter, writes only the output fields and returns an enumeration of the rows it
            // could not convert.
            Table input = (Table)((IName)inputDatasetName).Open();
            Workspace output = (Workspace)outputDatasetName.WorkspaceName.Open();
            output.Save(input.Data.Copy(), outputDatasetName.Name);
            return null;
        }
    }

    /// <summary>
    /// Sorts the rows of a table by one field.
    /// </summary>
    public class TableSortClass
    {
        private string order = " ASC";

        public ITable Table { get; set; }
        public string Fields { get; set; }
        public ICursor Rows { get; private set; }

        /// <summary>
        /// The field argument is ignored. A single direction is appended after the whole Fields
        /// string, so with "A,B" only B follows it. ArcObjects sets the direction for each named
        /// field separately.
        /// </summary>
        public void set_Ascending(string field, bool ascending)
        {
            order = ascending ? " ASC" : " DESC";
        }

        /// <summary>
        /// The trackCancel argument is ignored, so a sort cannot be cancelled here.
        /// </summary>
        public void Sort(ITrackCancel trackCancel)
        {
            Table table = (Table)Table;
            Rows = new Cursor(table, table.Data.Select("", Fields + order));
        }
    }

    public interface IDataStatistics
    {
        string Field { set; }
        ICursor Cursor { set; }
        IEnumerator UniqueValues { get; }
        int UniqueValueCount { get; }
    }

    /// <summary>
    /// The distinct non-null values of Field over the rows of Cursor. The cursor is read once, on
    /// the first request.
    /// </summary>
    public class DataStatisticsClass : IDataStatistics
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
                    if (value != null && !(value is DBNull) && seen.Add(value))
                    {
                        values.Add(value);
                    }
                }
            }
            return values;
        }
    }

    public class Field : IField
    {
        public esriFieldType Type { get; set; }
    }

    /// <summary>
    /// The fields are the columns of the table, in order; names are matched without regard to case.
    /// </summary>
    public class Fields : IFields
    {
        private readonly DataColumnCollection columns;

        public Fields(DataTable data)
        {
            columns = data.Columns;
        }

        public IField get_Field(int index)
        {
            // The field type is inferred from the column name and .NET type, and any other column
            // is reported as a string. A real geodatabase stores each field's declared type.
            DataColumn c = columns[index];
            esriFieldType type = esriFieldType.esriFieldTypeString;
            if (c.ColumnName.ToUpper() == "OBJECTID")
                type = esriFieldType.esriFieldTypeOID;
            else if (c.ColumnName.ToUpper() == "SHAPE")
                type = esriFieldType.esriFieldTypeGeometry;
            else if (c.DataType == typeof(int))
                type = esriFieldType.esriFieldTypeInteger;
            else if (c.DataType == typeof(short))
                type = esriFieldType.esriFieldTypeSmallInteger;
            else if (c.DataType == typeof(double))
                type = esriFieldType.esriFieldTypeDouble;
            else if (c.DataType == typeof(DateTime))
                type = esriFieldType.esriFieldTypeDate;
            return new Field { Type = type };
        }

        public int FindField(string name)
        {
            for (int i = 0; i < columns.Count; i++)
            {
                if (string.Equals(columns[i].ColumnName, name, StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            return -1;
        }
    }

    public class Row : IFeature
    {
        private readonly DataRow row;

        public Row(DataRow row)
        {
            this.row = row;
        }

        public object get_Value(int index)
        {
            return row[index];
        }

        public IGeometry Shape
        {
            get { return row["SHAPE"] is DBNull ? null : Geometry.Shape.FromWkt(row["SHAPE"].ToString()); }
        }
    }

    /// <summary>
    /// A cursor over a fixed list of rows; it serves tables and feature classes alike.
    /// </summary>
    public class Cursor : ICursor, IFeatureCursor
    {
        private readonly Table table;
        private readonly DataRow[] rows;
        private int next;

        public Cursor(Table table, DataRow[] rows)
        {
            this.table = table;
            this.rows = rows;
        }

        public int FindField(string name)
        {
            return table.FindField(name);
        }

        public IRow NextRow()
        {
            return next < rows.Length ? new Row(rows[next++]) : null;
        }

        public IFeature NextFeature()
        {
            return (IFeature)NextRow();
        }

        public void Flush()
        {
        }
    }

    /// <summary>
    /// A table of a workspace, or the result of a query when its name is a query name.
    /// </summary>
    public class Table : ITable, IDataset, ISchemaLock
    {
        internal readonly DataTable Data;
        private readonly Workspace workspace;
        private readonly IName fullName;

        public Table(DataTable data, Workspace workspace, IName fullName)
        {
            Data = data;
            this.workspace = workspace;
            this.fullName = fullName;
        }

        public string Name { get { return Data.TableName; } }
        public IWorkspace Workspace { get { return workspace; } }
        public IName FullName { get { return fullName; } }
        public IFields Fields { get { return new Fields(Data); } }

        public int FindField(string name)
        {
            return Fields.FindField(name);
        }

        public int RowCount(IQueryFilter queryFilter)
        {
            return Select(queryFilter).Length;
        }

        public ICursor Search(IQueryFilter queryFilter, bool recycling)
        {
            return new Cursor(this, Select(queryFilter));
        }

        internal DataRow[] Select(IQueryFilter queryFilter)
        {
            // The where clause is evaluated as a DataColumn expression by DataTable.Select, not by
            // the geodatabase's SQL. A clause using SQL syntax or functions that expressions lack
            // will fail here even where ArcObjects would accept it.
            return Data.Select(queryFilter == null ? "" : queryFilter.WhereClause);
        }

        public void Delete()
        {
            File.Delete(workspace.FileOf(Name));
        }

        /// <summary>
        /// No lock is taken. In ArcObjects, asking for an exclusive lock fails while another user
        /// holds a shared lock on the dataset.
        /// </summary>
        public void ChangeSchemaLock(esriSchemaLock schemaLock)
        {
        }
    }

    public class FeatureClass : Table, IFeatureClass, IGeoDataset
    {
        public FeatureClass(DataTable data, Workspace workspace, IName fullName) : base(data, workspace, fullName)
        {
        }

        public esriGeometryType ShapeType
        {
            get { return (esriGeometryType)Enum.Parse(typeof(esriGeometryType), (string)Data.ExtendedProperties["ShapeType"]); }
        }

        public esriFeatureType FeatureType
        {
            get
            {
                string type = Data.ExtendedProperties["FeatureType"] as string;
                return type == null ? esriFeatureType.esriFTSimple : (esriFeatureType)Enum.Parse(typeof(esriFeatureType), type);
            }
        }

        /// <summary>
        /// The alias is always the table name here, while a real feature class may carry a separate
        /// alias.
        /// </summary>
        public string AliasName { get { return Name; } }

        public ISpatialReference SpatialReference
        {
            get
            {
                object code = Data.ExtendedProperties["FactoryCode"];
                return new SpatialReference { Name = Data.ExtendedProperties["SpatialReference"] as string, FactoryCode = code == null ? 0 : Convert.ToInt32(code) };
            }
        }

        public int FeatureCount(IQueryFilter queryFilter)
        {
            return RowCount(queryFilter);
        }

        IFeatureCursor IFeatureClass.Search(IQueryFilter queryFilter, bool recycling)
        {
            return new Cursor(this, Select(queryFilter));
        }
    }

    public class EnumDataset : IEnumDataset
    {
        private readonly List<IDataset> datasets;
        private int next;

        public EnumDataset(List<IDataset> datasets)
        {
            this.datasets = datasets;
        }

        public IDataset Next()
        {
            return next < datasets.Count ? datasets[next++] : null;
        }
    }

    public class WorkspaceName : IWorkspaceName
    {
        public string PathName { get; set; }

        public object Open()
        {
            return new Workspace(PathName);
        }
    }

    /// <summary>
    /// Names a dataset of a workspace; Open reads it.
    /// </summary>
    public class DatasetName : IDatasetName, IName, IFeatureClassName, ITableName
    {
        public string Name { get; set; }
        public IWorkspaceName WorkspaceName { get; set; }

        public virtual object Open()
        {
            return ((Workspace)WorkspaceName.Open()).OpenTable(Name);
        }
    }

    public class TableNameClass : DatasetName
    {
    }

    [ComImport, Guid("5C4A3F0E-2D8B-4E71-9A36-0B7E5F1C8D24"), CoClass(typeof(FeatureClassNameClass))]
    public interface FeatureClassName : IFeatureClassName
    {
    }

    public class FeatureClassNameClass : DatasetName, FeatureClassName
    {
    }

    /// <summary>
    /// Opens the rows of the query definition's table that its where clause selects, as a
    /// table or feature class under this name.
    /// </summary>
    public class TableQueryNameClass : DatasetName, IQueryName2
    {
        public string PrimaryKey { get; set; }
        public IQueryDef QueryDef { get; set; }

        /// <summary>
        /// SubFields and PrimaryKey are ignored, so the opened dataset keeps every column of the
        /// source table. Tables must name exactly one table, whereas ArcObjects returns only the
        /// listed fields and can join several comma-separated tables.
        /// </summary>
        public override object Open()
        {
            QueryDef def = (QueryDef)QueryDef;
            Table source = (Table)def.Workspace.OpenTable(def.Tables);
            DataTable data = source.Data.Clone();
            data.TableName = Name;
            foreach (DataRow row in source.Select(new QueryFilterClass { WhereClause = def.WhereClause }))
            {
                data.ImportRow(row);
            }
            return def.Workspace.Wrap(data, this);
        }
    }

    public class FeatureQueryNameClass : TableQueryNameClass
    {
    }

    public class QueryDef : IQueryDef
    {
        internal readonly Workspace Workspace;

        public QueryDef(Workspace workspace)
        {
            Workspace = workspace;
        }

        public string Tables { get; set; }
        public string SubFields { get; set; }
        public string WhereClause { get; set; }

        public ICursor Evaluate()
        {
            // SubFields is ignored and Tables is opened as one table name, so every column comes
            // back and no join is possible, unlike ArcObjects.
            return Workspace.OpenTable(Tables).Search(new QueryFilterClass { WhereClause = WhereClause }, true);
        }
    }

    /// <summary>
    /// A file geodatabase folder; its datasets are listed by name.
    /// </summary>
    public class Workspace : IWorkspace, IWorkspace2, IFeatureWorkspace, IDataset
    {
        public Workspace(string pathName)
        {
            PathName = pathName;
        }

        public string PathName { get; private set; }
        public string Name { get { return Path.GetFileName(PathName); } }
        IWorkspace IDataset.Workspace { get { return this; } }
        public IName FullName { get { return new WorkspaceName { PathName = PathName }; } }

        public void Delete()
        {
            Directory.Delete(PathName, true);
        }

        internal string FileOf(string name)
        {
            foreach (string file in Directory.GetFiles(PathName, "*.xml"))
            {
                if (string.Equals(Path.GetFileNameWithoutExtension(file), name, StringComparison.OrdinalIgnoreCase))
                    return file;
            }
            return Path.Combine(PathName, name + ".xml");
        }

        internal Table Wrap(DataTable data, IName fullName)
        {
            if (data.ExtendedProperties.Contains("ShapeType"))
                return new FeatureClass(data, this, fullName);
            return new Table(data, this, fullName);
        }

        internal void Save(DataTable data, string name)
        {
            data.TableName = name;
            data.WriteXml(Path.Combine(PathName, name + ".xml"), XmlWriteMode.WriteSchema);
        }

        private Table Load(string file)
        {
            DataTable data = new DataTable();
            data.ReadXml(file);
            data.TableName = Path.GetFileNameWithoutExtension(file);
            DatasetName name = data.ExtendedProperties.Contains("ShapeType") ? (DatasetName)new FeatureClassNameClass() : new TableNameClass();
            name.Name = data.TableName;
            name.WorkspaceName = (IWorkspaceName)FullName;
            return Wrap(data, name);
        }

        public IEnumDataset get_Datasets(esriDatasetType datasetType)
        {
            List<IDataset> datasets = new List<IDataset>();
            string[] files = Directory.GetFiles(PathName, "*.xml");
            Array.Sort(files, StringComparer.OrdinalIgnoreCase);
            foreach (string file in files)
            {
                Table table = Load(file);
                if (datasetType == esriDatasetType.esriDTAny || (datasetType == esriDatasetType.esriDTFeatureClass) == (table is FeatureClass))
                    datasets.Add(table);
            }
            return new EnumDataset(datasets);
        }

        public bool get_NameExists(esriDatasetType datasetType, string name)
        {
            // The dataset type argument is ignored: any table or feature class with that name
            // counts. ArcObjects checks only datasets of the requested type.
            return File.Exists(FileOf(name));
        }

        public ITable OpenTable(string name)
        {
            string file = FileOf(name);
            if (!File.Exists(file))
                throw new COMException("The table " + name + " was not found in " + PathName + ".");
            return Load(file);
        }

        public IQueryDef CreateQueryDef()
        {
            return new QueryDef(this);
        }
    }
}
