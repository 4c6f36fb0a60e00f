/*
 * Saves an occurrence and may create a new system with that occurrence as its component. A system
 * is created when no classification type is flagged as giving system numbers. It is also created
 * when the occurrence's article has no entry under that type. The new system takes a localized
 * default name and the current project's Id. The occurrence is saved first and the system second,
 * and the result is true only when both saves report success.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.ORM.Persistence;
using System.Linq;
using Languages;

namespace Domain.Services.Systems
{
    public class SystemComponentService : ISystemComponentService
    {
        private readonly IItemCache itemCache;
        private readonly IItemPropertyMapper<Article> articleMapper;
        private readonly IProject project;
        private readonly IOccurrencePersister occurrencePersister;
        private readonly IDbItemPersister<System> systemPersister;

        public SystemComponentService(IDbItemPersister<System> systemPersister, IOccurrencePersister occurrencePersister, IItemPropertyMapper<Article> articleMapper, IProject project, IItemCache itemCache)
        {
            this.systemPersister = systemPersister;
            this.occurrencePersister = occurrencePersister;
            this.articleMapper = articleMapper;
            this.project = project;
            this.itemCache = itemCache;
        }

        public bool SaveSystemComponent(Occurrence occurrence)
        {
            var classification = itemCache.Items<ClassificationType>().FirstOrDefault(t => t.IsItemSystemNumberGivingClassification);
            // This stays null when no flagged classification exists, or when the mapper returns no
            // definition for it.
            DbRelationAttributeDefinition<ClassificationEntry> numberDef = null;

            if (classification != null)
            {
                numberDef = articleMapper.GetExtraRelatedPropertyDefinition<ClassificationEntry>(classification);
            }

            System system = null;
            // For example, suppose a flagged type exists and the article has a value for it: no
            // system is created. If the article has no value for that type, a system is created.
            // If the mapper returns no definition, no system is created either.
            if (classification == null || (numberDef != null && occurrence.Article.GetValue(numberDef) == null))
            {
                system = new System {
                    Name = Language.GetLang("LANG_SYSTEM"),
                    SystemComponent = occurrence,
                    ProjectId = project.Id
                };
            }

            // Success is measured against PersistOperationStatus.Success, not a boolean. Any other
            // status counts as failure.
            var success = occurrencePersister.Save(new[] { occurrence }) == PersistOperationStatus.Success;
            if (system != null)
            {
                // The system save runs even when the occurrence save failed. With &=, one failure
                // makes the whole result false.
                success &= systemPersister.Save(system);
            }

            return success;
        }
    }
}
