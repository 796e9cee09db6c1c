using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Xml.Linq;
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
            foreach (string file in Directory.GetFiles(Gdb))
                File.Copy(file, Path.Combine(gdb, Path.GetFileName(file)));
            return gdb;
        }

        public static XDocument ReadZip(string zip)
        {
            using (ZipFile z = new ZipFile(zip))
            {
                ZipEntry entry = z.Cast<ZipEntry>().Single();
                return XDocument.Load(z.GetInputStream(entry));
            }
        }

        public static string Header(XDocument doc, string property)
        {
            return doc.Descendants(Hdr + "Property").Single(p => (string)p.Element(Hdr + "PropertyName") == property).Element(Hdr + "PropertyValue").Value;
        }
    }
}
