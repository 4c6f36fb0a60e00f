/*
 * Declares sources of parameter and property headers: zone properties, object property headers,
 * and the parameters of one object by GUID. The native delegates return the headers as out
 * IList<ExternalParameter> with failures reported through ErrorDescription; only the
 * object-parameter delegate takes a GUID.
 */
using System.Collections.Generic;

namespace Torvoza.Galtenix.ArchiCAD
{
    public interface ICanGetZoneProperties
    {
        IEnumerable<ExternalParameter> GetZoneProperties();
    }

    public interface ICanGetObjectProperties
    {
        IEnumerable<ExternalParameter> GetPropertyHeaders();
    }

	public interface ICanGetObjectParameters
    {
        IEnumerable<ExternalParameter> GetObjectParameters(string objGuid);
    }
}

namespace Torvoza.Galtenix.ArchiCAD.Native.Methods
{
    public delegate bool GetObjectParametersDelegate(string guid, out IList<ExternalParameter> objParams, out ErrorDescription errDesc);

    public delegate bool GetObjectPropertiesDelegate(out IList<ExternalParameter> propertyHeaders, out ErrorDescription errDesc);

    public delegate bool GetZoneParametersDelegate(out IList<ExternalParameter> zoneParams, out ErrorDescription errDesc);

    public delegate bool GetZonePropertiesDelegate(out IList<ExternalParameter> zoneProperties, out ErrorDescription errDesc);
}
