/*
 * Enumerates the three InvalidReason values used when a classification is rejected.
 */
namespace Integration.Concepts.Import.Classifications
{
    public enum InvalidReason
    {
        NoClassificationEntryInDatabase,
        ClassificationNotPossibleInDatabase,
        NotTfmClassification
    }
}
