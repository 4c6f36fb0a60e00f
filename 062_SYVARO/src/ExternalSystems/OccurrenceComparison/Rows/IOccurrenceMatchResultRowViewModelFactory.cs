/*
 * Creates comparison row view models for three cases: a match result, an external instance group,
 * and a Galtenix occurrence, each overload returning its own row type.
 */
using Domain;
using Integration.Concepts.ExternalDataSources;
using Integration.Concepts.ExternalDataSources.MatchResult.ResultTypes;
using SYVARO.ExternalSystems.OccurrenceComparison.Rows.RowImplementations;

namespace SYVARO.ExternalSystems.OccurrenceComparison.Rows
{
    public interface IOccurrenceMatchResultRowViewModelFactory
    {
        OccurrenceMatchResultRowViewModel Create(IOccurrenceMatchResult ocurrenceMatchResult);
        ExternalOccurrencesOnlyRowViewModel Create(IInstanceGroupedForType instanceGroup);
        GaltenixOccurrencesOnlyRowViewModel Create(Occurrence occurrence);
    }
}
