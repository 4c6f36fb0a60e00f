/*
 * Declares exporting the model to IFC and returning the written file's path through an out
 * parameter.
 */
namespace Torvoza.Galtenix.ArchiCAD
{
    public interface ICanExportIFC
    {
        bool ExportIFC(out string ifcFilePath);
    }
}

namespace Torvoza.Galtenix.ArchiCAD.Native.Methods
{
    public delegate bool ExportIFCDelegate(out string ifcFilePath, out ErrorDescription errDescPtr);
}
