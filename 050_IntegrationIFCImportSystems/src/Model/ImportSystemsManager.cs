/*
 * Creates, loads and saves systems for the import, linking them to classification entries of the
 * type held by the injected cache manager. Classification codes are resolved to entries through
 * that cache. Systems are read with the classification relation attached, so each result can be
 * wrapped with its entry. Loading the components of a system is passed on to the component loader.
 */
using Domain;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Frontend.Infrastructure;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM.Property.Mapper;
using Integration.IFCImport.Systems.ImportConfiguration;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.ORM;
using Infrastructure.Data;
using System.Collections.Generic;
using System.Linq;
using IProject = Domain.IProject;

namespace Integration.IFCImport.Systems.Model
{
	public class ImportSystemsManager : IImportSystemsManager, IImportSystemPersister
	{
		private readonly IClassificationEntryCacheManager classificationEntryManager;

		private readonly IImportComponentLoader componentLoader;

		private readonly DbRelationAttributeDefinition<ClassificationEntry> classificationAttributeDefinition;

		private readonly ISqlExecuter executer;

		private readonly IProject project;

		public ImportSystemsManager(IClassificationEntryCacheManager classificationEntryManager, IImportComponentLoader componentLoader, ISqlExecuter executer, IProject project)
		{
			this.classificationEntryManager = classificationEntryManager;
			this.componentLoader = componentLoader;
			// The relation definition is fixed at construction for the cache manager's
			// classification type, so every system read or written here uses that one type.
			classificationAttributeDefinition = ((IItemPropertyMapper)Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Domain.System>()).GetExtraRelatedPropertyDefinition<ClassificationEntry>(classificationEntryManager.ClassificationType);
			this.executer = executer;
			this.project = project;
		}

		public IImportSystem CreateNewSystem(string name, IImportSystemClassification classification)
		{
			// The new system belongs to the current project instance and is not stored until Save
			// is called.
			Domain.System system = new Domain.System
			{
				Name = name,
				ProjectId = ProjectBase.CurrentInstance.Id
			};
			ClassificationEntry classificationEntryByCode = this.classificationEntryManager.GetClassificationEntryByCode(classification.Code);
			// If the code is unknown, the system gets no classification relation, yet the returned
			// wrapper still carries the classification passed in.
			if (classificationEntryByCode != null)
			{
				system.SetValue(classificationAttributeDefinition, classificationEntryByCode);
			}
			return new ImportSystem(system, classification);
		}

		public bool Save(IImportSystem system)
		{
			return new DbItemPersister<Domain.System>().Save(system.System);
		}

		public IEnumerable<IImportSystem> GetSystemsByClassification(IImportSystemClassification classification)
		{
			ClassificationEntry classificationEntryByCode = this.classificationEntryManager.GetClassificationEntryByCode(classification.Code);
			if (classificationEntryByCode == null)
			{
				// An unknown code gives an empty list instead of a query.
				return new List<IImportSystem>();
			}
			// The query is deferred, so it runs each time the result is enumerated.
			return from s in new SystemMapperBuilder(DbItemMapperManager.GetInstance<Domain.System>(), executer, project).Filter(ClassificationEntryFilters.GetSystemsFilter(classificationEntryByCode)).WithAttribute(this.classificationAttributeDefinition)
					.Get()
				select new ImportSystem(s, (ClassificationEntry)s.GetValue(classificationAttributeDefinition));
		}

		public IEnumerable<IExistingComponent> GetComponentsForSystem(IImportSystem system, TdbImportConfiguration tdbImportConfiguration)
		{
			return this.componentLoader.GetBySystemId(system.Id, tdbImportConfiguration);
		}

		public IImportSystem GetSystemById(int systemId)
		{
			// Loads one system with its classification relation. A system without one gets a null
			// Classification in the wrapper.
			Domain.System system = new SystemMapperBuilder(DbItemMapperManager.GetInstance<Domain.System>(), executer, project).WithAttributes(classificationAttributeDefinition).GetItem(systemId);
			return new ImportSystem(system, (ClassificationEntry)system.GetValue(classificationAttributeDefinition));
		}

		public IImportSystemClassification GetClassificationByCode(string code)
		{
			ClassificationEntry classificationEntryByCode = this.classificationEntryManager.GetClassificationEntryByCode(code);
			if (classificationEntryByCode == null)
			{
				// Null signals that the cache has no entry with this code.
				return null;
			}
			return new ImportSystemClassification(classificationEntryByCode);
		}
	}
}
