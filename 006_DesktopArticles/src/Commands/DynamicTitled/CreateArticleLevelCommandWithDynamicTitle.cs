/*
 * Builds the caption of the create-level command from the current selection by reading the
 * localized word for new and appending the name of the article group that the locator finds for a
 * child of the first selected level. All create behaviour comes from CreateArticleLevelCommand,
 * and only Title is overridden. The caption is recomputed on every read, so it follows selection
 * changes.
 */
namespace Desktop.Articles.Commands.DynamicTitled
{
    using System;
    using System.Linq;

    using Desktop.Articles.PropertyPane;

    using Domain;
    using Domain.Services;

    using Frontend.Infrastructure.Notification;

    using Infrastructure.Data;
    using Infrastructure.Extensions;
    using Infrastructure.ORM.Persistence;

    internal class CreateArticleLevelCommandWithDynamicTitle : CreateArticleLevelCommand
    {
        private readonly ArticleGroupNameLocator locator;

        public CreateArticleLevelCommandWithDynamicTitle(
            Mediator scope,
            IUserPermission userPermission,
            ArticleGroupNameLocator locator,
            ISqlExecuter sqlExecuter,
            IItemCache itemCache,
            Lazy<IDbItemPersister<ArticleLevel>> articleLevelPersister,
            Lazy<ArticleLevelDisplayablePropertiesProvider> articleLevelDisplayablePropertiesProvider) : 
            base(scope, sqlExecuter, userPermission, itemCache, articleLevelPersister, articleLevelDisplayablePropertiesProvider)
        {
            this.locator = locator;
        }

        public override string Title
        {
            get
            {
                // Only the first selected level counts. With an empty selection this is null and
                // is passed to the locator as is.
                var article = this.Scope.For<ArticleLevel>().Selection.Get().FirstOrDefault();

                var articleGroupName = this.locator.FindArticleGroupNameForChildLevel(article);

                if (articleGroupName != null)
                {
                    return "{0} {1}".FormatWith(Languages.Language.GetLang("LANG_NEW"), articleGroupName.Name);
                }

                return "{0}".FormatWith(Languages.Language.GetLang("LANG_NEW"));
            }
        }
    }
}
