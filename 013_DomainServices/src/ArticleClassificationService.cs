/*
 * Reads and writes classification links for occurrences and articles, and builds systems around
 * occurrences. The lookup methods run scalar SQL through the executer and return 0 when no row
 * matches. The two create methods first insert occurrence_classification rows. They then either
 * create a system for the current project, or attach the occurrence to the existing system of a
 * system component and record that system as its primary one. Article classification goes through
 * the ORM instead: the article is loaded with a single classification property and is saved only
 * when that property must change.
 */
using System;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM.Property;
using Infrastructure.ORM.Property.Mapper;
using Languages;

namespace Domain.Services {
	public class ArticleClassificationService : IArticleClassificationService {
		private readonly ISqlExecuter executer;
		private readonly IProjectService project;
		private readonly IItemPropertyMapper<Article> articleMapper;
		private readonly DbItemBuilder<Article> articleMapperBuilder;
		private readonly DbItemPersisterBase<Article> dbArticlePersister;

		public ArticleClassificationService(ISqlExecuter executer, IProjectService project, IItemPropertyMapper<Article> articleMapper, 
			DbItemBuilder<Article> articleMapperBuilder, DbItemPersisterBase<Article> dbArticlePersister) {
			this.executer = executer;
			this.project = project;
			this.articleMapper = articleMapper;
			this.articleMapperBuilder = articleMapperBuilder;
			this.dbArticlePersister = dbArticlePersister;
		}

		/// <summary>
		/// Finds an occurrence with the given run number whose article carries the system entry and
		/// whose own classification carries the location entry.
		/// </summary>
		public int GetSystemComponentId(int systemCodeId, int locationCodeId, string runNo) {
			var id = executer.ExecuteScalar<int?>(
			   @"SELECT o.occurrence_id FROM occurrence as o
            JOIN article as a on o.article_id = a.article_id
            JOIN article_classification as ac on a.article_id = ac.article_id
            JOIN occurrence_classification oc ON o.occurrence_id = oc.occurrence_id
            where o.run_no=:runNo  AND ac.classification_entry_id=:systemCode AND oc.classification_entry_id=:locationCode",
			   new ParamDictionary { { "locationCode", locationCodeId }, { "systemCode", systemCodeId }, { "runNo", runNo } });

			// A null scalar, meaning no matching row, becomes 0. The other lookups below do the
			// same.
			return id == null ? 0 : id.Value;
		}

		public int GetClassificationEntryIdByCode(int type, string code) {
			var id = executer.ExecuteScalar<int?>(
				@"SELECT id FROM classification_entry WHERE type_id=:type AND code=:code",
				new ParamDictionary { { "code", code }, { "type", type } });

			return id == null ? 0 : id.Value;
		}

		public int GetComponentIdByClassification(string classification) {
			var id = executer.ExecuteScalar<int?>(
				@"SELECT occurrence_id FROM occurrence
            WHERE classification_number=:classification",
			   new ParamDictionary { { "classification", classification } });

			return id == null ? 0 : id.Value;
		}

		/// <summary>
		/// The system classification is always added, and the location classification is added only
		/// when addLocation is set. The new system gets this occurrence as its base_occurrence_id.
		/// Its returned id is not used here, so the occurrence is not put into
		/// system_occurrence_map or primary_system.
		/// </summary>
		public void CreateSystemFromOccurrence(Occurrence occurrence, int systemClassificationEntryId, int systemClassificationTypeId, 
			string systemClassificationName, int locationClassificationEntryId, int locationClassificationTypeId, bool addLocation) {

			AddOccurenceClassification(occurrence.Id, systemClassificationEntryId, systemClassificationTypeId);

			if (addLocation) {
				AddOccurenceClassification(occurrence.Id, locationClassificationEntryId, locationClassificationTypeId);
			}

			CreateSystem(occurrence.Id, systemClassificationName);
		}

		public void CreateComponentFromOccurence(Occurrence occurrence, int classificationEntryId, int classificationTypeId, int systemComponentId) {
			AddOccurenceClassification(occurrence.Id, classificationEntryId, classificationTypeId);

			// When no system has the component as its base, one is created on the fly with the
			// localized LANG_SYSTEM name. For example, component 42 with no system row leads to
			// CreateSystem(42, ...), and the new id is used below.
			var systemId = GetSystemIdOfSystemComponent(systemComponentId) ?? CreateSystem(systemComponentId, Languages.Language.GetLang("LANG_SYSTEM"));

			// Both calls are plain INSERTs with no existence check before them. The occurrence
			// becomes a member of the system and also has that system as its primary system.
			AddToSystem(occurrence.Id, systemId);
			SetPrimarySystem(occurrence.Id, systemId);
		}


		public string GetClassificationEntryNameById(int systemId) {
			return executer.ExecuteScalar<string>("SELECT name FROM classification_entry WHERE id=:systemId",
				new ParamDictionary { { "systemId", systemId } });
		}

		/// <summary>
		/// Trailing whitespace is trimmed from the name. The level is given both as an id and as a
		/// stub object carrying only that id. articleId is read back after Save whether or not Save
		/// succeeded.
		/// </summary>
		public bool CreateArticleForComponent(string name, int levelId, out int articleId) {
			var article = new Article {
				Name = name.TrimEnd(),
				ArticleLevelId = levelId,
				Level = new ArticleLevel {
					Id = levelId
				}
			};
			bool success = dbArticlePersister.Save(article);
			articleId = article.Id;
			return success;
		}

		public void AddOccurenceClassification(int occurenceId, int classificationEntryId, int classificationTypeId) {
			executer.ExecuteNonQuery(
				@"INSERT INTO occurrence_classification(occurrence_id, classification_entry_id, classification_type_id)
                            VALUES (:id, :classificationEntryId, :classificationTypeId)",
				new ParamDictionary {
					{"id", occurenceId},
					{"classificationEntryId", classificationEntryId},
					{"classificationTypeId", classificationTypeId}});
		}

		/// <summary>
		/// The article is loaded with only the property for this classification type. Save runs
		/// only when the stored entry is absent or differs from the requested one. For example,
		/// stored entry 7 with requested 7 does nothing, while requested 9 replaces it with a stub
		/// entry holding id 9 and the type.
		/// </summary>
		public void AddArticleClassification(int articleId, int systemClassificationId, int systemClassificationTypeId, bool checkForClassification) {
			var systemClassificationTypeDef = articleMapper.GetExtraRelatedPropertyDefinition<ClassificationEntry>(new ClassificationType { Id = systemClassificationTypeId });
			var article = articleMapperBuilder.GetItem(articleId, new[] { systemClassificationTypeDef });

			var systemClassification = (ClassificationEntry)article.GetValue(systemClassificationTypeDef);

			if (systemClassification == null || systemClassification.Id != systemClassificationId) {
				var newSystemClassification = new ClassificationEntry {
					Id = systemClassificationId,
					ClassificationType = new ClassificationType { Id = systemClassificationTypeId }
				};
				article.SetValue(systemClassificationTypeDef, newSystemClassification);

				dbArticlePersister.Save(article);
			}
		}

		/// <summary>
		/// Removes every article_classification row of the type for this article directly in SQL,
		/// bypassing the ORM persister.
		/// </summary>
		public void RemoveArticleClassificationOfType(int articleId, int systemClassificationTypeId) {
			executer.ExecuteNonQuery("DELETE FROM article_classification WHERE article_id=:articleId AND classification_type_id=:systemClassificationTypeId",
				new ParamDictionary { { "systemClassificationTypeId", systemClassificationTypeId }, { "articleId", articleId } });
		}

		private void SetPrimarySystem(int occurrenceId, int systemId) {
			executer.ExecuteNonQuery(@"INSERT INTO primary_system(system_id, occurrence_id)
                         VALUES (:system_id, :occurrence_id);",
				new ParamDictionary { { "system_id", systemId }, { "occurrence_id", occurrenceId } });
		}

		/// <summary>
		/// Returns null when no system row has this occurrence as its base, which makes the caller
		/// use the ?? fallback.
		/// </summary>
		private int? GetSystemIdOfSystemComponent(int systemComponentId) {
			int? value = executer.ExecuteScalar<int?>(
				@"SELECT id FROM system WHERE base_occurrence_id=:systemComponentId",
				new ParamDictionary { { "systemComponentId", systemComponentId } });
			return value;
		}

		private void AddToSystem(int occurrenceId, int systemId) {
			executer.ExecuteNonQuery(
				@"INSERT INTO system_occurrence_map(system_id, occurrence_id)
                         VALUES (:system_id, :occurrence_id);",
				new ParamDictionary { { "system_id", systemId }, { "occurrence_id", occurrenceId } });
		}

		/// <summary>
		/// The RETURNING clause makes the insert yield the generated id as the scalar result. The
		/// project id is taken from whichever project is current at call time.
		/// </summary>
		private int CreateSystem(int systemComponentId, string name) {
			int systemId = executer.ExecuteScalar<int>(
				@"INSERT INTO system(base_occurrence_id, project_id, name)
                         VALUES (:base_occurrence_id, :project_id, :name)
                         RETURNING id;",
				new ParamDictionary {{"base_occurrence_id", systemComponentId},{"project_id", project.GetCurrentProject().Id},{"name", name}});

			return systemId;
		}

	}
}
