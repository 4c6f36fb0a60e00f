/*
 * Turns a classification string into a ClassificationLookupResult.
 */
namespace Integration.Concepts.Import.Classification
{
    public interface ITfmClassificationManager
    {
        ClassificationLookupResult LookupClassification(string classification);
    }
}
