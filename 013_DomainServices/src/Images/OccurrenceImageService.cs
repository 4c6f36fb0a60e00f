/*
 * Occurrence image service that takes the entity id by casting to Occurrence, which throws if the
 * entity is of another type.
 */
namespace Domain.Services.Images
{
    using Infrastructure.ORM;

    public class OccurrenceImageService : ImageServiceBase<OccurrenceImage, Occurrence>
    {
        public OccurrenceImageService(IDbItemBuilderFactory dbItemMapperBuilderFactory)
            : base(dbItemMapperBuilderFactory)
        {
        }

        public override object GetEntityId(ISupportImage entity)
        {
            return ((Occurrence)entity).Id;
        }
    }
}
