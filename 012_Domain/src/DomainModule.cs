/*
 * Registers the domain's item property mappers with the shared mapper factory, and supplies
 * settings that only two of those mappers need. The container builds the module with two mapper
 * settings objects and a user permission, and the module keeps them in fields. When the factory
 * registration method is called, it uses those fields to build the room level and room template
 * mappers. Each mapper is added as a creation delegate through AddIfNotExists, and every mapper
 * receives the same factory it is registered in. The GUID mapping and title rule hooks register
 * nothing here.
 */
using Infrastructure.Modules;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Domain.Filter;

namespace Domain
{
    public class DomainModule : IGaltenixModule
    {
        /// <summary>
        /// Used only when the room level mapper is created; no other mapper in this module reads
        /// it.
        /// </summary>
        private readonly IRoomLevelPropertyMapperSettings roomLevelSettings;
        /// <summary>
        /// Used only by the room template mapper, together with the user permission below.
        /// </summary>
        private readonly IRoomTemplatePropertyMapperSettings roomTemplateSettings;
        /// <summary>
        /// Passed only to the room template mapper.
        /// </summary>
        private readonly IUserPermission user;

        /// <summary>
        /// The module is made by the container (IInstancesOf&lt;IGaltenixModule&gt;), which hands in
        /// what the room level and room template mappers need.
        /// </summary>
        public DomainModule(IRoomLevelPropertyMapperSettings roomLevelSettings, IRoomTemplatePropertyMapperSettings roomTemplateSettings, IUserPermission user)
        {
            this.roomLevelSettings = roomLevelSettings;
            this.roomTemplateSettings = roomTemplateSettings;
            this.user = user;
        }

        /// <summary>
        /// A fixed value of 10 that the module host reads. This class has no other ordering logic.
        /// </summary>
        public int DesiredOrder => 10;

        /// <summary>
        /// Each registration passes a lambda instead of a built mapper, so no mapper is constructed
        /// inside this method itself. The factory decides through AddIfNotExists whether the
        /// delegate is used. The list has no internal dependency order: every call is independent
        /// and takes the factory as its argument.
        /// </summary>
        public void RegisterWithItemPropertyMapperFactory(IItemPropertyMapperFactory itemPropertyMapperFactory)
        {
            itemPropertyMapperFactory.AddIfNotExists(() => new BudgetGroupPropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new ClassificationEntryPropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new ClassificationTypePropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new GaltenixUserPropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new EquipmentListTypePropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new ArticleFilePropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new FileClassificationPropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new FilePropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new ProductFilePropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new ProjectFilePropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new SystemFilePropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new FirmContactPropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new FirmPropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new NkknGroupPropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new OccurrenceOwnerPropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new OccurrencePriorityPropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new ReportPropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new ResponsibilityPropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new RoomCoreFieldPropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new RoomEquipmentTypePropertyMapper(itemPropertyMapperFactory));
            // This is the only registration that captures roomLevelSettings. If the field were
            // null, the null would reach the mapper only when the factory calls this delegate.
            itemPropertyMapperFactory.AddIfNotExists(() => new RoomLevelPropertyMapper(itemPropertyMapperFactory, roomLevelSettings));
            // Captures two constructor-supplied fields. They are read when the delegate runs, not
            // when it is registered.
            itemPropertyMapperFactory.AddIfNotExists(() => new RoomTemplatePropertyMapper(itemPropertyMapperFactory, roomTemplateSettings, user));
            itemPropertyMapperFactory.AddIfNotExists(() => new SubArticlePropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new ArticleViewFilterTypePropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new RoomGroupTypePropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new RoomGroupPropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new EquipmentListCategoryPropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new SubArticleCategoryPropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new TenderGroupPropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new SystemOccurrenceMapPropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new ArticleDefaultProductPropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new PrimarySystemPropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new FilterDefinitionPropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new DeliveryOccurrenceStatusPropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new OfferPropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new OccurrenceFilePropertyMapper(itemPropertyMapperFactory));
        }

        /// <summary>
        /// Left empty: this module adds no GUID-to-type mappings and no title generation rules,
        /// though the interface requires both methods.
        /// </summary>
        public void RegisterGuidToTypeMappings()
        {}

        public void RegisterTitleGenerationRules()
        {}
    }
}
