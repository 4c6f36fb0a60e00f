/*
 * Gives the outcome of comparing an occurrence in a source and a target: whether it exists, was
 * deleted or changed on either side, numbered from 1.
 */
namespace Domain
{
    public enum OccurrenceComparisonStatus
    {
       OnlyExistsForSource = 1,
       OnlyExistsForTarget = 2,
       SourceEqualsTarget = 3,
       SourceExistsTargetDeleted = 4,
       SourceDeletedTargetExist = 5,
       SourceAndTargetChanged = 6,
       OnlySourceChanged = 7,
       OnlyTargetChanged = 8,
       Indeterminate = 9,
       SourceIsSystemComponentAndTargetChanged = 10
    }
}
