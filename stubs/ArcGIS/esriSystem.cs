// Stand-in for ArcGIS ArcObjects (esriSystem), which cannot run here: only the members HEM2XML calls.
namespace ESRI.ArcGIS.esriSystem
{
    public interface UID
    {
        object Value { get; set; }
    }

    public class UIDClass : UID
    {
        public object Value { get; set; }
    }

    public interface IName
    {
        object Open();
    }

    public interface ITrackCancel
    {
    }
}
