/*
 * Covers the query tab. A filter is built from the buttons and attribute list, and a query copies
 * the matching events into _subset layers and tables. Build XML then exports only that subset, and
 * Clear or closing the dialog removes it again. QueryAndExport runs the shared path: query with
 * Filter, keep the Results text, let the callback inspect the map, then export. After the dialog
 * it requires that no _subset layer is left in the map. Scratch is the folder under the temp path
 * that must hold no files once the dialog is cleared or closed.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using ESRI.ArcGIS.Carto;
using Xunit;

namespace HEM2XML.Tests
{
    public class FilterTests
    {
        /// <summary>
        /// On the sample this selects 2 points, 1 line and 1 area, as the Results checks below
        /// show.
        /// </summary>
        private const string Filter = "EventType = 57001 And Source_FeatureID Like 'A%'";

        private static readonly string Scratch = Path.Combine(Path.GetTempPath(), "scratch.gdb");

        private static Func<Form, bool> Query(string filter)
        {
            return Ui.Dialog(form =>
            {
                // Switches to the second tab before filling txtBxQuery and pressing btnQuery.
                Ui.Find<TabControl>(form, "tabControl1").SelectedIndex = 1;
                Ui.Find<TextBox>(form, "txtBxQuery").Text = filter;
                Ui.Click(form, "btnQuery");
            });
        }

        /// <summary>Queries with the filter, then exports the subset and reads it back.</summary>
        private static XDocument QueryAndExport(string gdb, Action<Map, string> results)
        {
            string zip = Path.Combine(Sample.NewFolder(), "Subset.zip");
            Map map;
            string text = null;
            Ui.Run(Sample.Command(out map, gdb).OnClick,
                Query(Filter),
                Ui.MessageBox("Results", t => text = t),
                Ui.Dialog(form =>
                {
                    results(map, text);
                    Ui.Click(form, "btnExport");
                }),
                Ui.SaveAs(zip),
                Ui.MessageBox("Process finished"));
            Assert.DoesNotContain(map.Layers, l => l.Name.Contains("_subset"));
            return Sample.ReadZip(zip);
        }

        [Fact]
        public void FilterButtonsAndAttributesAppendToTheFilter()
        {
            string filter = null;
            Ui.Run(Sample.Command(Sample.Gdb).OnClick, Ui.Dialog(form =>
            {
                Ui.Find<TabControl>(form, "tabControl1").SelectedIndex = 1;
                ListBox attributes = Ui.Find<ListBox>(form, "lstBxAttributes");
                attributes.SelectedItem = "EventType";
                // OnDoubleClick is protected, so it is invoked by reflection to stand for a double
                // click on the selected attribute.
                typeof(Control).GetMethod("OnDoubleClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(attributes, new object[] { EventArgs.Empty });
                Ui.Find<Button>(form, "btnNE").PerformClick();
                filter = Ui.Find<TextBox>(form, "txtBxQuery").Text;
                form.Close();
            }));
            // The attribute name and the not-equal button's "< >" are each appended with a
            // trailing space.
            Assert.Equal("EventType < > ", filter);
        }

        [Fact]
        public void QueryCopiesTheMatchingEventsAndBuildXmlExportsOnlyThem()
        {
            string nothing = null;
            Ui.Run(Sample.Command(Sample.Gdb).OnClick,
                Query("Source_FeatureID = 'Z9'"),
                Ui.MessageBox("Query Attributes", t => nothing = t),
                Ui.Dialog(form => form.Close()));
            Assert.Equal("No subset of features has been selected!", nothing);

            // An earlier dialog's subset export leaves its scratch copies behind.
            Ui.Run(Sample.Command(Sample.Gdb).OnClick,
                Query("Source_FeatureID = 'A3'"),
                Ui.MessageBox("Results"),
                Ui.Dialog(form => Ui.Click(form, "btnExport")),
                Ui.SaveAs(Path.Combine(Sample.NewFolder(), "Line.zip")),
                Ui.MessageBox("Process finished"));

            // Despite the scratch copies the run above left behind, the counts must be those of
            // this filter alone: 2 points, 1 line, 1 area and 4 links.
            XDocument doc = QueryAndExport(Sample.Gdb, (map, results) =>
            {
                Assert.StartsWith(string.Join(Environment.NewLine, "Point total: 2", "Line total: 1", "Area total: 1",
                    "FeatureToMetadata total: 4", "Metadata total: 2", "Source Citation total: 2"), results);
                // The query adds one _subset layer per event class and one _subset table for each
                // of the three metadata tables.
                Assert.Equal(new[] { "HEM_AREA_EVENTS_subset", "HEM_LINE_EVENTS_subset", "HEM_POINT_EVENTS_subset" },
                    map.Layers.Select(l => l.Name).Where(n => n.EndsWith("_subset")).OrderBy(n => n));
                Assert.Equal(new[] { "HEMFeatureToMetadata_subset", "HEMMetadata_subset", "HEMSourceCitation_subset" },
                    map.Tables.Select(t => t.Name));
            });

            Assert.Equal("2", Sample.Header(doc, "point_event_total"));
            Assert.Equal("4", Sample.Header(doc, "evt2meta_total"));
            // The order A4, A3, A1, A2 follows the export's area, line, point order: 1 area, 1
            // line, then the 2 points.
            Assert.Equal(new[] { "A4", "A3", "A1", "A2" }, doc.Descendants(Sample.Evt + "Source_FeatureID").Select(e => e.Value));
            Assert.Equal(4, doc.Descendants(Sample.Evt + "Event2MetadataRecord").Count());
        }

        [Fact]
        public void SubsetWithTwoLayersOfOneTypeOpensItsListOnce()
        {
            string gdb = Sample.Copy();
            // A second point class is made by copying the point table's file. Its rows get fresh
            // upper-case braced GUIDs, and each gets a FeatureToMetadata row reusing the first
            // row's Meta_ProcessID.
            File.Copy(Path.Combine(gdb, "HEM_POINT_EVENTS.xml"), Path.Combine(gdb, "HEM_POINT_EVENTS2.xml"));
            Sample.Edit(gdb, "HEM_POINT_EVENTS2", t =>
            {
                foreach (DataRow r in t.Rows)
                    r["Permanent_Identifier"] = "{" + Guid.NewGuid().ToString().ToUpper() + "}";
                Sample.Edit(gdb, "HEMFeatureToMetadata", f2m =>
                {
                    foreach (DataRow r in t.Rows)
                        f2m.Rows.Add(100 + f2m.Rows.Count, r["Permanent_Identifier"], f2m.Rows[0]["Meta_ProcessID"]);
                });
            });
            Sample.Edit(gdb, "HEM_EVENT_TABLES", t => t.Rows.Add(5, "HEM_POINT_EVENTS2", "POINT", "N"));

            // Two point classes with 2 matches each give "Point total: 4". The export must still
            // hold a single PointEventList with all 4 records.
            XDocument doc = QueryAndExport(gdb, (map, results) => Assert.StartsWith("Point total: 4", results));

            XElement points = doc.Descendants(Sample.Evt + "PointEventList").Single();
            Assert.Equal(4, points.Elements(Sample.Evt + "PointEventRecord").Count());
        }

        [Fact]
        public void SubsetChecksKeepEachLayersErrorsAndNotThoseOfAnEarlierValidation()
        {
            string gdb = Sample.Copy();
            // Dropping Permanent_Identifier makes the full validation fail. The later subset check
            // must report the same fault under the _subset layer's name, with no leftover text
            // from the first check.
            Sample.Edit(gdb, "HEM_POINT_EVENTS", t => t.Columns.Remove("Permanent_Identifier"));
            string validation = null;
            string results = null;
            string subset = null;
            Ui.Run(Sample.Command(gdb).OnClick,
                Ui.Dialog(form => Ui.Click(form, "btnExport")),
                Ui.MessageBox("Error", t => validation = t),
                Query(Filter),
                Ui.MessageBox("Results", t => results = t),
                Ui.Dialog(form => Ui.Click(form, "btnExport")),
                Ui.MessageBox("Error", t => subset = t),
                Ui.Dialog(form => Ui.Click(form, "btnCancel")));

            Assert.Contains("HEM_POINT_EVENTS: Permanent_Identifier is a required field.", validation);
            Assert.StartsWith(string.Join(Environment.NewLine, "Point total: 2", "Line total: 1", "Area total: 1"), results);
            Assert.Contains("HEM_POINT_EVENTS_subset: Permanent_Identifier is a required field.", subset);
        }

        [Fact]
        public void ClearAndCloseRemoveTheSubset()
        {
            Map map;
            string filter = null;
            Ui.Run(Sample.Command(out map, Sample.Gdb).OnClick,
                Query(Filter),
                Ui.MessageBox("Results"),
                Ui.Dialog(form =>
                {
                    // Clear must empty the filter and drop the subset. The map is back to the
                    // three sample layers, with no tables, and Scratch holds no files.
                    Ui.Find<Button>(form, "btnClear").PerformClick();
                    filter = Ui.Find<TextBox>(form, "txtBxQuery").Text;
                    form.Close();
                }));
            Assert.Equal("", filter);
            Assert.Equal(3, map.LayerCount);
            Assert.Empty(map.Tables);
            Assert.Empty(Directory.GetFiles(Scratch));

            // Closing with Cancel after a query must clean up the same way.
            Ui.Run(Sample.Command(out map, Sample.Gdb).OnClick,
                Query(Filter),
                Ui.MessageBox("Results"),
                Ui.Dialog(form => Ui.Click(form, "btnCancel")));
            Assert.Equal(3, map.LayerCount);
            Assert.Empty(map.Tables);
            Assert.Empty(Directory.GetFiles(Scratch));
        }
    }
}
