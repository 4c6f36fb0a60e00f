/*
 * Wraps the text description of an ambiguous match as a sync result, which
 * AmbiguousMatchNoteBuilder picks out by type among reported results.
 */
using System;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    public class AmbiguousMatchResult :
        ISyncResult
    {
        private readonly string errorDescription;

        public AmbiguousMatchResult(string errorDesc)
        {
            this.errorDescription = errorDesc;
        }

        public string ErrorDescription
        {
            get
            {
                return this.errorDescription;
            }
        }

        public SyncResultType Type
        {
            get
            {
                // The type is fixed, whatever the description says.
                return SyncResultType.GeneralError;
            }
        }
    }
}
