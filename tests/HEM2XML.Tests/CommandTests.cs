/*
 * Opens ArcMap on the sample geodatabase, a copy named other.gdb and an extra _subset layer whose
 * class lives in scratch.gdb. Then checks what the dialog shows: the geodatabase list and the
 * query label naming the three event tables.
 */
using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using Xunit;

namespace HEM2XML.Tests
{
    public class CommandTests
    {
        [Fact]
        public void OnClickListsEachGeodatabaseOnceAndTheEventLayers()
        {
            string other = Sample.Copy("other.gdb");
            MxApplication app = ArcMap.Program.Open(Sample.Gdb, other);
            // This layer's class comes from scratch.gdb, yet the expected list holds only the two
            // geodatabases passed to Open, each once.
            IFeatureClass subset = (IFeatureClass)new Workspace(Sample.Copy("scratch.gdb")).OpenTable("HEM_POINT_EVENTS");
            ((IMxDocument)app.Document).FocusMap.AddLayer(new FeatureLayerClass { Name = "HEM_POINT_EVENTS_subset", FeatureClass = subset });
            HEM2XMLCommand command = new HEM2XMLCommand();
            command.OnCreate(app);

            string[] items = null;
            string label = null;
            Ui.Run(command.OnClick, Ui.Dialog(form =>
            {
                items = Ui.Find<ComboBox>(form, "cboFgdbList").Items.Cast<string>().ToArray();
                label = Ui.Find<Label>(form, "lblQuery").Text;
                form.Close();
            }));

            Assert.Equal(new[] { Sample.Gdb, other }, items);
            Assert.Equal("SELECT * FROM HEM_POINT_EVENTS, HEM_LINE_EVENTS, HEM_AREA_EVENTS WHERE:", label);
        }
    }
}
