/*
 * Creates and updates galteNix systems in the database. It can create an empty system for the
 * current project, set a system's component occurrence, record an occurrence as a member in the
 * system mapping table, and assign a classification entry. Items are loaded through fresh mapper
 * builders and written back through item persisters.
 */
using System.Collections.Generic;
using Domain;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Syntax;

namespace Integration.Import.Services
{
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
			// Only the project id is set before the first save.
			var system = new Domain.System {ProjectId = project.Id};

			var persister = new DbItemPersisterBase<Domain.System>(DbItemMapperManager.GetInstance<Domain.System>(), executer);

			persister.Save(system);

			return system;
		}

		public void SetSystemComponentToSystem(int occurrenceId, int systemId)
		{
			//Hier muss ein neuer Builder genommen werden da ansonsten eventuell die falsche Kategorie geladen wird und es sich dann weigert zu speichern
			var system = new DbItemMapperBuilderBase<Domain.System>(DbItemMapperManager.GetInstance<Domain.System>(), executer).GetItem(systemId);

			// The occurrence builder needs the project as well as the executer.
			var occurrence = new OccurrenceMapperBuilder(DbItemMapperManager.GetInstance<Occurrence>(), executer, project).GetItem(occurrenceId);

			system.SystemComponent = occurrence;

			var persister = new DbItemPersisterBase<Domain.System>(DbItemMapperManager.GetInstance<Domain.System>(), executer);

			persister.Save(system);
		}

		public void SetComponentAsMemberInSystem(int occurrenceId, int systemId)
		{
			// Writes the membership row directly with named parameters instead of through the ORM,
			// so no System object is loaded or saved here.
			executer.ExecuteNoneQuery("INSERT INTO system_occurrence_map(system_id, occurrence_id) VALUES (:systemId, :occurrenceId)", new Dictionary<string, object> { { "systemId", systemId }, { "occurrenceId", occurrenceId } });
		}

		public Result<Domain.System> SetClassification(int systemId, ClassificationEntry classification)
		{
			var itemMapper = ItemPropertyMapperFactory.Create<Domain.System>();
			// The property definition is keyed by the classification type's id, so each
			// classification type maps to its own extra property on the system.
			var classificationPropertyDefinition = itemMapper.GetExtraRelatedPropertyDefinition<ClassificationEntry>(classification.ClassificationType.Id);

			//Hier muss ein neuer Builder genommen werden da ansonsten eventuell die falsche Kategorie geladen wird und es sich dann weigert zu speichern
			var galtenixSystem = new DbItemMapperBuilderBase<Domain.System>(DbItemMapperManager.GetInstance<Domain.System>(), executer)
				.WithAttributes(new[] { classificationPropertyDefinition })
				.GetItem(systemId);

			galtenixSystem.SetValue(classificationPropertyDefinition, classification);

			var persister = new DbItemPersister<Domain.System>();
			
			// A failed save comes back as an error result naming the system and the classification
			// entry, not as an exception.
			if (!persister.Save(galtenixSystem))
			{
				return Result<Domain.System>.Error(string.Format(Torvoza.Galtenix.Language.Language.GetLang("LANG_UNABLE_TO_ASSIGN_A_SYSTEM_TO_CLASSIFICATION_GROUP"), galtenixSystem.NumberAndName, classification.CodeAndName));
			}

			return Result<Domain.System>.OK(galtenixSystem);
		}
	}
}
