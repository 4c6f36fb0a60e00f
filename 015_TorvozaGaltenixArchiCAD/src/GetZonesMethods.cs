/*
 * Declares getting zones filtered by a GetZoneOption together with a key attribute, and getting
 * the zones the user has selected as ZoneHeader values; the native delegates return their lists
 * through out parameters.
 */
using System.Collections.Generic;
using Integration.Concepts;

namespace Torvoza.Galtenix.ArchiCAD
{
    #region <get zones>
    public interface ICanGetZones
    {
        IEnumerable<ACElementInfo> GetZonesNative(GetZoneOption option, IExternalAttributeDefinition keyParameter);
    }
    #endregion

    #region <zone selection by user>
    public interface ICanGetSelectedZones
    {
        IEnumerable<ZoneHeader> GetSelectedZones();
    }
    #endregion
}

namespace Torvoza.Galtenix.ArchiCAD.Native.Methods
{
    #region <get zones>
    /// <summary>
    /// The managed side takes an IExternalAttributeDefinition as key, while this delegate takes
    /// only its name as a string.
    /// </summary>
    public delegate bool GetZonesDelegate(out IList<ACElementInfo> zoneArray, GetZoneOption getOptions, string keyParamName, out ErrorDescription errDescPtr);
    #endregion

    #region <zone selection by user>
    public delegate bool GetSelectedZonesDelegate(out IList<ZoneHeader> zones, out ErrorDescription errDesc);
    #endregion
}
