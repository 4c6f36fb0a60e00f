/*
 * Declares reading and writing element parameter values by element GUID, both through descriptor
 * lists and all at once, plus writing a single IFC property or IFC attribute value. The second
 * namespace holds the native delegates, which hand values back through out IList parameters and
 * failures through ErrorDescription, with a bool result.
 */
using System.Collections.Generic;

namespace Torvoza.Galtenix.ArchiCAD
{
    public interface ICanReadParameterValuesAllAtOnce
    {
        IEnumerable<ParameterValue> ReadAllParameterValues(string elementGuid, IList<string> parameterNames);
    }

    public interface ICanReadElementParameterValues
    {
        IEnumerable<ParameterValue> GetParameterValues(string elementGuid, IEnumerable<string> parameterDescriptors);
    }

	public interface ICanWriteParameterValues
	{
		IEnumerable<ParameterValue> SetParameters(string elemGuid, IEnumerable<ParameterValue> elemParamsToSet);
	}

    public interface ICanWriteParameterValuesAllAtOnce
    {
        IEnumerable<ParameterValue> WriteAllParameterValues(string elemGuid, IList<ParameterValue> parameterValues);
    }

    public interface ICanWriteIFCPropertyValue
    {
        bool WriteIFCPropertyValue(string guid, string prtySetName, string prtyName, string ifcType, string value);
    }

    public interface ICanWriteIFCAttributeValue
    {
        bool WriteIFCAttributeValue(string guid, string attbName, string ifcType, string value);
    }
}

namespace Torvoza.Galtenix.ArchiCAD.Native.Methods
{
    public delegate bool GetParamsDelegate(string guid, out IList<ParameterValue> paramsToGet, out ErrorDescription errDesc);

	/// <summary>
	/// paramsToSet is an out parameter, so the callee assigns that list and the caller passes none
	/// in.
	/// </summary>
	public delegate bool SetParamsDelegate(string guid, out IList<ParameterValue> paramsToSet, out ErrorDescription errDescPtr);

    public delegate bool WriteIFCPropertyValueDelegate(string guid, string pSetName, string pName, string ifcType, string valueToWrite, out ErrorDescription errDescPtr);

    public delegate bool WriteIFCAttributeValueDelegate(string guid, string attbName, string ifcType, string valueToWrite, out ErrorDescription errDesc);
}
