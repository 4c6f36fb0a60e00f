/*
 * Holds a filter's selection of article levels and exposes it three ways: as the list itself, as a
 * label of full numbers for display, and as a comma-joined id string used as the filter value. The
 * selection changes in two ways. SetSelectedValue loads the matching levels from the database, and
 * the multi-select tree dialog opened by OpenCommand writes back the chosen levels through its OK
 * callback. Both paths go through the SelectedLevels setter, which refreshes the label and id
 * string and, through SelectedValue, raises ValueChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithoutDropdown;
using Desktop.Common.Filter.ViewModels.ValueSelectors;
using Desktop.Common.LazyTreeViews;
using Domain;
using Domain.Services.Filter.Serialization;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.ViewModel;
using Infrastructure.Extensions;
using Infrastructure.Notification;
using Infrastructure.ORM;
using Languages;

namespace Desktop.Common.Filter.Views.ValueSelectors
{
    public class ArticleLevelSelectionViewModel : ViewModelBase, IRelationValueSelectionViewModel
    {
        private readonly MultiSelectDialogFactory<ArticleLevel, MultiSelectDialogConfiguration<ArticleLevel>> dialogFactory;
        private readonly DbItemBuilder<ArticleLevel> builder;
        private IList<ArticleLevel> selectedLevels;
        private string selectedTextValue;
        private string selectedValue;

        public ArticleLevelSelectionViewModel(MultiSelectDialogFactory<ArticleLevel, MultiSelectDialogConfiguration<ArticleLevel>> dialogFactory, DbItemBuilder<ArticleLevel> builder)
        {
            this.dialogFactory = dialogFactory;
            this.builder = builder;
            OpenCommand = new DelegateCommand(Open);
            // Must be assigned before GenerateLabel runs on the next line, since GenerateLabel
            // reads SelectedLevels; with this empty list the initial label is the no-selection
            // text.
            selectedLevels = new List<ArticleLevel>();
            // Assigned to the field rather than the property, so no change notification is raised
            // during construction.
            selectedTextValue = GenerateLabel();
            ValueChanged = new WeakEvent();
        }

        public WeakEvent ValueChanged { get; set; }

        public DelegateCommand OpenCommand { get; }

        public IEnumerable<ArticleLevel> SelectedLevels
        {
            get { return selectedLevels; }
            set
            {
                // ToList builds a new list, so later changes to the caller's collection do not
                // alter the stored selection.
                selectedLevels = value.ToList();
                Notify();
                SelectedTextValue = GenerateLabel();
                // Ids are joined with a plain comma, e.g. levels with ids 4 and 9 give "4,9". It
                // is set last so that ValueChanged fires only after the list and the label are
                // already updated.
                SelectedValue = string.Join(",", selectedLevels.Select(x => x.Id));
            }
        }

        public string SelectedTextValue
        {
            get { return selectedTextValue; }
            set
            {
                selectedTextValue = value;
                Notify();
            }
        }

        public string SelectedValue
        {
            get { return selectedValue; }
            set
            {
                selectedValue = value;
                Notify();
                // Fires on every assignment, even when the string is unchanged; assigning
                // SelectedValue directly does not change SelectedLevels.
                ValueChanged?.Fire();
            }
        }

        private static Action<IColumnBuilder<ArticleLevel>> SetDefaultColumnAction
        {
            get
            {
                return columnBuilder =>
                {
                    // The dialog list shows full number and name, while sorting below uses Number,
                    // not FullNumber.
                    columnBuilder.SetDefaultColumn(articleLevel => articleLevel.FullNumber);
                    columnBuilder.SetDefaultColumn(articleLevel => articleLevel.Name);
                };
            }
        }

        private static System.Linq.Expressions.Expression<Func<ArticleLevel, object>> SortExpression
        {
            get
            {
                return articleLevel => articleLevel.Number;
            }
        }

        /// <summary>
        /// Accepts a single id, a sequence of ids or a string of ids; any other type, including
        /// null, returns early and leaves the selection untouched.
        /// </summary>
        public void SetSelectedValue(object value)
        {
            IEnumerable<int> levels;
            if (value is int)
            {
                var selectedLevelId = (int)value;
                levels = new[] { selectedLevelId };
            }
            else if (value is IEnumerable<int>)
            {
                levels = value as IEnumerable<int>;
            }
            else if (value is string)
            {
                levels = StringToIntConverter.ToEnumerableInt((string)value);
            }
            else
            {
                return;
            }
                
            // Replaces the whole selection with the levels whose Id is in the list, so ids with no
            // matching level are dropped; the setter then updates the label and fires
            // ValueChanged.
            SelectedLevels = builder.Filter(w => w.Where(l => l.Id).In(levels)).Get();
        }

        private void Open()
        {
            // The dialog receives the current selection, the OK callback and the right-hand column
            // and sort setup; the hierarchical selector uses the lazy article level tree.
            var multiSelectDialogConfigurationBuilder = new MultiSelectConfigurationBuilder<ArticleLevel>(Language.GetLang("LANG_CHOOSE_ARTICLE_LEVEL"), OnOkCallback, SelectedLevels, new RightSideConfiguration<ArticleLevel>(SetDefaultColumnAction, SortExpression));

            MultiSelectDialogConfiguration<ArticleLevel> configuration = multiSelectDialogConfigurationBuilder.WithDbParametricItemHierarchicalSelector<LazyArticleLevelTreeViewModel>(new Mediator("Command mediator")).Build();

            dialogFactory.ConfigureAndDisplayDialog(configuration);
        }

        

        private void OnOkCallback(IEnumerable<ArticleLevel> selectedArticleLevels)
        {
            SelectedLevels = selectedArticleLevels;
        }

        private string GenerateLabel()
        {
            // An empty selection gives the translated no-selection text; otherwise the full
            // numbers are joined with the comma-space helper.
            return SelectedLevels.Empty() ? Language.GetLang("LANG_NO_SELECTION") : SelectedLevels.Select(x => x.FullNumber).ToCommaSpaceSeparatedString();
        }
    }
}
