/*
 * Read-only flags that steer a room synchronisation with IFC data.
 */
namespace Integration.Ifc.Room
{
    public interface ISyncOptions
    {
        bool UpdateGaltenixFromIfc { get; }
        bool CobieCompliance { get; }
        bool UpdateFunctionProgram { get; }
    }
}
