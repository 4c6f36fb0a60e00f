/*
 * Declares selecting a zone and clearing the selection; the managed side takes an AcZoneItem, the
 * native delegate a zone GUID string.
 */
namespace Torvoza.Galtenix.ArchiCAD
{
    #region <select zone>
    public interface ICanSelectZones
    {
        bool SelectZone(Classes.AcZoneItem zoneToBeSelected);
        bool ClearSelection();
    }
    #endregion
}

namespace Torvoza.Galtenix.ArchiCAD.Native.Methods
{
    public delegate bool SelectZoneDelegate(string zoneGuid, out ErrorDescription errDesc);
}
