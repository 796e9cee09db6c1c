// Stand-in for ArcGIS ArcObjects (ArcMapUI, Framework, Controls and the ADF base classes), which
// cannot run here: an application whose document holds one map.
using ESRI.ArcGIS.Carto;

namespace ESRI.ArcGIS.ArcMapUI
{
    public interface IMxDocument
    {
        IMap FocusMap { get; }
        IActiveView ActiveView { get; }
        void UpdateContents();
    }

    public class MxDocument : IMxDocument
    {
        public MxDocument(Map map)
        {
            FocusMap = map;
        }

        public IMap FocusMap { get; private set; }
        public IActiveView ActiveView { get { return (IActiveView)FocusMap; } }

        public void UpdateContents()
        {
        }
    }
}

namespace ESRI.ArcGIS.Framework
{
    public interface IApplication
    {
        object Document { get; }
    }

    public class MxApplication : IApplication
    {
        public object Document { get; set; }
    }
}

namespace ESRI.ArcGIS.Controls
{
    public interface IHookHelper
    {
        object Hook { get; set; }
        IMap FocusMap { get; }
    }

    /// <summary>
    /// The focus map is that of the hooked application's document.
    /// </summary>
    public class HookHelperClass : IHookHelper
    {
        public object Hook { get; set; }

        public IMap FocusMap
        {
            get { return ((ArcMapUI.IMxDocument)((Framework.IApplication)Hook).Document).FocusMap; }
        }
    }
}

namespace ESRI.ArcGIS.ADF.BaseClasses
{
    /// <summary>
    /// A command that the host creates, then calls OnCreate with itself and OnClick.
    /// </summary>
    public abstract class BaseCommand
    {
        protected string m_caption;

        public abstract void OnCreate(object hook);

        public abstract void OnClick();
    }
}
