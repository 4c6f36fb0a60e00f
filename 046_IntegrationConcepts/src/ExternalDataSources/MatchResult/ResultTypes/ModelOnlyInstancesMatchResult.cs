/*
 * Empty subclass of OccurrenceMatchResultBase; the class identity is its only distinction.
 */
namespace Integration.Concepts.ExternalDataSources.MatchResult.ResultTypes
{
    public class ModelOnlyInstancesMatchResult : OccurrenceMatchResultBase
    {
    }
}
