/*
 * Declares reading element property values for a set of property definitions and setting property
 * values, both by element GUID, with native delegates that report failures through
 * ErrorDescription.
 */
using System.Collections.Generic;

namespace Torvoza.Galtenix.ArchiCAD
{
	public interface ICanReadElementPropertyValues
	{
		IEnumerable<ACPropertyValue> ReadElementPropertyValues(string elemGuid, IEnumerable<ACPropertyDefinition> propertyIDs);
	}

	public interface ICanSetElementPropertyValues
	{
		IEnumerable<ACPropertyValue> SetPropertyValues(string elemGuid, IEnumerable<ACPropertyValue> values);
	}
}

namespace Torvoza.Galtenix.ArchiCAD.Native.Methods
{
    public delegate bool ReadElementPropertyValuesDelegate(string elementGuid, out IList<ACPropertyValue> zoneProperties, out ErrorDescription errDesc);

    /// <summary>
    /// Unlike the read delegate, the values go in as an ordinary parameter, not through out.
    /// </summary>
    public delegate bool SetElementPropertyValuesDelegate(string guid, IList<ACPropertyValue> paramsToSet, out ErrorDescription errDesc);
}
