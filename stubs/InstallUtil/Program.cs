// Stand-in for the Windows setup (InstallUtil), which cannot run here:
// "InstallUtil.exe [/u] /arg1=<dll path> <installer assembly>" creates each [RunInstaller(true)]
// installer of the assembly, hands it arg1 as the setup does, and calls Install, or Uninstall
// with /u.
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;
using System.Reflection;

namespace InstallUtil {
    public static class Program {
        public static int Main(string[] args) {
            bool uninstall = Array.IndexOf(args, "/u") >= 0;
            string arg1 = null;
            string assembly = null;
            foreach (string arg in args) {
                if (arg.StartsWith("/arg1=")) {
                    arg1 = arg.Substring("/arg1=".Length);
                } else if (arg != "/u") {
                    assembly = arg;
                }
            }
            foreach (Type type in Assembly.LoadFrom(Path.GetFullPath(assembly)).GetTypes()) {
                RunInstallerAttribute run = (RunInstallerAttribute)Attribute.GetCustomAttribute(type, typeof(RunInstallerAttribute));
                if (run == null || !run.RunInstaller) {
                    continue;
                }
                Installer installer = (Installer)Activator.CreateInstance(type);
                installer.Context = new InstallContext();
                installer.Context.Parameters["arg1"] = arg1;
                if (uninstall) {
                    installer.Uninstall(new Hashtable());
                } else {
                    installer.Install(new Hashtable());
                }
            }
            return 0;
        }
    }
}
