/*
 * Supplies the option lists for article level mappers from the item cache. Each getter queries the
 * cache again on every access and returns a materialized list.
 */
using System.Collections.Generic;
using System.Linq;

using Infrastructure;
using Infrastructure.Extensions;
using Domain.Services;

namespace Domain
{
	public class ArticleLevelPropertyMapperSettings : IArticleLevelPropertyMapperSettings, IArticleLevelDisplayablePropertyMapperSettings
	{
		private readonly IItemCache itemCache;

		public ArticleLevelPropertyMapperSettings(IItemCache itemCache)
		{
			this.itemCache = itemCache;
		}

		public IEnumerable<ArticleViewFilterType> ArticleViewFilters
		{
			get
			{
				return this.itemCache.Items<ArticleViewFilterType>().AsList();
			}
		}


		public IEnumerable<ClassificationType> ClassificationTypes
		{
			get
			{
				// Keeps only item classifications and leaves out status types.
				return this.itemCache.Items<ClassificationType>().Where(t => t.IsItemClassification && !t.IsStatus).ToList();
			}
		}

		public IEnumerable<ArticleGroupName> ArticleGroupNames
		{
			get
			{
				return this.itemCache.Items<ArticleGroupName>().AsList();
			}
		}

		public IEnumerable<SubArticleCategory> SubArticleCategories
		{
			get
			{
				return this.itemCache.Items<SubArticleCategory>().AsList();
			}
		}

		public IEnumerable<Responsibility> Responsibilities
		{
			get
			{
				return this.itemCache.Items<Responsibility>().ToList();
			}
		}


	}
}
