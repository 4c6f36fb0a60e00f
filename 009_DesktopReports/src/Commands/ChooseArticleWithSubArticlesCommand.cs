/*
 * Lets a report button's user pick articles that have sub-articles, in a multi-select dialog with
 * a tree selector on the left and the chosen list on the right. Execute builds the dialog setup
 * and seeds it with the button's current selection from GetCurrentButtonValue. When the user
 * confirms, the dialog's callback writes the chosen articles back to the button under the
 * "ChooseArticleWithSubArticleItems" key. GetCurrentButtonValue returns articles already held by
 * the button, or else loads them from the database by the article numbers stored as a string. The
 * static properties at the end supply the columns, sort order and leaf filter that the tree, the
 * search and the right side share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithoutDropdown;
using Desktop.Common.DynGui.GuiElements;
using Desktop.Common.LazyTreeViews;
using Desktop.Common.Search;
using Desktop.Reports.ButtonValues;
using Domain;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Infrastructure.Notification;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Filter;
using Languages;

namespace Desktop.Reports.Commands
{
    public class ChooseArticleWithSubArticlesCommand : DialogCommandBase<Article>
    {
        private readonly ButtonValueFactory buttonValueFactory;
        private readonly IDbItemBuilderFactory builderFactory;
        private readonly ArticleLevelMapper articleLevelMapper;
        private readonly MultiSelectDialogFactory<Article, MultiSelectDialogConfiguration<Article>> dialogFactory;

        public ChooseArticleWithSubArticlesCommand(ButtonValueFactory buttonValueFactory,
            IDbItemBuilderFactory builderFactory,
            ArticleLevelMapper articleLevelMapper,
            MultiSelectDialogFactory<Article, MultiSelectDialogConfiguration<Article>> dialogFactory)
        {
            this.buttonValueFactory = buttonValueFactory;
            this.builderFactory = builderFactory;
            this.articleLevelMapper = articleLevelMapper;
            this.dialogFactory = dialogFactory;
        }

        public override void Execute(object parameter)
        {
            // Any parameter other than a GuiElementButton is ignored, because the result can only
            // be stored on a button.
            if (!(parameter is GuiElementButton button))
            {
                return;
            }

            // Each run creates a new mediator and hands it to the tree selector; nothing else in
            // this method uses it.
            var mediator = new Mediator("Command mediator");
            var configuration =
                new MultiSelectConfigurationBuilder<Article>(Language.GetLang("LANG_CHOOSE_ITEM"),
                        selectedSubArticles => {
                            var buttonValue = buttonValueFactory.GetButtonValue("ChooseArticleWithSubArticleItems", selectedSubArticles);
                            button.SetCommandResult(buttonValue);
                        },
                        GetCurrentButtonValue(button),
                        new RightSideConfiguration<Article>(SetDefaultColumnAction, SortExpression)
                        )
                .WithDbParametricItemHierarchicalSelector<ArticleTreeViewModel>(mediator)
                .WithLeafNodeFilter(SubArticleFilter)
                .WithCountDefinition(articleLevelMapper.GetArticleWithSubArticlesCountAttributeDefinition())
                .WithSearch(new SearchConfiguration<Article>(SetDefaultColumnAction, Enumerable.Empty<DbAttributeDefinition>(), SortExpression))
                .Build();
                dialogFactory.ConfigureAndDisplayDialog(configuration);
        }   

        protected override IEnumerable<Article> GetCurrentButtonValue(GuiElementButton button)
        {
            var articleButtonValue = button.Value as ArticleButtonValue;

            // Articles already held by the button take precedence over the stored string.
            if (articleButtonValue?.Articles != null)
            {
                return articleButtonValue.Articles;
            }

            if (articleButtonValue == null || articleButtonValue.ArticlesAsString.IsNullOrEmpty())
            {
                return Enumerable.Empty<Article>();
            }

            // Turns the stored string into a value for an In filter; if nothing usable comes out,
            // the method skips the query and returns an empty result.
            var dbFilterValue = CommandUtils.CreateDbFilterValue(articleButtonValue.ArticlesAsString);

            if (dbFilterValue.IsNullOrEmpty())
            {
                return Enumerable.Empty<Article>();
            }

            var builder = builderFactory.Get<Article>();
            // Loads every article whose Number is in the parsed value; ToList materialises the
            // query once, so the same list is both stored and returned.
            var articles = builder.Filter<Article>(
                    f => f.Where(
                        article => article.Number).In(dbFilterValue))
                    .Get()
                    .ToList();

            // Uses the same key as the dialog callback, so both paths store the same kind of
            // button value.
            IButtonValue buttonValue = buttonValueFactory.GetButtonValue("ChooseArticleWithSubArticleItems", articles);
            button.SetCommandResult(buttonValue);

            return articles;
        }

        /// <summary>
        /// Default columns are Number and Name; the right side and the search list both use them.
        /// </summary>
        private static Action<IColumnBuilder<Article>> SetDefaultColumnAction => columnBuilder => {
                                                                                       columnBuilder.SetDefaultColumn((Article article) => article.Number);
                                                                                       columnBuilder.SetDefaultColumn((Article article) => article.Name);
                                                                                   };

        /// <summary>
        /// Both lists sort by article number.
        /// </summary>
        private static Expression<Func<Article, object>> SortExpression => article => article.Number;

        /// <summary>
        /// Raw SQL that refers to the article table by name: it keeps an article only if its
        /// article_id appears as a parent_id in article_sub_article.
        /// </summary>
        private static DbFilter SubArticleFilter
        {
            get
            {
                return new DbFilter("article.article_id in (select parent_id from article_sub_article)");
            }
        }
    }
}
