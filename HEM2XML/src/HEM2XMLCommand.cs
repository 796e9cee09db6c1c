using System.Runtime.InteropServices;
using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.Controls;

namespace HEM2XML
{
    /// <summary>
    /// The ArcMap command. ArcMap calls OnCreate with the application, and a click opens the
    /// export dialog on the focus map.
    /// </summary>
    [ComVisible(true)]
    [Guid("7d3f2b9e-4c1a-4e8b-9f60-2a5d8c1e7b43")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("HEM2XML.HEM2XMLCommand")]
    public sealed class HEM2XMLCommand : BaseCommand
    {
        private IHookHelper m_hookHelper;

        public HEM2XMLCommand()
        {
            base.m_caption = "Export events to NHDEvent XML";
        }

        public override void OnCreate(object hook)
        {
            m_hookHelper = new HookHelperClass();
            m_hookHelper.Hook = hook;
        }

        public override void OnClick()
        {
            Form_Export form = new Form_Export();
            form.SetHook(m_hookHelper);
            form.ShowDialog();
        }
    }
}
