/*
 * Supplies the article property mapper with lookup lists and settings. Most of them are read from
 * the item cache on every access, with no caching here. The class also exposes the current
 * project, the user's writable responsibilities, a preference flag and window caches. It offers
 * two queries that depend on the current article selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.CompositeAttributes;
using Domain.DynGui;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Filter;
using Infrastructure.Preferences;

namespace Domain.Services {
	public class ArticlePropertyMapperSettings : IArticlePropertyMapperSettings, IArticleDisplayablePropertyMapperSettings {
		private readonly Func<IProject> getProject;
		private readonly Lazy<IDbItemBuilderFactory> itemMapperBuilderFactory;
		private readonly IUserResponsibilities userResponsibilities;
		private readonly IItemCache itemCache;
		private readonly IDbPreferenceService preferenceService;
		private readonly IWindowCacheProvider windowCacheProvider;
		private readonly IClassificationService classificationService;

		public ArticlePropertyMapperSettings(Func<IProject> getProject, Lazy<IDbItemBuilderFactory> itemMapperBuilderFactory, 
			IUserResponsibilities userResponsibilities, IItemCache itemCache, IDbPreferenceService preferenceService, IWindowCacheProvider windowCacheProvider,
			IClassificationService classificationService, IClassificationDepthHelper classificationDepthHelper) {

			this.classificationService = classificationService;
			ClassificationDepthHelper = classificationDepthHelper;
			this.getProject = getProject;
			this.itemMapperBuilderFactory = itemMapperBuilderFactory;
			this.userResponsibilities = userResponsibilities;
			this.itemCache = itemCache;
			this.preferenceService = preferenceService;
			this.windowCacheProvider = windowCacheProvider;
		}

		/// <summary>
		/// The project is resolved through the delegate on each access, so it follows whichever
		/// project is current.
		/// </summary>
		public IProject Project => getProject();

		/// <summary>
		/// Yields the first cached type flagged as number-giving, or null when none is flagged.
		/// </summary>
		public ClassificationType NumberGivingClassification {
			get { return itemCache.Items<ClassificationType>().FirstOrDefault(x => x.IsItemNumberGivingClassification); }
		}

		/// <summary>
		/// Item classification types are split into non-status types here and status types below.
		/// Each access builds a new list.
		/// </summary>
		public IEnumerable<ClassificationType> ClassificationTypes {
			get { return itemCache.Items<ClassificationType>().Where(t => t.IsItemClassification && !t.IsStatus).ToList(); }
		}

		public IClassificationDepthHelper ClassificationDepthHelper { get; }

		public IEnumerable<ClassificationType> StatusTypes {
			get { return itemCache.Items<ClassificationType>().Where(t => t.IsItemClassification && t.IsStatus).ToList(); }
		}

		/// <summary>
		/// Cached responsibilities are matched by Code against the user's writable names. An empty
		/// name allows writing articles that have no responsibility, and it appears as a leading
		/// null entry. For example, the names {"", "EL"} give [null, EL].
		/// </summary>
		public IEnumerable<Responsibility> WritableResponsibilitiesForCurrentUser {
			get {
				var writableResponsibilityNames = userResponsibilities.WritableResponsibilitiesForArticles;
				var responsibilities = itemCache.Items<Responsibility>().Where(r => writableResponsibilityNames.Contains(r.Code)).ToList();
				if (writableResponsibilityNames.Contains(string.Empty)) {
					responsibilities.Insert(0, null);
				}
				return responsibilities;
			}
		}

		public IEnumerable<BudgetGroup> BudgetGroups {
			get { return itemCache.Items<BudgetGroup>().ToList(); }
		}

		/// <summary>
		/// Reads the article-show-nkkn preference, passing false as the default.
		/// </summary>
		public bool ShowNkknProperties => preferenceService.GetPreference("article-show-nkkn", false);

		public IEnumerable<NkknGroup> NkknGroups {
			get { return itemCache.Items<NkknGroup>().ToList(); }
		}

		public WindowCache ArticleSpecificationCache => windowCacheProvider.ArticleTypeWindowCache;

		public WindowCache OccurrenceSpecificationCache => windowCacheProvider.ArticleInstanceWindowCache;

		/// <summary>
		/// Group names are ordered by Position, unlike the unordered cache view used by the
		/// locator.
		/// </summary>
		public IEnumerable<ArticleGroupName> ArticleGroupNames {
			get { return itemCache.Items<ArticleGroupName>().OrderBy(x => x.Position).ToList(); }
		}

		public IEnumerable<SubArticleCategory> SubArticleCategories {
			get { return itemCache.Items<SubArticleCategory>().ToList(); }
		}

		public IEnumerable<TenderGroup> TenderGroups {
			// Only groups of type T or S are kept. The result is not materialized, so it is
			// filtered again on each enumeration.
			get { return itemCache.Items<TenderGroup>().Where(g => g.Type == "T" || g.Type == "S"); }
		}

		/// <summary>
		/// Keeps composite attributes whose target type technically equals the name mapped for
		/// Article, ordered by Position.
		/// </summary>
		public IEnumerable<CompositeAttribute> CompositeAttributes {
			get {
				return
					itemCache.Items<CompositeAttribute>()
						.Where(
							compositeAttribute => compositeAttribute.TargetType.TechnicalEquals(Domain.NameToTypeMapping.GetNameForType<Article>()))
						.OrderBy(compositeAttribute => compositeAttribute.Position).ToList();
			}
		}

		/// <summary>
		/// Default products are queried only when exactly one non-null article is selected.
		/// Otherwise the result is empty. Converting to an array avoids enumerating the input
		/// twice. For example, [null, A] queries A's defaults, while [A, B] gives an empty result.
		/// </summary>
		public IEnumerable<ArticleDefaultProduct> GetDefaultProductOptions(IEnumerable<Article> articles) {
			var selectedArticles = articles as Article[] ?? articles.ToArray();
			if (selectedArticles.IgnoreNulls().Count() != 1) {
				return Enumerable.Empty<ArticleDefaultProduct>();
			}

			var selectedArticle = selectedArticles.IgnoreNulls().First();

			return itemMapperBuilderFactory.Value.Get<ArticleDefaultProduct>().Filter(f => f.Where(p => p.ArticleId).IsEqualTo(selectedArticle.Id)).Get().ToList();
		}

		/// <summary>
		/// Available entries come from the classification service at Edit permission level.
		/// </summary>
		public IEnumerable<ClassificationEntry> GetAvailableClassificationEntries(IEnumerable<Article> selectedArticles, ClassificationType classificationType) {
			return classificationService.GetAvailableClassificationEntriesForResponsibility(selectedArticles, classificationType, PermissionLevel.Edit).AsList();
		}
	}
}
