/*
 * Sets which of an occurrence's systems is its primary one. It only allows a system the occurrence
 * is already a member of, and it changes the in-memory occurrence without saving it.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;

namespace Domain.Services.Systems
{
    public class PrimarySystemService : IPrimarySystemService
    {
        private readonly IItemPropertyMapperFactory mapperFactory;
        private readonly IDbItemBuilderFactory builderFactory;

        public PrimarySystemService(IItemPropertyMapperFactory mapperFactory, IDbItemBuilderFactory builderFactory)
        {
            this.mapperFactory = mapperFactory;
            this.builderFactory = builderFactory;
        }

        public bool SetPrimarySystem(Occurrence occurrence, System system)
        {
            var primarySystemRelatedDef = mapperFactory.Get<Occurrence>().GetExtraRelatedPropertyDefinition<PrimarySystem>();
            // A stored occurrence that lacks the primary-system relation is reloaded first, so the
            // relation's value is loaded before it is overwritten. New occurrences have nothing
            // stored to load.
            if (occurrence.HasAttribute(primarySystemRelatedDef) == false && occurrence.IsNew == false)
            {
                builderFactory.Get<Occurrence>().Reload(occurrence, primarySystemRelatedDef);
            }

            // Returns false and leaves the occurrence untouched when the system is not among its
            // memberships.
            if (occurrence.MemberOfSystems.Contains(system) == false)
            {
                return false;
            }

            // Only the system's Id is set on the relation. The caller has to persist the
            // occurrence.
            occurrence.SetValue(primarySystemRelatedDef, new PrimarySystem { Id = system.Id });
            return true;
        }
    }
}
