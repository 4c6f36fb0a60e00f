/*
 * Reasons a classification lookup gives when ValidClassification is false.
 */
namespace Integration.Concepts.Import.Classification
{
    public enum InvalidReason
    {
        NoClassificationSystemInDatabase,
        ClassificationNotPossibleInDatabase,
        NotTfmClassification
    }
}
