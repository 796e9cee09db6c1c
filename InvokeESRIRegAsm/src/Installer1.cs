using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.Diagnostics;

namespace InvokeESRIRegAsm {
    [RunInstaller(true)]
    public class Installer1: Installer {
        private IContainer components;

        public Installer1() {
            InitializeComponent();
        }

        public override void Install(IDictionary stateSaver) {
            base.Install(stateSaver);

            // The tool path is quoted because the Common Program Files folder usually contains
            // spaces.
            string Command = "\"" + Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles) + "\\ArcGIS\\bin\\ESRIRegAsm.exe\"";
            string DllPath = Context.Parameters["arg1"];
            string Options = " /p:Desktop /s";

            // The component path is quoted so a path with spaces stays one argument. For arg1 =
            // C:\A B\c.dll this gives "C:\A B\c.dll" /p:Desktop /s.
            string Arguments = "\"" + DllPath + "\"" + Options;

            // A nonzero exit code means the component was not registered, so the setup fails and
            // rolls back.
            int ExitCode = ExecuteCommand(Command, Arguments, 30000);
            if (ExitCode != 0) {
                throw new InstallException("ESRIRegAsm.exe exited with code " + ExitCode + ".");
            }
        }

        public override void Uninstall(IDictionary savedState) {
            base.Uninstall(savedState);
            
            string Command = "\"" + Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles) + "\\ArcGIS\\bin\\ESRIRegAsm.exe\"";
            string DllPath = Context.Parameters["arg1"];
            // The same arguments as Install, plus /u to unregister.
            string Options = " /p:Desktop /u /s";

            string Arguments = "\"" + DllPath + "\"" + Options;

            ExecuteCommand(Command, Arguments, 10000);
        }

        public static int ExecuteCommand(string Command, string Arguments, int Timeout) {
            ProcessStartInfo ProcessInfo;
            Process Process = null;

            try {
                ProcessInfo = new ProcessStartInfo(Command, Arguments);
                ProcessInfo.CreateNoWindow = true;
                // CreateNoWindow only takes effect when UseShellExecute is false.
                ProcessInfo.UseShellExecute = false;
                
                Process = Process.Start(ProcessInfo);
                
                // Waits at most Timeout milliseconds: 30000 on install and 10000 on uninstall. A
                // tool still running then is left to finish, and 0 is returned, as its exit code
                // is not known yet.
                return Process.WaitForExit(Timeout) ? Process.ExitCode : 0;
            } finally {
                if (Process != null) {
                    Process.Close();
                }
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
