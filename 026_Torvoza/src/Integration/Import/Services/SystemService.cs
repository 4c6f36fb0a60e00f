/*
 * Writes systems and their links to occurrences straight to the database for the import. New
 * systems are created empty in the current project. A system's main component is set by loading
 * both records by id and saving the system again, while membership is a separate row in a mapping
 * table. Classification loads the system with the one relation attribute for the classification's
 * type, sets it, saves, and reports failure as a localized Result error.
 */
namespace Integration.Import.Services
{
    using System.Collections.Generic;
    using Domain;
    using Frontend.Infrastructure;
    using Infrastructure.Data;
    using Infrastructure.ORM;
    using Infrastructure.ORM.Attribute;
    using Infrastructure.ORM.Persistence;
    using Infrastructure.ORM.Property.Mapper;
    using Infrastructure.Syntax;

    public class SystemService : ISystemService
    {
        private readonly ISqlExecuter executer;

        private readonly IProject project;

        public SystemService(ISqlExecuter executer, IProject project)
        {
            this.executer = executer;
            this.project = project;
        }

        public Domain.System CreateNewEmpty()
        {
            Domain.System system = new Domain.System
            {
                ProjectId = this.project.Id
            };
            // ProjectId is set before saving, so the system is stored under the project this
            // service was built with; the same object is returned to the caller.
            DbItemPersisterBase<Domain.System> saver = new DbItemPersisterBase<Domain.System>(
                DbItemMapperManager.GetInstance<Domain.System>(), this.executer);

            saver.Save(system);
            return system;
        }

        public void SetSystemComponentToSystem(int occurrenceId, int systemId)
        {
            Domain.System system = new DbItemBuilder<Domain.System>(DbItemMapperManager.GetInstance<Domain.System>(), this.executer).GetItem(systemId);
            Occurrence occurrence =
                new OccurrenceMapperBuilder(DbItemMapperManager.GetInstance<Occurrence>(), this.executer, project).GetItem(occurrenceId);
            // The component is assigned on the loaded system object, so the change reaches the
            // database only through the Save below.
            system.SystemComponent = occurrence;
            DbItemPersisterBase<Domain.System> saver = new DbItemPersisterBase<Domain.System>(
                DbItemMapperManager.GetInstance<Domain.System>(), this.executer);
            saver.Save(system);
        }

        public void SetComponentAsMemberInSystem(int occurrenceId, int systemId)
        {
            // Membership is recorded only as a row pairing the two ids, with the named parameters
            // filled from the dictionary; no system or occurrence object is loaded or saved.
            this.executer.ExecuteNonQuery(
                "INSERT INTO system_occurrence_map(system_id, occurrence_id) VALUES (:systemId, :occurrenceId)",
                new Dictionary<string, object> { { "systemId", systemId }, { "occurrenceId", occurrenceId } });
        }

        public Result<Domain.System> SetClassification(int systemId, ClassificationEntry classification)
        {
            IItemPropertyMapper<Domain.System> mapper = LegacyItemPropertyMapperFactory.Create<Domain.System>();

            DbRelationAttributeDefinition<ClassificationEntry>
                definition = mapper.GetExtraRelatedPropertyDefinition<ClassificationEntry>(classification.ClassificationType.Id);

            Domain.System item =
                new DbItemBuilder<Domain.System>(DbItemMapperManager.GetInstance<Domain.System>(), this.executer).WithAttributes(definition)
                .GetItem(systemId);

            item.SetValue(definition, classification);

            Torvoza.Galtenix.ORM.Persistence.DbItemPersister<Domain.System> saver =
                new Torvoza.Galtenix.ORM.Persistence.DbItemPersister<Domain.System>(null);

            // This persister reports the outcome of Save as a bool, which is turned into an error
            // naming the system and the classification.
            if (!saver.Save(item))
            {
                return Result<Domain.System>.Error(string.Format(Languages.Language.GetLang("LANG_UNABLE_TO_ASSIGN_A_SYSTEM_TO_CLASSIFICATION_GROUP"), item.NumberAndName, classification.CodeAndName));
            }

            return Result<Domain.System>.OK(item);
        }
    }
}
