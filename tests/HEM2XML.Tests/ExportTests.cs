/*
 * Calls BuildXmlFile.BuildXML directly, without the dialog, using the settings the dialog would
 * hand over, and reads the zip back as XML. One test checks list order, counts, values and GML
 * geometry of a whole export, and that a failed export reports its error and leaves no file. The
 * other reorders HEM_EVENT_TABLES and adds a table that does not exist. It then checks that the
 * area, line and point lists still come first and each holds only records of its own kind.
 */
using System.Collections;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace HEM2XML.Tests
{
    public class ExportTests
    {
        /// <summary>The settings as Form_Export fills them for a whole, inline export.</summary>
        private static Hashtable Settings(string gdb, string title)
        {
            Hashtable h = new Hashtable();
            // These totals match the sample geodatabase and reach the header unchanged, as the
            // point_event_total and evt2meta_total checks show.
            h.Add("evt2meta_total", 7);
            h.Add("metadata_total", 2);
            h.Add("source_citation_total", 2);
            h.Add("area_event_total", 2);
            h.Add("line_event_total", 2);
            h.Add("point_event_total", 3);
            h.Add("eventtype", 57001);
            h.Add("workspace", gdb);
            h.Add("subset", "N");
            foreach (string box in new[] { "txtAuthor", "txtOrganization", "txtKeywords", "txtComment", "txtContact", "txtEmail", "txtBxQuery" })
                h.Add(box, box + " text");
            h.Add("txtTitle", title);
            h.Add("txtCycleYear", "INLINE");
            h.Add("txtStartDate", "INLINE");
            h.Add("txtEndDate", "INLINE");
            return h;
        }

        private static XDocument Export(string gdb)
        {
            string zip = Path.Combine(Sample.NewFolder(), "Events.zip");
            // The target already holds 100000 bytes of text, so reading it back as a zip shows
            // that BuildXML replaced the old content.
            File.WriteAllText(zip, new string('x', 100000));
            new BuildXmlFile(() => false).BuildXML(Settings(gdb, "Events.zip"), zip);
            return Sample.ReadZip(zip);
        }

        [Fact]
        public void BuildXmlExportsTheWholeGeodatabase()
        {
            XDocument doc = Export(Sample.Gdb);
            Assert.Equal("3", Sample.Header(doc, "point_event_total"));
            Assert.Equal("7", Sample.Header(doc, "evt2meta_total"));
            Assert.Equal("57001", Sample.Header(doc, "eventtype"));
            XElement events = doc.Descendants(Sample.Evt + "EPAEvents").Single();
            Assert.Equal(new[] { "AreaEventList", "LineEventList", "PointEventList", "Event2MetadataList", "MetadataList", "SourceCitationList" },
                events.Elements().Select(e => e.Name.LocalName));
            // Children per list, in the order above: 2 areas, 2 lines, 3 points, 7
            // event-to-metadata links, 2 metadata and 2 citations.
            Assert.Equal(new[] { 2, 2, 3, 7, 2, 2 }, events.Elements().Select(e => e.Elements().Count()));

            XElement point = events.Element(Sample.Evt + "PointEventList").Elements().First();
            Assert.Equal("{A1B2C3D4-0001-4000-8000-000000000001}", point.Element(Sample.Evt + "Permanent_Identifier").Value);
            Assert.Equal("12.34", point.Element(Sample.Evt + "Measure").Value);
            // Dates are expected as yyyy-MM-dd with no time part.
            Assert.Equal("2012-01-01", point.Element(Sample.Evt + "Start_Date").Value);
            // gml:pos lists X before Y, here longitude then latitude.
            Assert.Equal("-87.6251 41.8827", point.Descendants(Sample.Gml + "pos").Single().Value);

            XElement[] lines = events.Element(Sample.Evt + "LineEventList").Elements().ToArray();
            // A one-part line becomes a single LineString with all coordinates space-separated. A
            // two-part line becomes a MultiCurve with one curveMember per part.
            Assert.Equal("-87.61 41.88 -87.62 41.89 -87.63 41.9", lines[0].Descendants(Sample.Gml + "LineString").Single().Value);
            Assert.Equal(2, lines[1].Descendants(Sample.Gml + "MultiCurve").Elements(Sample.Gml + "curveMember").Count());

            XElement[] areas = events.Element(Sample.Evt + "AreaEventList").Elements().ToArray();
            // The first area is a polygon with one hole, so one gml:interior. The second has two
            // parts and becomes a MultiSurface of two surfaceMembers.
            Assert.Single(areas[0].Descendants(Sample.Gml + "Polygon").Elements(Sample.Gml + "interior"));
            Assert.Equal(2, areas[1].Descendants(Sample.Gml + "MultiSurface").Elements(Sample.Gml + "surfaceMember").Count());

            XElement source = events.Element(Sample.Evt + "SourceCitationList").Elements().First();
            Assert.Equal("2011-12-01", source.Element(Sample.Evt + "PublicationDate").Value);

            // A failed export reports its error and leaves no file.
            string failed = Path.Combine(Sample.NewFolder(), "x");
            string message = null;
            BuildXmlFile build = new BuildXmlFile(() => false);
            // The state argument of Progress carries the message text; the last one seen must be
            // the error.
            build.Progress += (progress, state) => message = (string)state;
            build.BuildXML(Settings(Sample.Gdb, "x"), failed);
            Assert.False(File.Exists(failed));
            Assert.StartsWith("An error occurred: ", message);
        }
    
        [Fact]
        public void EachEventListHoldsOnlyItsOwnRecords()
        {
            // Sorted by EVENT_TYPE the rows are AREA N, LINE Y, LINE N, POINT N.
            string gdb = Sample.Copy();
            Sample.Edit(gdb, "HEM_EVENT_TABLES", t =>
            {
                // Row 1 becomes a LINE table marked Y, and row 3 takes the real line table.
                // Together with the added POINT row for a missing table, the event lists must
                // still come out area, line, point, each with only its own records.
                t.Rows[1].ItemArray = new object[] { 2, "HEM_MULTIROUTE_LINE", "LINE", "Y" };
                t.Rows[3].ItemArray = new object[] { 4, "HEM_LINE_EVENTS", "LINE", "N" };
                t.Rows.Add(5, "HEM_MISSING_EVENTS", "POINT", "N");
            });

            XElement events = Export(gdb).Descendants(Sample.Evt + "EPAEvents").Single();

            Assert.Equal(new[] { "AreaEventList", "LineEventList", "PointEventList" }, events.Elements().Take(3).Select(e => e.Name.LocalName));
            foreach (XElement list in events.Elements().Take(3))
                Assert.All(list.Elements(), r => Assert.Equal(list.Name.LocalName.Replace("List", "Record"), r.Name.LocalName));
        }
    }
}
