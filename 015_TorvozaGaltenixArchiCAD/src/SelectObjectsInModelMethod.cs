/*
 * Declares selecting objects in the model by GUID with a zone GUID; the managed side takes an
 * IEnumerable, the native delegate a string array.
 */
namespace Torvoza.Galtenix.ArchiCAD
{
    public interface ICanSelectObjectsInModel
    {
        bool SelectObjectsInModel(System.Collections.Generic.IEnumerable<string> objectGuids, string zoneGuidStr);
    }
}

namespace Torvoza.Galtenix.ArchiCAD.Native.Methods
{
    public delegate bool SelectObjectsDelegate(string[] objGuids, string zoneGuid, out ErrorDescription errDescPtr);
}
