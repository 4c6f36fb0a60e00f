/*
 * Holds the flags that control a room sync, one of which sets the update direction.
 */
using Domain;
using Integration.Concepts;

namespace Integration.Ifc.Room
{
    public class SyncOptions : ISyncOptions
    {
        public bool UpdateGaltenixFromIfc { get; set; }
        public bool CobieCompliance { get; set; }
        public bool UpdateFunctionProgram { get; set; }
    }
}
