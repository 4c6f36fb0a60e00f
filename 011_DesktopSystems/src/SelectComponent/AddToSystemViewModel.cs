/*
 * Runs the dialog in which the user picks a system component (an occurrence) and a target system
 * for the occurrences selected in the surrounding scope. The component list draws its rows from
 * SearchFunction. In suggestion mode that uses the usage of the scope selection, and in search
 * mode it runs a text search. Selecting a row re-targets the system selector according to the
 * systems that occurrence is already root in. CanOk combines the row selection with the selector
 * state to enable OK. OK and Cancel set DialogResult and close.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Desktop.Systems.AddComponent;
using Desktop.Systems.Common;
using Domain;
using Domain.Services;
using Domain.Services.Systems;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Controls.WPF.ParametricItemList;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.ViewModel;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Property.Model;
using Languages;

namespace Desktop.Systems.SelectComponent
{
    public class AddToSystemViewModel : ViewModelBase
    {
        #region Initialization

        public AddToSystemViewModel(
            Mediator scope,
            ISystemComponentSuggestionsService suggestionService,
            IItemPropertyMapperFactory itemPropertyMapperFactory,
            Lazy<IDbItemBuilderFactory> builderFactory,
            IInjectionFactory<IColumnBuilder<Occurrence>> columnBuilderFactory,
            OccurrenceLabel labelManager,
            IListExporter listExporter)
        {
            this.suggestionService = suggestionService;
            this.itemPropertyMapperFactory = itemPropertyMapperFactory;
            this.builderFactory = builderFactory;
            this.columnBuilderFactory = columnBuilderFactory;
            this.listExporter = listExporter;

            // The scope selection is read once here, and the same snapshot feeds both the title
            // and later usage-based suggestions.
            occurrences = scope.For<Occurrence>().Selection.Get();
            title = labelManager.GetLabel(occurrences);

            OkCommand = new DelegateCommand(OnOk, CanOk);
            CancelCommand = new DelegateCommand(OnCancel);
            SearchCommand = new DelegateCommand(OnSearchChanged, CanSearch);
            ShowSuggestionsCommand = new DelegateCommand(() => ShowSuggestions());
            // Commands and Mode are set before Init, because Init raises OkCommand's state change,
            // its double-click handler runs OkCommand, and it loads the list.
            Mode = DialogMode.ShowSuggestion;

            Init();
        }

        public void Init()
        {
            // Rows are sorted by the article number of each occurrence, and column sorting is
            // switched off below, so this order stays.
            var sortBy = itemPropertyMapperFactory.Get<Occurrence>().GetRelatedMapper(x => x.Article).GetProperty(x => x.Number);
            var listParameters = new ListParameters<Occurrence>(builderFactory.Value).SortBy(sortBy).DefaultColumns(
                    cb =>
                   {
                       cb.SetDefaultColumn(o => o.ClassificationNumber);
                       cb.SetDefaultColumn(o => o.Article, a => a.Number);
                       cb.SetDefaultColumn(o => o.Article, a => a.Name);
                       cb.SetDefaultColumn(o => o.Article, a => a.BimId);
                   });

            SystemComponentList = new PreloadedItemsListViewModel<Occurrence>(
                SearchFunction,
                listParameters,
                false,
                columnBuilderFactory,
                itemPropertyMapperFactory,
                new NewItemRowHighlightedViewModelFactory<Occurrence>(),
                listExporter,
                "OccurrenceSuggestionForAddSystemComponentMembership")
            {
                AllowColumnSorting = false
            };

            // Only the first selected row drives SelectedOccurrence. An empty selection passes
            // null, which the handler ignores, so the previous occurrence stays selected.
            SystemComponentList.SelectionChanged += list => OnOccurrenceSelectionChanged(list.FirstOrDefault());
            // A double-click behaves like OK only when CanOk would enable the button.
            SystemComponentList.OnDoubleClickEvent += items =>
            {
                if (CanOk(null))
                    OkCommand.Execute(null);
            };

            Notify(() => DialogTitle);

            // The selector must exist before the OK state is refreshed and before the list loads,
            // because CanOk and the selection handler both read SystemSelector.
            SetSystemSelector();

            OkCommand.RaiseCanExecuteChanged();

            SystemComponentList.UpdateFromSource();
        }

        #endregion

        #region Search

        public DelegateCommand SearchCommand { get; set; }

        public string SearchQuery
        {
            // A null query reads as an empty string, so SuggestionButtonText and SearchFunction
            // never see null.
            get { return searchText ?? string.Empty; }
            set
            {
                searchText = value;
                Notify(() => SearchQuery);
                Notify(() => SuggestionButtonText);
                // CanSearch depends on the query length, so SearchCommand's enabled state is
                // refreshed on every edit.
                SearchCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// In suggestion mode with a non-empty scope selection, rows come from usage, plus
        /// suggested new components when the query is not blank. In every other case, such as
        /// search mode or no scope occurrences, rows are search results united with suggested new
        /// components, even for an empty query.
        /// </summary>
        public IList<Occurrence> SearchFunction(SortDescriptionCollection sortDescription, DbFilter filter)
        {
            if (Mode == DialogMode.ShowSuggestion && !occurrences.IsNullOrEmpty())
            {
                var suggestionForSelection = suggestionService.GetSuggestionFromUsage(SearchQuery, occurrences, filter, LoadedAttributeDefinitions).AsList();

                if (!SearchQuery.IsNullOrWhiteSpace())
                    suggestionForSelection = suggestionForSelection.Union(suggestionService.GetSuggestedNewSystemComponents(SearchQuery)).AsList();

                return suggestionForSelection;
            }

            return suggestionService.GetSearchSystemComponentsResult(SearchQuery, filter, LoadedAttributeDefinitions)
                                  .Union(suggestionService.GetSuggestedNewSystemComponents(SearchQuery))
                                  .AsList();
        }

        public DialogMode Mode { get; set; }

        #endregion

        #region Commands

        public DelegateCommand CancelCommand { get; }

        public DelegateCommand OkCommand { get; }

        public DelegateCommand ShowSuggestionsCommand { get; }

        #endregion Commands

        #region Properties

        public PreloadedItemsListViewModel<Occurrence> SystemComponentList { get; set; }

        public ISystemChooser SystemSelector { get; set; }

        public string DialogTitle => Language.GetLang("LANG_ADD_TO_SYSTEM");
        public string Title => Language.GetLang("LANG_SELECT_SYSTEM_FOR") + ": " + title;

        public Occurrence SelectedOccurrence { get; private set; }

        public string SuggestionButtonText => Language.GetLang(string.IsNullOrEmpty(SearchQuery) ? "LANG_SHOW_SUGGESTIONS" : "LANG_SEARCH_SUGGESTIONS");

        /// <summary>
        /// The columns currently shown in the list are passed to each suggestion and search call.
        /// </summary>
        public IEnumerable<IAttributeDefinition> LoadedAttributeDefinitions => SystemComponentList.CurrentAttributesInList;
        #endregion Properties

        #region Event Handlers

        /// <summary>
        ///   Called when the occurrence selection changes.
        ///   It used the roots of the selected occurrence to display in the system grid.
        /// </summary>
        private void OnOccurrenceSelectionChanged(Occurrence selectedOccurrence)
        {
            // Null leaves SelectedOccurrence and the selector as they were.
            if (selectedOccurrence == null)
                return;

            SelectedOccurrence = selectedOccurrence;

            var systems = SelectedOccurrence.RootInSystems;

            // A null or empty root list is replaced with an empty list, so the selector offers no
            // existing systems.
            SystemSelector.UpdateRule(GetSystemPickerRule(), systems.IsNullOrEmpty() ? new List<Domain.System>() : systems);

            OkCommand.RaiseCanExecuteChanged();
        }

        private void SetSystemSelector()
        {
            SystemSelector = new SystemSelectorViewModel(
                GetSystemPickerRule(), new List<Domain.System>());
            SystemSelector.IsValidChanged += IsSystemChooserValidChanged;
        }

        private SystemPickerRules GetSystemPickerRule()
        {
            // The rule is SelectAndCreate when the selected occurrence is root in at least one
            // system. Otherwise, including when nothing is selected, it is OnlyCreate.
            return SelectedOccurrence?.RootInSystems != null && SelectedOccurrence.RootInSystems.Any() ?
                SystemPickerRules.SelectAndCreate : SystemPickerRules.OnlyCreate;
        }

        private void IsSystemChooserValidChanged()
        {
            OkCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        ///   Called when ok is pressed.
        ///   Closes this window and returns true.
        /// </summary>
        private void OnOk(object param)
        {
            DialogResult = true;
            Close();
        }

        /// <summary>
        ///   Called when ok button shall be enabled (or disabled).
        ///   Returns true if the ok button shall be enabled.
        /// </summary>
        private bool CanOk(object param)
        {
            // With rule OnlyCreate, OK needs a selected occurrence and a non-empty new system
            // name. With SelectAndCreate and CreateNewSystem false, OK needs an existing system
            // instead. An empty list selection disables OK before any rule is checked.
            if (SystemComponentList.Selection.IsNullOrEmpty())
                return false;

            var hasOccurrenceSelection = SelectedOccurrence != null;
            var isExistingSystemSelected = SystemSelector.SelectedSystem != null;
            var isCreateNewSystemSet = !string.IsNullOrEmpty(SystemSelector.NewSystemName) || !string.IsNullOrWhiteSpace(SystemSelector.NewSystemName);

            switch (GetSystemPickerRule())
            {
                case SystemPickerRules.OnlyCreate:
                    return hasOccurrenceSelection && isCreateNewSystemSet;
                case SystemPickerRules.SelectAndCreate:
                    return SystemSelector.CreateNewSystem ? hasOccurrenceSelection && isCreateNewSystemSet : isExistingSystemSelected && hasOccurrenceSelection;
                case SystemPickerRules.OnlySelect:
                    return hasOccurrenceSelection && isExistingSystemSelected;
            }

            throw new InvalidOperationException();
        }

        /// <summary>
        ///   Called when cancel is pressed.
        ///   Closes this window and returns false.
        /// </summary>
        private void OnCancel(object param)
        {
            DialogResult = false;
            Close();
        }

        private bool CanSearch(object param)
        {
            // At least two characters are required, so "a" keeps search disabled and "ab" enables
            // it.
            return (SearchQuery?.Length > 1);
        }

        private void OnSearchChanged(object param)
        {
            // When the command receives key arguments, only Return continues. Any other parameter,
            // including null, always runs the search.
            var keyEventArgs = param as System.Windows.Input.KeyEventArgs;
            if (keyEventArgs != null && keyEventArgs.Key != System.Windows.Input.Key.Return &&
                keyEventArgs.Key != System.Windows.Input.Key.Return)
                return;

            // Mode is switched before reloading because SearchFunction reads it to pick its query
            // path.
            Mode = DialogMode.Search;
            SystemComponentList.UpdateFromSource();

            // The selector is reset to Neither with no systems until a row is selected again.
            SystemSelector.UpdateRule(SystemPickerRules.Neither, new List<Domain.System>());
        }

        private void ShowSuggestions()
        {
            // This switches back to usage-based suggestions and resets the selector just as a
            // search does.
            Mode = DialogMode.ShowSuggestion;
            SystemComponentList.UpdateFromSource();

            SystemSelector.UpdateRule(SystemPickerRules.Neither, new List<Domain.System>());
        }

        #endregion Event Handlers

        #region Fields

        private readonly IItemPropertyMapperFactory itemPropertyMapperFactory;
        private readonly Lazy<IDbItemBuilderFactory> builderFactory;
        private readonly IInjectionFactory<IColumnBuilder<Occurrence>> columnBuilderFactory;
        private readonly ISystemComponentSuggestionsService suggestionService;
        /// <summary>
        /// This snapshot of the scope selection is the input for usage-based suggestions and the
        /// dialog title.
        /// </summary>
        private readonly IEnumerable<Occurrence> occurrences;
        private readonly string title;
        private string searchText;

        #endregion Fields

        private readonly IListExporter listExporter;
    }
}
