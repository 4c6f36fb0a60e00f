/*
 * Shows each cached SubArticleCategory as an extra command property on articles and saves the
 * values set through those properties. GetSubCategoryDefinitions builds one attribute definition
 * per category on its first call and returns the same list on later calls. A category without an
 * ArticleLevel gets a plain command attribute. A category with a level also gets a drop-down of
 * the articles that match that level's placeable-in-room filter. Every definition's setter is
 * redirected to SetSubAsProperty.SetValue, and Save persists through the same SetSubAsProperty
 * instance.
 */
using System.Collections.Generic;
using Domain;
using Domain.Services;
using Frontend.Controls.WPF.Property;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.ORM;
using SYVARO.Articles.Commands;
using Article = Domain.Article;
using ArticleLevel = Domain.ArticleLevel;

namespace SYVARO.Articles.Services
{
	public class SubsAsProperties
	{
		private readonly Desktop.Common.Notification.Mediator scope;
		private readonly DbParametricItemDisplayablePropertiesProvider<Article> provider;
		/// <summary>
		/// Null until the first GetSubCategoryDefinitions call, then kept for the lifetime of this
		/// object.
		/// </summary>
		private List<KeyValuePair<SubArticleCategory, AttributeDefinition>> subArticleCategoryDefs;
		private readonly SetSubAsProperty setSubAsProperty;

		public SubsAsProperties(Desktop.Common.Notification.Mediator scope, DbParametricItemDisplayablePropertiesProvider<Article> provider)
		{
			this.setSubAsProperty = new SetSubAsProperty(new ArticleMapper(), new SqlExecuter());
			this.scope = scope;
			this.provider = provider;
		}

		public void Save(Article article)
		{
			this.setSubAsProperty.Save(article);
		}

		public IEnumerable<KeyValuePair<SubArticleCategory, AttributeDefinition>> GetSubCategoryDefinitions(
			ItemPropertyMapper<Article> mapper
		)
		{
			// Once cached, the list is returned as built, and the mapper passed to later calls is
			// not used.
			if (this.subArticleCategoryDefs != null)
			{
				return this.subArticleCategoryDefs;
			}

			this.subArticleCategoryDefs = new List<KeyValuePair<SubArticleCategory, AttributeDefinition>>();

			foreach (
				SubArticleCategory subCategoryType in global::Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.Cache.Items<SubArticleCategory>()
			)
			{
				AttributeDefinition attributeDefinition;

				if (subCategoryType.ArticleLevel == null)
				{
					attributeDefinition = this.provider.DisplayablePropertyBuilder.GetCommandAttribute(
						subCategoryType,
						mapper,
						subCategoryType.Name,
						Torvoza.Galtenix.Language.Language.GetLang("LANG_SUB_ARTICLE_AS_PROPERTY_GROUP_NAME"),
						new SetSubArticleCommand(this.scope, subCategoryType),
						articleAsSub => articleAsSub.Label
					);
				}
				else
				{
					// The drop-down source ignores its argument and queries the category's level
					// every time it is called.
					attributeDefinition = this.provider.DisplayablePropertyBuilder.GetCommandAttributeWithDropDown(
						subCategoryType,
						mapper,
						subCategoryType.Name,
						Torvoza.Galtenix.Language.Language.GetLang("LANG_SUB_ARTICLE_AS_PROPERTY_GROUP_NAME"),
						new SetSubArticleCommand(this.scope, subCategoryType),
						articleAsSub => articleAsSub.Label,
						articles => GetArticleInGroup(subCategoryType.ArticleLevel)
					);
				}


				// Captured by the setter below so each definition passes its own category to
				// SetValue.
				var type = subCategoryType;

				this.provider.OverrideSetValue(attributeDefinition,
					(definition, article, value) => { this.setSubAsProperty.SetValue(definition, article, type, value); });
				this.subArticleCategoryDefs.Add(new KeyValuePair<SubArticleCategory, AttributeDefinition>(subCategoryType, attributeDefinition));


			}
			return this.subArticleCategoryDefs;
		}

		private IList<Article> GetArticleInGroup(ArticleLevel level = null) 
		{
			var builder = DbItemMapperBuilder.Create<Article>();
			var definitions = builder.GetDefaultAttributeDefinitions();

			// A null level gives a null filter; the rows are ordered by article_func_no.
			var filter = level?.ArticlesPlacableInRoomFilter;
			var sortRules = new OrderByCollection {new OrderByDescription("article_func_no")};


			return builder.GetItems(definitions, filter, orderBy: sortRules);
		}
	}
}
