// Stand-in for ArcGIS ArcObjects (DataSourcesGDB), which cannot run here.
using System.IO;
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.DataSourcesGDB
{
    public class FileGDBWorkspaceFactoryClass : IWorkspaceFactory2
    {
        public IWorkspace OpenFromFile(string fileName, int hWnd)
        {
            return new Workspace(fileName);
        }
    }

    /// <summary>
    /// The scratch workspace is the folder scratch.gdb under the temporary folder, made on first use.
    /// </summary>
    public class FileGDBScratchWorkspaceFactoryClass : IScratchWorkspaceFactory2
    {
        public IWorkspace DefaultScratchWorkspace
        {
            get { return new Workspace(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "scratch.gdb")).FullName); }
        }
    }
}
