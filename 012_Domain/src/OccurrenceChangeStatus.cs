/*
 * Says whether an occurrence is unique, copied, or copied from a source that was later deleted.
 */
namespace Domain
{
    public enum OccurrenceChangeStatus
    {
       Unique = 1,
       Copied = 2,
       CopiedSourceDeleted = 3
    }
}
