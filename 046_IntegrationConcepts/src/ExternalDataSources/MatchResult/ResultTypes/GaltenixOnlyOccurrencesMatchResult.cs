/*
 * Empty subclass of OccurrenceMatchResultBase; only its type marks this result.
 */
namespace Integration.Concepts.ExternalDataSources.MatchResult.ResultTypes
{
    public class GaltenixOnlyOccurrencesMatchResult : OccurrenceMatchResultBase
    {
    }
}
