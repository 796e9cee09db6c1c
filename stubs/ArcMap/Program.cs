// Stand-in for ArcMap, the host program: it puts the feature classes of the .gdb folders it is
// given into a map as layers, creates the HEM2XML command, calls OnCreate with the application
// and OnClick. It ends when the dialog closes.
using System;
using System.IO;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;

namespace ArcMap
{
    public static class Program
    {
        /// <summary>
        /// An application whose document's focus map holds one layer per feature class of each
        /// geodatabase, named after it.
        /// </summary>
        public static MxApplication Open(params string[] gdbs)
        {
            Map map = new Map();
            foreach (string gdb in gdbs)
            {
                IEnumDataset datasets = new Workspace(Path.GetFullPath(gdb)).get_Datasets(esriDatasetType.esriDTFeatureClass);
                IDataset dataset;
                while ((dataset = datasets.Next()) != null)
                {
                    map.AddLayer(new FeatureLayerClass { Name = dataset.Name, FeatureClass = (IFeatureClass)dataset });
                }
            }
            return new MxApplication { Document = new MxDocument(map) };
        }

        [STAThread]
        public static void Main(string[] args)
        {
            HEM2XML.HEM2XMLCommand command = new HEM2XML.HEM2XMLCommand();
            command.OnCreate(Open(args));
            command.OnClick();
        }
    }
}
