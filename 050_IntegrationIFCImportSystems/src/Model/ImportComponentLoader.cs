/*
 * Finds which IFC objects already exist as occurrences, and loads those occurrences with the
 * attributes an import configuration asks for. Existing matches are found through an in-memory map
 * from IFC GUID to occurrence id, which is read in full from the occurrence_guid table on first
 * use and kept for the life of the loader. GetByIds and GetBySystemId build the same attribute
 * list: the classification relation, followed by each resolvable type and instance attribute from
 * non-runtime component configurations. They wrap each loaded occurrence, with its classification
 * entry, in an ImportComponent.
 */
using Ifc.Base.IfcClasses;
using Integration.IFCImport.Systems.ImportConfiguration;
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Filter;
using Domain;
using Frontend.Infrastructure;
using Infrastructure.Data;
using Infrastructure.ORM.Property.Mapper;
using Integration.IFCImport.Systems.ViewModel;
using Torvoza.Galtenix.Library;
using Infrastructure.Extensions;

namespace Integration.IFCImport.Systems.Model
{
	public class ImportComponentLoader : IImportComponentLoader
	{
		private readonly ISqlExecuter executer;

		private readonly IProject project;

		private readonly IItemPropertyMapperFactory itemPropertyMapperFactory;

		private DbRelationAttributeDefinition<ClassificationEntry> classificationAttributeDefinition;

		/// <summary>
		/// Built on first access to Value through a static query, not the injected executer, so
		/// rows added to occurrence_guid afterwards are not seen by this instance. Dictionary.Add
		/// throws if the table holds the same ifc_guid twice.
		/// </summary>
		private readonly Lazy<Dictionary<string, int>> occurrenceGuids = new Lazy<Dictionary<string, int>>(delegate
		{
			var occurrenceIdsByGuid = new Dictionary<string, int>();
			CSQLQuery query = CSQLQuery.ExecuteQuery("SELECT * FROM occurrence_guid");
			while (!query.EOF)
			{
				occurrenceIdsByGuid.Add(query.FieldGetStringByName("ifc_guid"), query.FieldGetIntByName("occurrence_id"));
				query.Skip();
			}
			return occurrenceIdsByGuid;
		});

		public ImportComponentLoader(ClassificationType classificationType, ISqlExecuter executer, IProject project, IItemPropertyMapperFactory itemPropertyMapperFactory)
		{
			this.executer = executer;
			this.project = project;
			this.itemPropertyMapperFactory = itemPropertyMapperFactory;
			// The classification lives on the occurrence's article, so the definition is taken
			// from the related article mapper rather than from the occurrence mapper itself.
			IItemPropertyMapper<Article> relatedMapper = Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Occurrence>().GetRelatedMapper((Occurrence o) => o.Article);
			classificationAttributeDefinition = relatedMapper.GetExtraRelatedPropertyDefinition<Article, ClassificationEntry>(classificationType);
		}

		public IEnumerable<int> GetExistingComponentIds(ComponentViewModel componentVM)
		{
			// Ids keep their first-seen order and are deduplicated. For instances mapped to 7, 7
			// and nothing, the result is just [7].
			List<int> existingIds = new List<int>();
			foreach (ComponentInstanceViewModel importInstance in componentVM.ImportInstances)
			{
				int? existingComponentId = GetExistingComponentId(importInstance.Instance);
				if (existingComponentId.HasValue && !existingIds.Contains(existingComponentId.Value))
				{
					existingIds.Add(existingComponentId.Value);
				}
			}
			return existingIds;
		}

		public int? GetExistingComponentId(IfcObject forObject)
		{
			// A GlobalId without an entry in the map yields null.
			if (occurrenceGuids.Value.ContainsKey((string)forObject.GlobalId))
			{
				return occurrenceGuids.Value[(string)forObject.GlobalId];
			}
			return null;
		}

		public IEnumerable<IImportComponent> GetByIds(IEnumerable<int> compIds, TdbImportConfiguration tdbImportConfiguration)
		{
			IItemPropertyMapper<Occurrence> occurrencePropertyMapper = itemPropertyMapperFactory.Get<Occurrence>();
			IDbItemMapper<Occurrence> occurrenceMapper = DbItemMapperManager.GetInstance<Occurrence>();
			// Runtime configurations are skipped, so their attributes are never loaded here.
			IEnumerable<TdbImportComponentConfiguration> componentConfigurations = from cc in tdbImportConfiguration.ComponentConfigurations
				where !cc.IsRuntimeConfiguration
				select cc;
			// Attribute ids that the occurrence mapper cannot resolve become null and are dropped
			// by IgnoreNulls. For ids "a" and "b" where only "a" is known, one definition remains.
			IEnumerable<AttributeDefinition> typeAttributes = (from cc in componentConfigurations
					select from ta in cc.TypeAttributes
						select ta.TdbAttribute).SelectMany((IEnumerable<string> tId) => tId).Select(delegate(string stringId)
				{
					AttributeDefinition attributeDefinition;
					return ((IItemPropertyMapper)occurrencePropertyMapper).TryGetPropertyRecursiveById(stringId, out attributeDefinition) ? attributeDefinition : null;
				}).IgnoreNulls();
			IEnumerable<AttributeDefinition> instanceAttributes = (from cc in componentConfigurations
					select from ta in cc.InstanceAttributes
						select ta.TdbAttribute).SelectMany((IEnumerable<string> tId) => tId).Select(delegate(string stringId)
				{
					AttributeDefinition attributeDefinition;
					return ((IItemPropertyMapper)occurrencePropertyMapper).TryGetPropertyRecursiveById(stringId, out attributeDefinition) ? attributeDefinition : null;
				}).IgnoreNulls();
			// The classification definition is always loaded, because each result reads it through
			// GetValue below. Ids named in several configurations are not merged and may appear
			// more than once.
			List<AttributeDefinition> attributesToLoad = new List<AttributeDefinition> { classificationAttributeDefinition };
			attributesToLoad.AddRange(typeAttributes);
			attributesToLoad.AddRange(instanceAttributes);
			// Filters occurrences to the given ids and materializes the results with ToList, so
			// the query runs once per call.
			return (from occurrence in new OccurrenceMapperBuilder(occurrenceMapper, executer, project).Filter((DbFilterBuilder<Occurrence> w) => w.Where((Occurrence o) => o.Id).In(compIds)).WithAttributes(attributesToLoad)
				.Get()
				select new ImportComponent(occurrence, (ClassificationEntry)occurrence.GetValue(classificationAttributeDefinition))).ToList();
		}

		public IEnumerable<IImportComponent> GetBySystemId(int id, TdbImportConfiguration tdbImportConfiguration)
		{
			IItemPropertyMapper<Occurrence> occurrencePropertyMapper = itemPropertyMapperFactory.Get<Occurrence>();
			IDbItemMapper<Occurrence> occurrenceMapper = DbItemMapperManager.GetInstance<Occurrence>();
			IEnumerable<TdbImportComponentConfiguration> componentConfigurations = from cc in tdbImportConfiguration.ComponentConfigurations
				where !cc.IsRuntimeConfiguration
				select cc;
			IEnumerable<AttributeDefinition> typeAttributes = (from cc in componentConfigurations
					select from ta in cc.TypeAttributes
						select ta.TdbAttribute).SelectMany((IEnumerable<string> tId) => tId).Select(delegate(string stringId)
				{
					AttributeDefinition attributeDefinition;
					return ((IItemPropertyMapper)occurrencePropertyMapper).TryGetPropertyRecursiveById(stringId, out attributeDefinition) ? attributeDefinition : null;
				}).IgnoreNulls();
			IEnumerable<AttributeDefinition> instanceAttributes = (from cc in componentConfigurations
					select from ta in cc.InstanceAttributes
						select ta.TdbAttribute).SelectMany((IEnumerable<string> tId) => tId).Select(delegate(string stringId)
				{
					AttributeDefinition attributeDefinition;
					return ((IItemPropertyMapper)occurrencePropertyMapper).TryGetPropertyRecursiveById(stringId, out attributeDefinition) ? attributeDefinition : null;
				}).IgnoreNulls();
			List<AttributeDefinition> attributesToLoad = new List<AttributeDefinition> { classificationAttributeDefinition };
			attributesToLoad.AddRange(typeAttributes);
			attributesToLoad.AddRange(instanceAttributes);
			// A System carrying only the id supplies the occurrence filter. Unlike GetByIds, the
			// result is not materialized, so each enumeration runs the database query again.
			return from occurrence in new OccurrenceMapperBuilder(occurrenceMapper, executer, project).Filter(new Domain.System
				{
					Id = id
				}.OccurrencesFilter).WithAttributes(attributesToLoad)
				.Get()
				select new ImportComponent(occurrence, (ClassificationEntry)occurrence.GetValue(classificationAttributeDefinition));
		}
	}
}
