/*
 * Supplies test fixtures around a sample geodatabase: it finds the sample by walking up from the
 * test binaries, copies it into a fresh temp folder, edits its per-table XML files through
 * DataTable, and enlarges it with cloned point events. It also builds the command on an ArcMap
 * application opened over given geodatabases. Then it reads back an exported zip's XML document
 * and its header properties. Large depends on Copy and then Edit, and Copy depends on Gdb.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Framework;
using ICSharpCode.SharpZipLib.Zip;

namespace HEM2XML.Tests
{
    /// <summary>
    /// The sample geodatabase stubs/sample.gdb, fresh copies of it, and reading an exported zip.
    /// </summary>
    static class Sample
    {
        public static readonly XNamespace Evt = "http://www.exchangenetwork.net/schema/NHDEvent/2";
        public static readonly XNamespace Hdr = "http://www.exchangenetwork.net/schema/header/2";
        public static readonly XNamespace Gml = "http://www.opengis.net/gml/3.2";

        public static string Gdb
        {
            get
            {
                string dir = AppDomain.CurrentDomain.BaseDirectory;
                // Climbs one parent folder per pass until a stubs/sample.gdb folder sits beside
                // it.
                while (!Directory.Exists(Path.Combine(dir, "stubs", "sample.gdb")))
                    dir = Path.GetDirectoryName(dir);
                return Path.Combine(dir, "stubs", "sample.gdb");
            }
        }

        public static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "hem2xml-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>A copy of the sample, named name, in a folder of its own.</summary>
        public static string Copy(string name = "sample.gdb")
        {
            string gdb = Path.Combine(NewFolder(), name);
            Directory.CreateDirectory(gdb);
            // Only the top-level files are copied; subfolders of the sample are not.
            foreach (string file in Directory.GetFiles(Gdb))
                File.Copy(file, Path.Combine(gdb, Path.GetFileName(file)));
            return gdb;
        }

        /// <summary>Changes one table or feature class of a copy.</summary>
        public static void Edit(string gdb, string name, Action<DataTable> edit)
        {
            string file = Path.Combine(gdb, name + ".xml");
            DataTable table = new DataTable();
            // The table starts empty, so its schema comes from the file, and WriteSchema below
            // keeps the schema in the file for the next Edit.
            table.ReadXml(file);
            edit(table);
            table.WriteXml(file, XmlWriteMode.WriteSchema);
        }

        /// <summary>A copy with count more point events, each with its FeatureToMetadata row.</summary>
        public static string Large(int count)
        {
            string gdb = Copy();
            Edit(gdb, "HEM_POINT_EVENTS", t => Repeat(t, count));
            Edit(gdb, "HEMFeatureToMetadata", t => Repeat(t, count));
            return gdb;
        }

        private static void Repeat(DataTable table, int count)
        {
            for (int i = 0; i < count; i++)
            {
                DataRow row = table.NewRow();
                // Every clone starts from all values of the first row, so the table needs at least
                // one row. OBJECTID and Permanent_Identifier are then replaced, so count 3 adds
                // OBJECTIDs 1000, 1001 and 1002, each with a new braced upper-case GUID.
                row.ItemArray = table.Rows[0].ItemArray;
                row["OBJECTID"] = 1000 + i;
                row["Permanent_Identifier"] = "{" + Guid.NewGuid().ToString().ToUpper() + "}";
                table.Rows.Add(row);
            }
        }

        /// <summary>The command as ArcMap makes it, on a map of these geodatabases.</summary>
        public static HEM2XMLCommand Command(params string[] gdbs)
        {
            Map map;
            return Command(out map, gdbs);
        }

        public static HEM2XMLCommand Command(out Map map, params string[] gdbs)
        {
            MxApplication app = ArcMap.Program.Open(gdbs);
            map = (Map)((IMxDocument)app.Document).FocusMap;
            HEM2XMLCommand command = new HEM2XMLCommand();
            // OnCreate hands the command the application, as ArcMap does before the command is
            // used.
            command.OnCreate(app);
            return command;
        }

        public static XDocument ReadZip(string zip)
        {
            using (ZipFile z = new ZipFile(zip))
            {
                // Single throws unless the zip holds exactly one entry; the document is loaded
                // before the using block closes the zip.
                ZipEntry entry = z.Cast<ZipEntry>().Single();
                return XDocument.Load(z.GetInputStream(entry));
            }
        }

        public static string Header(XDocument doc, string property)
        {
            // Throws unless exactly one header Property has this PropertyName.
            return doc.Descendants(Hdr + "Property").Single(p => (string)p.Element(Hdr + "PropertyName") == property).Element(Hdr + "PropertyValue").Value;
        }
    }
}
