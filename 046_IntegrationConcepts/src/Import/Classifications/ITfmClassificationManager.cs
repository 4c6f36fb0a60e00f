/*
 * Declares a lookup that maps a classification string to a ClassificationLookupResult.
 */
namespace Integration.Concepts.Import.Classifications
{
    public interface ITfmClassificationManager
    {
        ClassificationLookupResult LookupClassification(string classification);
    }
}
