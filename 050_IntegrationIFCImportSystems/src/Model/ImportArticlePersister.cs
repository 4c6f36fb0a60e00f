/*
 * Creates and saves new articles during import and gives each one a shared article level and
 * classification relations. The level is looked up or created once, on the first ImportArticle
 * call, and is then cached in the instance so later calls reuse it without querying. Each new
 * article, and any new level, is reported to the logger passed in.
 */
using System.Linq;
using Domain;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Frontend.Infrastructure;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Persistence;
using Languages;
using Torvoza.Galtenix.ORM;
using Infrastructure.ORM.Property.Mapper;

namespace Integration.IFCImport.Systems.Model
{
	public class ImportArticlePersister : IImportArticlePersister
	{
		private const string articleFuncNumber = "XX";

		private const string articleFuncName = "Temp";

		private readonly DbRelationAttributeDefinition<ClassificationEntry> classificationAttributeDefinition;

		private readonly DbRelationAttributeDefinition<ClassificationEntry> systemClassificationAttributeDefinition;

		private ArticleLevel articleLevel;

		/// <summary>
		/// Both relation definitions are resolved once here from the article property mapper, one
		/// for each classification type, and are reused for every article saved.
		/// </summary>
		public ImportArticlePersister(ClassificationType classificationType, ClassificationType systemClassificationType)
		{
			classificationAttributeDefinition = ((IItemPropertyMapper)Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Article>()).GetExtraRelatedPropertyDefinition<ClassificationEntry>(classificationType);
			systemClassificationAttributeDefinition = ((IItemPropertyMapper)Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Article>()).GetExtraRelatedPropertyDefinition<ClassificationEntry>(systemClassificationType);
		}

		public Article ImportArticle(string name, ClassificationEntry classification, ClassificationEntry systemClassification, IImportArticlePersisterLogger logger)
		{
			// This must run before the article is built, because the article's Level is taken from
			// the cached field.
			EnsureArticleFunctionExists(logger);
			Article article = new Article
			{
				Name = name,
				Level = articleLevel
			};
			// A null classification leaves that relation unset, while the system classification is
			// set regardless.
			if (classification != null)
			{
				article.SetValue(classificationAttributeDefinition, classification);
			}
			article.SetValue(systemClassificationAttributeDefinition, systemClassification);
			new DbItemPersister<Article>().Save(article);
			logger.NewArticleAdded(article);
			return article;
		}

		private void EnsureArticleFunctionExists(IImportArticlePersisterLogger logger)
		{
			if (this.articleLevel != null)
			{
				return;
			}
			// Looks for a top-level level (no parent) numbered "XX". A new one is saved and logged
			// only when none exists.
			ArticleLevel articleLevel = (from w in new DbItemMapperBuilder<ArticleLevel>().Filter((DbFilterBuilder<ArticleLevel> w) => w.Where((ArticleLevel a) => a.Number).IsEqualTo("XX").And((ArticleLevel a) => a.ParentId)
					.IsNull())
				.Get()
				select w).FirstOrDefault();
			if (articleLevel == null)
			{
				articleLevel = new ArticleLevel
				{
					Name = "Temp",
					Number = "XX"
				};
				new DbItemPersister<ArticleLevel>().Save(articleLevel);
				logger.NewArticleLevelAdded(articleLevel);
			}
			this.articleLevel = articleLevel;
		}
	}
}
