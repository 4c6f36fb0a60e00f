/*
 * Delegate with the signature of the planned system key resolvers, which need a discipline.
 */
using Integration.Components.Concepts;

namespace Integration.Components.Loading.Modelled
{
    public delegate PlannedSystemKey ResolveToPlannedSystemKey(PlannedSystemId internalId, Discipline discipline);
}
