/*
 * Declares reading every IFC property of an element by GUID, returned natively as an out
 * IList<IFCPropertyHeader> plus error details.
 */
namespace Torvoza.Galtenix.ArchiCAD
{
    public interface ICanReadIFCProperties
    {
        System.Collections.Generic.IEnumerable<IFCPropertyHeader> ReadAllIFCProperties(string elementGuid);
    }
}

namespace Torvoza.Galtenix.ArchiCAD.Native.Methods
{
    public delegate bool ReadIFCPropertiesDelegate(string elementGuid, out System.Collections.Generic.IList<IFCPropertyHeader> ifcProperties, out ErrorDescription errDescPtr);
}
