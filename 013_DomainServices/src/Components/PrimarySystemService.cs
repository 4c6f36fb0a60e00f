/*
 * Marks one of an occurrence's systems as its primary system by writing a PrimarySystem value that
 * holds that system's Id into the occurrence's extra-related property.
 */
namespace Domain.Services.Components
{
    using Infrastructure.Data;
    using Infrastructure.ORM.Property.Mapper;

    public class PrimarySystemService : IPrimarySystemService
    {
        private readonly IItemPropertyMapper<Occurrence> mapper;
        private readonly ISqlExecuter executer;
        private readonly IProject project;

        public PrimarySystemService(IItemPropertyMapper<Occurrence> mapper, ISqlExecuter executer, IProject project)
        {
            this.mapper = mapper;
            this.executer = executer;
            this.project = project;
        }

        public bool SetPrimarySystem(Occurrence occurrence, System system)
        {
            var propertyDefinition = this.mapper.GetExtraRelatedPropertyDefinition<PrimarySystem>();
            // When an occurrence that is not new was loaded without this property, only that
            // single property is reloaded through a fresh OccurrenceMapper before it is written.
            if (!occurrence.HasAttribute(propertyDefinition) && !occurrence.IsNew)
            {
                var builder = new OccurrenceMapperBuilder(new OccurrenceMapper(), this.executer, this.project);
                builder.Reload(occurrence, new[] { propertyDefinition });
            }

            // Returns false and changes nothing when the system is not among the occurrence's
            // memberships.
            if (!occurrence.MemberOfSystems.Contains(system))
            {
                return false;
            }

            occurrence.SetValue(propertyDefinition, new PrimarySystem {Id = system.Id});
            return true;
        }
    }
}
