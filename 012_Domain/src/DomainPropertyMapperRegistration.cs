/*
 * Registers the domain's item property mappers with a single factory in one straight-line method.
 * Each call hands the factory a lambda instead of a ready instance, so a mapper is only
 * constructed when the factory invokes that lambda. Every lambda passes along the same factory it
 * is registered into, so each mapper gets the factory in its constructor. Supporting a new domain
 * type here means adding one more AddIfNotExists line that follows the same pattern.
 */
using Infrastructure.Modules;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;

namespace Domain
{
    public class DomainPropertyMapperRegistration : INeedToRegisterItemPropertyMappers
    {
        /// <summary>
        /// Returns nothing; all of its effect runs through AddIfNotExists calls on the given
        /// factory. If the method runs twice, the same lambdas are offered again, and the factory
        /// decides what happens to repeated registrations.
        /// </summary>
        public void RegisterWithItemPropertyMapperFactory(
            IItemPropertyMapperFactory itemPropertyMapperFactory)
        {
            // The lambda captures itemPropertyMapperFactory, so a mapper built later still
            // receives this factory. The shown mappers, ClassificationTypePropertyMapper and
            // EquipmentListCategoryPropertyMapper, hand it straight to their ItemPropertyMapper
            // base constructor.
            itemPropertyMapperFactory.AddIfNotExists(() => new BudgetGroupPropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new ClassificationEntryPropertyMapper(itemPropertyMapperFactory));
            // The constructor of this mapper calls Language.Get, so its label text is resolved
            // when the factory runs the lambda, not when this registration method runs.
            itemPropertyMapperFactory.AddIfNotExists(() => new ClassificationTypePropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new GaltenixUserPropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new EquipmentListTypePropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new ArticleFilePropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new FileClassificationPropertyMapper(itemPropertyMapperFactory));
            // The generic file mapper and the per-owner file mappers that follow are separate
            // registrations, so each owner type gets its own mapper entry.
            itemPropertyMapperFactory.AddIfNotExists(() => new FilePropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new ProductFilePropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new ProjectFilePropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new SystemFilePropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new RoomFilePropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new ResponsibilityFilePropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new FirmContactPropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new FirmPropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new NkknGroupPropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new OccurrenceOwnerPropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new OccurrencePriorityPropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new ReportPropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new ResponsibilityPropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new RoomCoreFieldPropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new RoomEquipmentTypePropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new SubArticlePropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new ArticleViewFilterTypePropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new RoomGroupTypePropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new RoomGroupPropertyMapper(itemPropertyMapperFactory));
            // Like the classification type mapper, this one reads its localized label inside its
            // constructor, so the deferred creation also defers that lookup.
            itemPropertyMapperFactory.AddIfNotExists(() => new EquipmentListCategoryPropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new SubArticleCategoryPropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new TenderGroupPropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new SystemOccurrenceMapPropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new ArticleDefaultProductPropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new PrimarySystemPropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new FilterDefinitionPropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new DeliveryOccurrenceStatusPropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new OfferPropertyMapper(itemPropertyMapperFactory));
            // These three file mappers, for occurrence, room template and room level, sit apart
            // from the earlier file group but follow the same registration pattern.
            itemPropertyMapperFactory.AddIfNotExists(() => new OccurrenceFilePropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new RoomTemplateFilePropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new RoomLevelFilePropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new ExistingEquipmentStatusPropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new ArticleLogEntryPropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new OccurrenceLogEntryPropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new RoomLogEntryPropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new ProjectLogEntryPropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new RoomLevelLogEntryPropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new RoomTemplateLogEntryPropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new ChangeListPropertyMapper(itemPropertyMapperFactory));
            // The FileMap mappers are registered separately from the File mappers above, one per
            // owner type, each with its own factory call.
            itemPropertyMapperFactory.AddIfNotExists(() => new ArticleFileMapPropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new OccurrenceFileMapPropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new ProductFileMapPropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new ProjectFileMapPropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new ResponsibilityFileMapPropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new RoomFileMapPropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new RoomLevelFileMapPropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new RoomTemplateFileMapPropertyMapper(itemPropertyMapperFactory));
            itemPropertyMapperFactory.AddIfNotExists(() => new SystemFileMapPropertyMapper(itemPropertyMapperFactory));
            // This is the final registration, and nothing after it depends on the registration
            // order.
            itemPropertyMapperFactory.AddIfNotExists(() => new RDSDataWithContextPropertyMapper(itemPropertyMapperFactory));
        }
    }
}
