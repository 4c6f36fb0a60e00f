/*
 * Gives each sync outcome a single type drawn from the result categories below.
 */
using System;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    public enum SyncResultType
    {
        Done = 0,
        GeneralError = 1,
        DifferentValues = 2,
        /// <summary>
        /// Only the first three members have explicit values, so this one becomes 3 and the rest
        /// follow up to Unknown at 8.
        /// </summary>
        MissingEquipmentList,
        MissingAttributeInModel,
        ReadOnlyAttributeInModel,
        TypeMismatch,
        StringToNumericError,
        Unknown
    }

    public interface ISyncResult
    {
        SyncResultType Type { get; }
    }
}
