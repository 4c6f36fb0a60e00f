/*
 * Declares reading every IFC attribute of an element by GUID, returned natively as an out
 * IList<IFCAttributeHeader> plus error details.
 */
namespace Torvoza.Galtenix.ArchiCAD
{
    public interface ICanReadIFCAttributes
    {
        System.Collections.Generic.IEnumerable<IFCAttributeHeader> ReadAllIFCAttributes(string elemGuid);
    }
}

namespace Torvoza.Galtenix.ArchiCAD.Native.Methods
{
    public delegate bool ReadIFCAttributesDelegate(string elementGuid, out System.Collections.Generic.IList<IFCAttributeHeader> ifcAttributes, out ErrorDescription errDescPtr);
}
