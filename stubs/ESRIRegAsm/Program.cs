// Stand-in for ArcGIS's ESRIRegAsm.exe, which cannot run here: "ESRIRegAsm.exe <dll path> [/u] ..."
// keeps a plain list of the registered DLL paths in registered.txt in the current folder. /u
// removes the path from the list, else it is added.
using System;
using System.Collections.Generic;
using System.IO;

namespace ESRIRegAsm {
    public static class Program {
        public static int Main(string[] args) {
            string list = "registered.txt";
            List<string> paths = new List<string>(File.Exists(list) ? File.ReadAllLines(list) : new string[0]);
            paths.Remove(args[0]);
            if (Array.IndexOf(args, "/u") < 0) {
                paths.Add(args[0]);
            }
            File.WriteAllLines(list, paths.ToArray());
            return 0;
        }
    }
}
