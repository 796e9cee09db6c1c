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
            Process.Start(new ProcessStartInfo("sh", "\"" + place + "\"") { WorkingDirectory = folder, UseShellExecute = false }).WaitForExit();
            string installer = typeof(InvokeESRIRegAsm.Installer1).Assembly.Location;
            string current = Environment.CurrentDirectory;
            Environment.CurrentDirectory = folder;
            try
            {
                InstallUtil.Program.Main(new[] { "/arg1=" + dll, installer });
                Assert.Equal(new[] { dll }, File.ReadAllLines("registered.txt"));

                InstallUtil.Program.Main(new[] { "/u", "/arg1=" + dll, installer });
                Assert.Empty(File.ReadAllLines("registered.txt"));
            }
            finally
            {
                Environment.CurrentDirectory = current;
            }
        }
    }
}
