/*
 * Lets the user pick article levels from a tree or a search in a multi-select dialog and records
 * the picked levels on the triggering button. The dialog shows Number and Name columns sorted by
 * Number, is preselected from the button's current value, and reports back through OnSelected.
 * GetCurrentButtonValue rebuilds that preselection from level objects the button value already
 * holds. Failing that, it loads levels from the database by the ids in its string form.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithoutDropdown;
using Desktop.Common.DynGui.GuiElements;
using Desktop.Common.LazyTreeViews;
using Desktop.Common.Search;
using Domain;
using Desktop.Reports.ButtonValues;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Infrastructure.Notification;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Filter;
using Languages;

namespace Desktop.Reports.Commands
{
	public class ChooseArticleLevelCommand : DialogCommandBase<ArticleLevel>
    {
		private readonly MultiSelectDialogFactory<ArticleLevel, MultiSelectDialogConfiguration<ArticleLevel>> dialogFactory;
        private readonly ButtonValueFactory buttonValueFactory;
        private readonly IDbItemBuilderFactory builderFactory;

        public ChooseArticleLevelCommand(MultiSelectDialogFactory<ArticleLevel, MultiSelectDialogConfiguration<ArticleLevel>> dialogFactory,
		                                ButtonValueFactory buttonValueFactory,
		                                IDbItemBuilderFactory builderFactory)
        {
			this.dialogFactory = dialogFactory;
            this.buttonValueFactory = buttonValueFactory;
            this.builderFactory = builderFactory;
        }

        /// <summary>
        /// This static property is expression-bodied, so each read returns a new delegate. The
        /// right-hand list and the search results both use it, so they show the same columns.
        /// </summary>
        private static System.Action<IColumnBuilder<ArticleLevel>> SetDefaultColumnAction => (IColumnBuilder<ArticleLevel> columnBuilder) =>
        {
            columnBuilder.SetDefaultColumn(articleLevel => articleLevel.Number);
            columnBuilder.SetDefaultColumn(articleLevel => articleLevel.Name);
        };

        /// <summary>
        /// Sort key for the selected list and the search results; like the column action, it is
        /// rebuilt on each read.
        /// </summary>
        private static System.Linq.Expressions.Expression<System.Func<ArticleLevel, object>> SortExpression => articleLevel => articleLevel.Number;

        public override void Execute(object parameter)
        {
            var button = parameter as GuiElementButton;
            if (button == null)
            {
                return;
            }

            var dialogConfiguration = new MultiSelectConfigurationBuilder<ArticleLevel>(Language.GetLang("LANG_CHOOSE_ARTICLE_LEVEL"), OnSelected, GetCurrentButtonValue(button), new RightSideConfiguration<ArticleLevel>(SetDefaultColumnAction, SortExpression))
                .WithDbParametricItemHierarchicalSelector<LazyArticleLevelTreeViewModel>(new Mediator("Command mediator"))
                .WithSearch(new SearchConfiguration<ArticleLevel>(SetDefaultColumnAction, Enumerable.Empty<Infrastructure.ORM.Attribute.DbAttributeDefinition>(), SortExpression))
                .Build();

			dialogFactory.ConfigureAndDisplayDialog(dialogConfiguration);

            // Captures the button, so levels picked in the dialog land on the button that opened
            // it.
            void OnSelected(IEnumerable<ArticleLevel> selectedArticleLevels)
            {
                var buttonValue = buttonValueFactory.GetButtonValue<ArticleLevel>("ChooseArticleLevel", selectedArticleLevels);
                button.SetCommandResult(buttonValue);
            }
        }

        /// <summary>
        /// Checks the sources in order. Loaded ArticleLevels win, and a missing value or empty id
        /// string gives an empty preselection. Otherwise the id string is parsed and the levels are
        /// fetched.
        /// </summary>
        protected override IEnumerable<ArticleLevel> GetCurrentButtonValue(GuiElementButton button)
        {
	        var currentButtonValue = button.Value as ArticleLevelButtonValue;
	        if (currentButtonValue != null && currentButtonValue.ArticleLevels != null)
	        {
		        return currentButtonValue.ArticleLevels;
	        }

	        if (currentButtonValue == null || currentButtonValue.ArticleLevelsAsString.IsNullOrEmpty())
	        {
		        return Enumerable.Empty<ArticleLevel>();
	        }

	        var dbFilterValue = CommandUtils.CreateDbFilterValue(currentButtonValue.ArticleLevelsAsString);
	        // If the id string yields no usable filter value, no query is run and nothing is
	        // preselected.
	        if (dbFilterValue.IsNullOrEmpty())
	        {
		        return Enumerable.Empty<ArticleLevel>();
	        }

	        // Fetches only levels whose Id is in the parsed list; ids without a matching row
	        // produce nothing.
	        var articleLevels = builderFactory.Get<ArticleLevel>()
		        .GetItems(DbFilter.For<ArticleLevel>(f => f.Where(x => x.Id).In(dbFilterValue)))
		        .ToList();

	        // Storing the fetched levels as the command result means this read also updates the
	        // button.
	        var buttonValue = buttonValueFactory.GetButtonValue<ArticleLevel>("ChooseArticleLevel", articleLevels);
	        button.SetCommandResult(buttonValue);

			return articleLevels;
		}
	}
}
