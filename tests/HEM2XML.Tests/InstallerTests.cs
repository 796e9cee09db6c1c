using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace HEM2XML.Tests
{
    public class InstallerTests
    {
        [Fact]
        public void InstallRegistersTheDllAndUninstallUnregistersIt()
        {
            string folder = Sample.NewFolder();
            string dll = Path.Combine(folder, "Program Files", "HEM2XML.dll");
            string place = Path.Combine(Path.GetDirectoryName(Sample.Gdb), "ESRIRegAsm", "place.sh");
            // place.sh is run in the folder to set up the tool under the names PlaceTool later
            // overwrites.
            Process.Start(new ProcessStartInfo("sh", "\"" + place + "\"") { WorkingDirectory = folder, UseShellExecute = false }).WaitForExit();
            string current = Environment.CurrentDirectory;
            Environment.CurrentDirectory = folder;
            try
            {
                Setup(false, dll);
                Assert.Equal(new[] { dll }, File.ReadAllLines("registered.txt"));

                Setup(true, dll);
                Assert.Empty(File.ReadAllLines("registered.txt"));

                // A tool that fails fails the install; one that outlasts the wait does not.
                PlaceTool("exit 3");
                Assert.Contains("code 3", Assert.ThrowsAny<Exception>(() => Setup(false, dll)).Message);
                PlaceTool("sleep 12");
                Setup(true, dll);
            }
            finally
            {
                // Restored in finally so that a failed assertion does not leave other tests in
                // this folder.
                Environment.CurrentDirectory = current;
            }
        }

        private static void Setup(bool uninstall, string dll)
        {
            string installer = typeof(InvokeESRIRegAsm.Installer1).Assembly.Location;
            InstallUtil.Program.Main(uninstall ? new[] { "/u", "/arg1=" + dll, installer } : new[] { "/arg1=" + dll, installer });
        }

        /// <summary>Puts a shell script in the tool's place, under the names place.sh uses.</summary>
        private static void PlaceTool(string script)
        {
            // A Windows-style and a Unix-style path are both written as literal file names, quotes
            // and slashes included, in the current folder.
            foreach (string name in new[] { "\"\\ArcGIS\\bin\\ESRIRegAsm.exe\"", "\"/ArcGIS/bin/ESRIRegAsm.exe\"" })
            {
                File.WriteAllText(name, "#!/bin/sh\n" + script + "\n");
                Process.Start("chmod", "+x '" + name + "'").WaitForExit();
            }
        }
    }
}
