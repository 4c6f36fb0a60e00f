/*
 * Holds one value row tied to a Room, plus a source kind that RDSDataMapper fills from a computed
 * column.
 */
using Domain.DynGui;

namespace Domain
{
    public class RDSData : DynGuiData
    {
        public enum SourceType
        {
            Error,

            Unique,

            FromTemplate,

            DerivedFromTemplate,

            Zone
        }

        public Room Room { get; set; }

        public SourceType DataSource { get; private set; }
    }
}
