/*
 * Ties a planned occurrence to an external model item and back: Link returns a bool, Unlink
 * returns nothing.
 */
using Torvoza.Galtenix.Addins.Syncing;
using Integration.Concepts.Model;

namespace Torvoza.Galtenix.Addins
{
    public interface IPlannedOccurrenceStorageInModel
    {
        bool Link(AddIns.IAmPlannedOccurrence occurrence, IExternalItem instance);
        void Unlink(AddIns.IAmPlannedOccurrence occurrence, IExternalItem instance);
    }
}
