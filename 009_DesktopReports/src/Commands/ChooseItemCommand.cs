/*
 * Lets the user pick articles in a multi-select dialog that offers a hierarchical article tree and
 * a search, and stores the chosen articles as the clicked button's command result. The right-side
 * list and the search grid both show Number and Name and sort by Number. GetCurrentButtonValue
 * seeds the dialog with the current selection. When the button value holds only text, it loads the
 * articles from the database by number and writes the loaded list back to the button.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common;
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
    public class ChooseItemCommand : DialogCommandBase<Article>
    {
        private readonly MultiSelectDialogFactory<Article, MultiSelectDialogConfiguration<Article>> dialogFactory;
        private readonly ButtonValueFactory buttonValueFactory;
        private readonly IDbItemBuilderFactory builderFactory;
        private readonly ArticleLevelMapper articleLevelMapper;
        
        public ChooseItemCommand(MultiSelectDialogFactory<Article, MultiSelectDialogConfiguration<Article>> dialogFactory, IDbItemBuilderFactory builderFactory, ArticleLevelMapper articleLevelMapper, ButtonValueFactory buttonValueFactory)
        {
            this.dialogFactory = dialogFactory;
            this.builderFactory = builderFactory;
            this.articleLevelMapper = articleLevelMapper;
            this.buttonValueFactory = buttonValueFactory;
        }

        /// <summary>
        /// Returns a new delegate on each access that sets Number and then Name as default columns;
        /// both the right side and the search use it.
        /// </summary>
        private static System.Action<IColumnBuilder<Article>> SetDefaultColumnAction
        {
            get
            {
                return columnBuilder =>
                       {
                           columnBuilder.SetDefaultColumn<string>(article => article.Number);
                           columnBuilder.SetDefaultColumn<string>(article => article.Name);
                       };
            }
        }

        /// <summary>
        /// Articles are sorted by number in both the right side and the search.
        /// </summary>
        private static System.Linq.Expressions.Expression<System.Func<Article, object>> SortExpression => article => article.Number;

        public override void Execute(object parameter)
        {
            var button = parameter as GuiElementButton;
            // A null or non-button parameter makes Execute return without showing a dialog.
            if (button == null) return;

            // The builder chain adds a tree selector driven by ArticleTreeViewModel with its own
            // mediator, and a search that loads no extra attribute definitions, before Build
            // produces the configuration.
            var multiListBoxDialogConfig =
            new MultiSelectConfigurationBuilder<Article>(Language.GetLang("LANG_CHOOSE_ARTICLE"),
                                                         selectedArticles =>
                                                         {
                                                             // Confirmed articles become the button value under
                                                             // the "ChooseArticleItems" key, the same key used
                                                             // when rebuilding from text.
                                                             IButtonValue buttonValue = buttonValueFactory.GetButtonValue("ChooseArticleItems", selectedArticles);
                                                             button.SetCommandResult(buttonValue);
                                                         },
                                                         GetCurrentButtonValue(button), new RightSideConfiguration<Article>(SetDefaultColumnAction, SortExpression)).WithDbParametricItemHierarchicalSelector<ArticleTreeViewModel>(new Mediator("Command mediator")).WithSearch(new SearchConfiguration<Article>(SetDefaultColumnAction, Enumerable.Empty<DbAttributeDefinition>(), SortExpression)).Build();

            dialogFactory.ConfigureAndDisplayDialog(multiListBoxDialogConfig);
        }

        protected override IEnumerable<Article> GetCurrentButtonValue(GuiElementButton button)
        {
            var buttonValue = button.Value as ArticleButtonValue;
            // A non-null article list is returned directly and the string form is ignored.
            if (buttonValue?.Articles != null) return buttonValue.Articles;

            if (buttonValue == null || buttonValue.ArticlesAsString.IsNullOrEmpty()) return Enumerable.Empty<Article>();
            // CommandUtils turns the stored text into the value for the database In filter; a null
            // or empty result means there is nothing to load.
            var dbFilterValue = CommandUtils.CreateDbFilterValue(buttonValue.ArticlesAsString);
            if (dbFilterValue.IsNullOrEmpty()) return Enumerable.Empty<Article>();

            // A single query selects articles whose Number is among the stored values; stored
            // numbers with no matching article add nothing.
            var items = builderFactory.Get<Article>().GetItems(DbFilter.For<Article>(f => f.Where(article => article.Number).In(dbFilterValue))).ToList();
            // The loaded articles are stored as the button's command result.
            var newButtonValue = buttonValueFactory.GetButtonValue("ChooseArticleItems", items);
            button.SetCommandResult(newButtonValue);

            return items;
        }
    }
}
