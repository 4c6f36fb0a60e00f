/*
 * Collects files that have no classification across article, occurrence, offered-article, project
 * and system files, covering only the kinds the user's rights allow. For each allowed kind it
 * builds a SQL filter that leaves out file ids present in that kind's classification map table. It
 * then queries that kind's mapper builder and appends the results. Builders and property mappers
 * are held per file type, and the mappers are fetched once, at construction.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;

namespace Domain.Services.File
{
	public class UncategorizedFilesService : IUncategorizedFilesService
	{
		/// <summary>
		/// Its rights values decide which file kinds are queried; a value of 3 or lower counts as
		/// allowed in every check below.
		/// </summary>
		private readonly IUserPermission userPermission;
		private readonly IDbItemMapperBuilder<ArticleFile> articleFileBuilder;
		private readonly IDbItemMapperBuilder<OccurrenceFile> occurrenceFileBuilder;
		private readonly IDbItemMapperBuilder<ProductFile> productFileBuilder;
		private readonly IDbItemMapperBuilder<ProjectFile> projectFileBuilder;
		private readonly IDbItemMapperBuilder<SystemFile> systemFileBuilder;
		private readonly IItemPropertyMapper articleFilePropertyMapper;
		private readonly IItemPropertyMapper occurrenceFilePropertyMapper;
		private readonly IItemPropertyMapper productFilePropertyMapper;
		private readonly IItemPropertyMapper projectFilePropertyMapper;
		private readonly IItemPropertyMapper systemFilePropertyMapper;

		public UncategorizedFilesService(
			IUserPermission userPermission, IDbItemMapperBuilder<ArticleFile> articleFileBuilder,
			IDbItemMapperBuilder<OccurrenceFile> occurrenceFileBuilder,
			IDbItemMapperBuilder<ProductFile> productFileBuilder,
			IDbItemMapperBuilder<ProjectFile> projectFileBuilder,
			IDbItemMapperBuilder<SystemFile> systemFileBuilder, IItemPropertyMapperFactory itemPropertyMapperFactory)
		{
			this.userPermission = userPermission;
			this.articleFileBuilder = articleFileBuilder;
			this.occurrenceFileBuilder = occurrenceFileBuilder;
			this.productFileBuilder = productFileBuilder;
			this.projectFileBuilder = projectFileBuilder;
			this.systemFileBuilder = systemFileBuilder;
			
			articleFilePropertyMapper = itemPropertyMapperFactory.Get(typeof(ArticleFile));
			occurrenceFilePropertyMapper = itemPropertyMapperFactory.Get(typeof(OccurrenceFile));
			productFilePropertyMapper = itemPropertyMapperFactory.Get(typeof(ProductFile));
			projectFilePropertyMapper = itemPropertyMapperFactory.Get(typeof(ProjectFile));
			systemFilePropertyMapper = itemPropertyMapperFactory.Get(typeof(SystemFile));
		}

		public IList<Domain.File> GetAllUnCategorizedFiles(IList<AttributeDefinition> attributesDefinitionsToLoad)
		{
			// Starting from an empty list means a user who passes no rights check gets an empty
			// list back, not null.
			IEnumerable<Domain.File> all = new List<Domain.File>();

			// Results always come in this order: article, occurrence, offered_article, project,
			// system. Example: EquipmentRights 5, TenderRights 2, RoomRights 5 and SystemRights 5
			// return only the offered_article files.
			if (userPermission.EquipmentRights <= 3)
			{
				all = all.Concat(GetFiles("article", articleFileBuilder, articleFilePropertyMapper, attributesDefinitionsToLoad));
				all = all.Concat(GetFiles("occurrence", occurrenceFileBuilder, occurrenceFilePropertyMapper, attributesDefinitionsToLoad));
			}
			// Product files pass on either equipment or tender rights, so a user with tender
			// rights alone still sees them.
			if (userPermission.EquipmentRights <= 3 || userPermission.TenderRights <= 3)
			{
				all = all.Concat(GetFiles("offered_article", productFileBuilder, productFilePropertyMapper, attributesDefinitionsToLoad));
			}
			// Project files are included if any one of room, system or equipment rights is 3 or
			// lower; SystemRights is cast to int for the comparison.
			if ( userPermission.RoomRights <= 3 || (int)userPermission.SystemRights <= 3 || userPermission.EquipmentRights <= 3)
			{
				all = all.Concat(GetFiles("project", projectFileBuilder, projectFilePropertyMapper, attributesDefinitionsToLoad));
			}
			if ( (int)userPermission.SystemRights <= 3)
			{
				all = all.Concat(GetFiles("system", systemFileBuilder, systemFilePropertyMapper, attributesDefinitionsToLoad));
			}

			// Each GetFiles call is made when its Concat line runs, not deferred; ToList gathers
			// the combined results into one list.
			return all.ToList();
		}

		/// <summary>
		/// entityType is the table prefix: "project" gives a filter on
		/// project_file_classification_map. A null attribute list means no extra properties are
		/// requested, and no exception is thrown.
		/// </summary>
		private static IList<TFile> GetFiles<TFile>(string entityType, IDbItemMapperBuilder<TFile> builder, IItemPropertyMapper mapper, IList<AttributeDefinition> attributesDefinitionsToLoad)
			where TFile : DbParametricItem, new()
		{
			IEnumerable<AttributeDefinition> prop = Enumerable.Empty<AttributeDefinition>();
			if (attributesDefinitionsToLoad != null)
			{
				// Each definition is mapped by its StringId to the matching property of this file
				// type.
				prop = attributesDefinitionsToLoad.Select(def => mapper.GetPropertyRecursiveById(def.StringId)).ToList();
			}

			var f = GetFilesFilterForTableWithoutClassification(entityType);
			return builder.GetItems(prop.ToList(), f);
		}

		private static DbFilter GetFilesFilterForTableWithoutClassification(string entityName)
		{
			// This keeps only the rows whose fileid has no entry in the kind's map table, which
			// are the files never classified for that kind.
			return new DbFilter("fileid NOT IN (SELECT fileid from " + entityName + "_file_classification_map)");
		}
	}
}
