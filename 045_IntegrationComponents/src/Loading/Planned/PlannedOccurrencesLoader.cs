/*
 * Loads planned occurrences from the database and wraps each one in a PlannedOccurrenceContainer
 * holding its ids, key value, label and quantity. The public entry points (by system, by article,
 * all, by keys and by ids) each build a DbFilter and hand it to the private LoadOccurrences. That
 * method adds the optional model name filter, asks for the configured attributes plus the article
 * and responsibility properties, includes room and article, and runs the query.
 * AdditionalAttributes is the one mutable piece of state, and every later load reads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Property;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Syntax;
using Integration.Components.Concepts;
using Integration.Concepts;

namespace Integration.Components.Loading.Planned {
	using Occurrence = Domain.Occurrence;
	using Article = Domain.Article;

	/// <summary>
	/// Command is able to load occurrences from database using filter
	/// </summary>
	public class PlannedOccurrencesLoader : IPlannedOccurrencesLoader<PlannedOccurrenceContainer>, ICanLoadOccurrencesByFilter {
		private readonly IItemPropertyMapper<Occurrence> mapper;
		private readonly IAttributeConfigurationExtended config;
		private readonly IModelNameFilter modelNameFilterFactory;
		private readonly ISqlExecuter executer;
		private readonly IProject project;
		/// <summary>
		/// Stays null until AdditionalAttributes is assigned; the getter treats null as an empty
		/// set.
		/// </summary>
		private IList<AttributeDefinition> additionalAttributes;

		public PlannedOccurrencesLoader(IAttributeConfigurationExtended config, IModelNameFilter modelNameFilterFactory, ISqlExecuter executer,
										IItemPropertyMapper<Occurrence> occurrencePropertyMapper, IProject project) {
			// Both key definitions are checked here so that every loading method can read
			// GaltenixAttributeKeyDefinition without a null check.
			if (config.KeyAttributeDefinition == null || config.GaltenixAttributeKeyDefinition == null) {
				throw new ApplicationException("The \"Occurrence <-> Revit Instance\" configuration is not valid. The key attribute is not defined.");
			}
			this.config = config;
			this.modelNameFilterFactory = modelNameFilterFactory;
			mapper = occurrencePropertyMapper;
			this.executer = executer;
			this.project = project;
		}

		/// <summary>
		/// Write-only from outside because the getter is private. The setter copies the value into
		/// a new list, so later changes to the caller's sequence are not seen, and a null value
		/// becomes an empty list.
		/// </summary>
		public IEnumerable<AttributeDefinition> AdditionalAttributes {
			private get {
				return additionalAttributes ?? Enumerable.Empty<AttributeDefinition>();
			}
			set {
				additionalAttributes = (value ?? Enumerable.Empty<AttributeDefinition>()).ToList();
			}
		}

		/// <summary>
		/// Iterator that is rebuilt on each enumeration. It yields the article's Id database
		/// property first, then the base properties of the article's Responsibility mapper.
		/// </summary>
		private IEnumerable<AttributeDefinition> DefaultArticleAttbs {
			get {
				IRuntimeItemPropertyMapper<Article> relatedMapper = mapper.GetRelatedMapper(x => x.Article);
				yield return relatedMapper.GetDbProperty(x => x.Id);

				foreach (AttributeDefinition attributeDefinition in relatedMapper.GetRelatedMapper(x => x.Responsibility).GetBaseProperties()) {
					yield return attributeDefinition;
				}
			}
		}

		/// <summary>
		/// Loads occurrences in given system
		/// </summary>
		public IEnumerable<PlannedOccurrenceContainer> GetFromSystem(PlannedSystemExtId systemId) {
			DbAttributeDefinition dbKeyAttribute = config.GaltenixAttributeKeyDefinition;
			// A temporary System holding only the id is created just to obtain its
			// OccurrencesFilter.
			DbFilter filter = new Domain.System { Id = systemId }.OccurrencesFilter;

			return LoadOccurrences(filter).Select(occurrence => Convert(occurrence, dbKeyAttribute));
		}

		/// <summary>
		/// Loads occurrences of given item
		/// </summary>
		public IEnumerable<PlannedOccurrenceContainer> GetFromItem(PlannedArticleExtId itemId) {
			DbAttributeDefinition dbKeyAttribute = config.GaltenixAttributeKeyDefinition;
			// Matches occurrences whose Article reference equals the given article id.
			DbFilter filter = DbFilter.For<Occurrence>(f => f.Where(o => o.Article).IsEqualTo(itemId));

			return LoadOccurrences(filter).Select(x => Convert(x, dbKeyAttribute));
		}

		/// <summary>
		/// Loads all occurrences
		/// </summary>
		public IEnumerable<PlannedOccurrenceContainer> GetAll() {
			DbAttributeDefinition dbKeyAttribute = config.GaltenixAttributeKeyDefinition;
			return LoadOccurrences(DbFilter.Empty).Select(x => Convert(x, dbKeyAttribute));
		}

		/// <summary>
		/// Explicit interface member that returns the raw Occurrence entities without converting
		/// them to containers.
		/// </summary>
		IEnumerable<Occurrence> ICanLoadOccurrencesByFilter.LoadOccurrences(DbFilter filter) {
			return LoadOccurrences(filter);
		}

		private IEnumerable<Occurrence> LoadOccurrences(DbFilter filter) {
			OccurrenceMapperBuilder loader =
				new OccurrenceMapperBuilder(DbItemMapperManager.GetInstance<Occurrence>(), executer, project);

			// The model name filter is optional. When one exists it is ANDed with the caller's
			// filter, and otherwise the caller's filter is used alone. For example, GetAll with a
			// model filter present becomes And(modelFilter, DbFilter.Empty).
			DbFilter query = modelNameFilterFactory.CreateModelNameFilter(allowEmpty: true).Take(x => DbFilter.And(x.ModelFilter, filter)).Else(() => filter);
			// Union drops attributes that appear both in AdditionalAttributes and in the
			// configured Galtenix attributes.
			return loader
				.Filter(query)
				.WithAttributes(AdditionalAttributes.Union(config.AllGaltenixDbAttributes))
				.WithAttributes(DefaultArticleAttbs)
				.Including(o => o.Room)
				.Including(o => o.Article)
				.Get();
		}

		/// <summary>
		/// Loads occurrences by its keys
		/// </summary>
		public IEnumerable<PlannedOccurrenceContainer> LoadByKeys(IEnumerable<ModelledInstanceKey> keys) {
			// Keys are filtered by null, then made distinct, then checked for being non-empty and
			// for whether the key attribute can hold their value. Keys that fail are dropped
			// silently, and CanAssignData's message is discarded.
			DbAttributeDefinition dbKeyAttribute = config.GaltenixAttributeKeyDefinition;

			// Filter unique and valid keys
			List<ModelledInstanceKey> actualKeys =
				keys.Where(x => x != null)
					.Distinct()
					.Where(key => !key.IsEmpty)
					.Where(key => { string s; return dbKeyAttribute.CanAssignData(key.Value, out s); })
					.ToList();

			// When no usable key is left, the method returns an empty result and never queries the
			// database.
			if (!actualKeys.Any()) {
				return Enumerable.Empty<PlannedOccurrenceContainer>();
			}

			// Load all occurrences with one database call
			DbFilter filter = DbFilter.In(dbKeyAttribute, actualKeys.Select(key => key.Value));
			return LoadOccurrences(filter).Select(occurrence => Convert(occurrence, dbKeyAttribute));
		}

		public IEnumerable<PlannedOccurrenceContainer> FetchByExtIds(IEnumerable<PlannedOccurrenceExtId> extIDs) {
			DbAttributeDefinition keyAttribute = config.GaltenixAttributeKeyDefinition;
			// Ids are validated and filtered against the occurrence Id column, but each result's
			// key is still read from the Galtenix key attribute.
			DbAttributeDefinition idAttribute = mapper.GetDbProperty(o => o.Id);

			// Filter unique and valid keys
			List<PlannedOccurrenceExtId> actualIds =
				extIDs.Where(id => id != null)
					.Distinct()
					.Where(id => !id.IsEmpty())
					.Where(id => { string s; return idAttribute.CanAssignData(id.Value, out s); })
					.ToList();

			// Same early exit as LoadByKeys: with no valid ids, nothing is loaded.
			if (!actualIds.Any()) {
				return Enumerable.Empty<PlannedOccurrenceContainer>();
			}

			// Load all occurrences with one database call
			DbFilter filter = DbFilter.In(idAttribute, actualIds.Select(id => id.Value));
			return LoadOccurrences(filter).Select(occurrence => Convert(occurrence, keyAttribute));
		}

		/// <summary>
		/// The ext id is the occurrence Id converted to a string. The key is the value of the given
		/// key attribute read from the occurrence's loaded attributes.
		/// </summary>
		private static PlannedOccurrenceContainer Convert(Occurrence occurrence, DbAttributeDefinition dbKeyAttribute) {
			return new PlannedOccurrenceContainer(occurrence,
				 (PlannedOccurrenceExtId)System.Convert.ToString(occurrence.Id),
				 occurrence.ArticleId,
				 occurrence.RoomId,
				 occurrence.PrimarySystemId,
				 new PlannedOccurrenceKey(occurrence.GetAttribute(dbKeyAttribute).Value),
				 occurrence.Label, occurrence.Quantity);
		}
	}
}
