// Stand-in for ArcGIS ArcObjects (Carto), which cannot run here: the map keeps its layers and
// standalone tables; drawing does nothing.
using System.Collections.Generic;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Carto
{
    public interface ILayer
    {
        string Name { get; set; }
    }

    public interface IFeatureLayer : ILayer
    {
        IFeatureClass FeatureClass { get; set; }
        string DataSourceType { get; }
    }

    public interface FeatureLayer : IFeatureLayer
    {
    }

    public class FeatureLayerClass : FeatureLayer
    {
        public string Name { get; set; }
        public IFeatureClass FeatureClass { get; set; }
        public string DataSourceType { get { return "File Geodatabase Feature Class"; } }
    }

    public interface IEnumLayer
    {
        void Reset();
        ILayer Next();
    }

    public interface IStandaloneTable
    {
        string Name { get; }
    }

    /// <summary>
    /// A table shown in the map; made empty, it is a table with no fields and no rows.
    /// </summary>
    public class StandaloneTableClass : IStandaloneTable, ITable
    {
        private readonly ITable table;

        public StandaloneTableClass() : this(new Table(new System.Data.DataTable(), null, null))
        {
        }

        public StandaloneTableClass(ITable table)
        {
            this.table = table;
        }

        public string Name { get { return ((IDataset)table).Name; } }
        public IFields Fields { get { return table.Fields; } }

        public int FindField(string name)
        {
            return table.FindField(name);
        }

        public int RowCount(IQueryFilter queryFilter)
        {
            return table.RowCount(queryFilter);
        }

        public ICursor Search(IQueryFilter queryFilter, bool recycling)
        {
            return table.Search(queryFilter, recycling);
        }
    }

    public interface IMap
    {
        int LayerCount { get; }
        IEnumLayer get_Layers(UID uid, bool recursive);
        void AddLayer(ILayer layer);
        void DeleteLayer(ILayer layer);
    }

    public interface IActiveView
    {
        void Refresh();
    }

    public interface IViewRefresh
    {
    }

    public interface ITableCollection
    {
        void AddTable(ITable table);
    }

    public interface IStandaloneTableCollection
    {
        int StandaloneTableCount { get; }
        IStandaloneTable get_StandaloneTable(int index);
        void RemoveStandaloneTable(IStandaloneTable table);
    }

    public class EnumLayer : IEnumLayer
    {
        private readonly List<ILayer> layers;
        private int next;

        public EnumLayer(List<ILayer> layers)
        {
            this.layers = layers;
        }

        public void Reset()
        {
            next = 0;
        }

        public ILayer Next()
        {
            return next < layers.Count ? layers[next++] : null;
        }
    }

    public class Map : IMap, IActiveView, IViewRefresh, ITableCollection, IStandaloneTableCollection
    {
        public readonly List<ILayer> Layers = new List<ILayer>();
        public readonly List<IStandaloneTable> Tables = new List<IStandaloneTable>();

        public int LayerCount { get { return Layers.Count; } }
        public int StandaloneTableCount { get { return Tables.Count; } }

        /// <summary>
        /// Enumerates a snapshot, so layers can be deleted while enumerating.
        /// </summary>
        public IEnumLayer get_Layers(UID uid, bool recursive)
        {
            // The uid and recursive arguments are ignored, so every top-level layer is returned.
            // In ArcObjects, only layers that implement the interface named by uid are listed, and
            // group layers are descended into when recursive is true.
            return new EnumLayer(new List<ILayer>(Layers));
        }

        public void AddLayer(ILayer layer)
        {
            Layers.Add(layer);
        }

        public void DeleteLayer(ILayer layer)
        {
            Layers.Remove(layer);
        }

        public void AddTable(ITable table)
        {
            Tables.Add(new StandaloneTableClass(table));
        }

        public IStandaloneTable get_StandaloneTable(int index)
        {
            return Tables[index];
        }

        public void RemoveStandaloneTable(IStandaloneTable table)
        {
            Tables.Remove(table);
        }

        /// <summary>
        /// Refresh does nothing in this stub, while in ArcMap it redraws the view.
        /// </summary>
        public void Refresh()
        {
        }
    }
}
