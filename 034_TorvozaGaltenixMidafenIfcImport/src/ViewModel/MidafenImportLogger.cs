/*
 * Import logger that counts imported systems, imported components and updated components,
 * overriding AffectedRows to return the sum of the three counters.
 */
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.Midafen.IfcImport.ViewModel
{
    class MidafenImportLogger : MsgLoggerBase
    {
        public int NoSystemsImported { get; set; }
        public int NoComponentsImported { get; set; }
        public int NoComponentsUpdated { get; set; }

        public override int AffectedRows
        {
            get
            {
                return NoSystemsImported + NoComponentsImported + NoComponentsUpdated;
            }
        }
    }
}
