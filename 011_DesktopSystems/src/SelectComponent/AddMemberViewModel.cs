/*
 * Backs a dialog where the user picks occurrences to add as members and chooses or names a system
 * for them. The constructor takes the current occurrence and system selections from the mediator
 * scope. Init then sets a system-picker rule and builds the list, whose rows always come from
 * SearchFunction. Mode decides whether that function returns usage-based suggestions or
 * text-search results, and the search and suggestion commands only switch Mode and reload. OK is
 * enabled by CanOk, which is re-evaluated whenever the list selection, base component, selected
 * system or chooser validity changes.
 */
using Desktop.Systems.AddComponent;
using Desktop.Systems.Common;
using Domain;
using Domain.Services;
using Domain.Services.Systems;
using Frontend.Controls.WPF.Lists;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.ViewModel;
using Frontend.Controls.WPF.GridListView.Builders;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Internal;
using Infrastructure.ORM.Property.Mapper;
using Languages;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Data;
using System.Windows.Input;

namespace Desktop.Systems.SelectComponent
{
    /// <summary>
    /// Result is true only when the first bound value is true and the second false, e.g. [true,
    /// false] gives true and [true, true] gives false; both values are cast straight to bool, so an
    /// unset or non-bool binding value throws.
    /// </summary>
    public class CanSelectSystemConverter : IMultiValueConverter
    {
        public object Convert (object[] values, Type targetType, object parameter, CultureInfo culture){
            bool selfRestricted = (bool)values[0];
            bool selfInclusive = (bool)values[1];

            return selfRestricted && !selfInclusive;
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture){
            throw new NotImplementedException();
        }
    }

    public class AddMemberViewModel : ViewModelBase
    {
        /// <summary>
        /// Fixed at construction from the base component's label, or else the selected system's
        /// number and name; if neither exists it is null and Title ends with ": ".
        /// </summary>
        private readonly string title;
        private readonly IInjectionFactory<IColumnBuilder<Occurrence>> columnBuilderFactory;
        private readonly Lazy<IDbItemBuilderFactory> builderFactory;
        private readonly IItemPropertyMapperFactory itemPropertyMapperFactory;
        private readonly IMemberSuggestionService suggestionService;
        private readonly IListExporter listExporter;
        /// <summary>
        /// The constructor assigns these fields directly, bypassing the setters; Init may later
        /// replace the base component through its property.
        /// </summary>
        private Occurrence baseComponent;
        private Domain.System selectedSystem;
        private string searchText;

        public PreloadedItemsListViewModel<Occurrence> ComponentList { get; set; }
        public DialogMode Mode { get; set; }
        public DelegateCommand CancelCommand { get; }
        public DelegateCommand OkCommand { get; }
        public DelegateCommand ShowSuggestionsCommand { get; }

        public ISystemChooser SystemSelector { get; set; }

        public string DialogTitle
        {
            get { return Language.GetLang("LANG_ADD_MEMBER"); }
        }

        public string Title
        {
            get
            {
                return Language.GetLang("LANG_SELECT_COMPONENT") + ": " + title;
            }
        }

        /// <summary>
        /// Columns currently loaded in the list; every suggestion-service query receives them.
        /// </summary>
        public IEnumerable<IAttributeDefinition> LoadedAttributeDefinitions
        {
            get
            {
                return ComponentList.CurrentAttributesInList;
            }
        }

        /// <summary>
        /// The setter re-checks OK because CanOk requires a base component under two of its rules.
        /// </summary>
        public Occurrence BaseComponent
        {
            get { return baseComponent; }
            set
            {
                baseComponent = value;
                Notify(() => BaseComponent);
                OkCommand.RaiseCanExecuteChanged();
            }
        }

        public Domain.System SelectedSystem
        {
            get { return selectedSystem; }
            set
            {
                selectedSystem = value;
                Notify(() => SelectedSystem);
                OkCommand.RaiseCanExecuteChanged();
            }
        }

        public string SelectedSystemLabel
        {
            get
            {
                if (SelectedSystem == null)
                {
                    return string.Empty;
                }

                return SelectedSystem.NumberAndName;
            }
        }

        /// <summary>
        /// Text depends on whether the query is empty; the SearchQuery setter raises the change
        /// notification for it.
        /// </summary>
        public string SuggestionButtonText
        {
            get { return Language.GetLang(string.IsNullOrEmpty(SearchQuery) ? "LANG_SHOW_SUGGESTIONS" : "LANG_SEARCH_SUGGESTIONS"); }
        }

        public DelegateCommand SearchCommand { get; set; }

        /// <summary>
        /// The getter never returns null. The setter refreshes the button text and the search
        /// command, whose availability depends on query length.
        /// </summary>
        public string SearchQuery
        {
            get { return searchText ?? string.Empty; }
            set
            {
                searchText = value;
                Notify("SearchQuery");
                Notify(() => SuggestionButtonText);
                SearchCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Set once in Init; selects the branch CanOk uses.
        /// </summary>
        public SystemPickerRules SystemPickerRule { get; set; }

        /// <summary>
        /// The commands are created before anything else because Init can reach the BaseComponent
        /// setter, which calls OkCommand. Only the first selected occurrence and the first selected
        /// system are used. Mode starts as ShowSuggestion, so the first load lists suggestions.
        /// </summary>
        public AddMemberViewModel(Mediator scope, IMemberSuggestionService suggestionService,
            Lazy<IDbItemBuilderFactory> itemMapperBuilderFactory,
            IItemPropertyMapperFactory itemPropertyMapperFactory,
            IInjectionFactory<IColumnBuilder<Occurrence>> columnBuilderFactory,
            OccurrenceLabel labelManager,
            IListExporter listExporter)
        {
            this.columnBuilderFactory = columnBuilderFactory;
            this.listExporter = listExporter;
            this.suggestionService = suggestionService;
            builderFactory = itemMapperBuilderFactory;
            this.itemPropertyMapperFactory = itemPropertyMapperFactory;
            OkCommand = new DelegateCommand(OnOk, CanOk);
            CancelCommand = new DelegateCommand(OnCancel);
            SearchCommand = new DelegateCommand(OnSearchChanged, CanSearch);
            ShowSuggestionsCommand = new DelegateCommand(() => ShowSuggestions());

            baseComponent = scope.For<Occurrence>().Selection.Get().FirstOrDefault();
            selectedSystem = scope.For<Domain.System>().Selection.Get().FirstOrDefault();
            title = baseComponent != null ? labelManager.GetLabel(baseComponent) : selectedSystem?.NumberAndName;
            Mode = DialogMode.ShowSuggestion;

            Init();
        }

        /// <summary>
        /// Rules are chosen in priority order. A base component with root systems gives
        /// SelectAndCreate, offering those systems. Otherwise a selected system gives OnlySelect
        /// with just that system, and the base component becomes that system's component. With
        /// neither, OnlyCreate is used with no systems offered.
        /// </summary>
        public void Init()
        {
            SystemSelector = new SystemSelectorViewModel(SystemPickerRules.Neither, System.Collections.Generic.List.Empty<Domain.System>());

            if (BaseComponent?.RootInSystems != null && BaseComponent.RootInSystems.Any())
            {
                SystemPickerRule = SystemPickerRules.SelectAndCreate;
                SystemSelector.UpdateRule(SystemPickerRule, BaseComponent.RootInSystems);
            }
            else if (selectedSystem != null)
            {
                SystemPickerRule = SystemPickerRules.OnlySelect;
                SystemSelector.UpdateRule(SystemPickerRule, new List<Domain.System> { selectedSystem });
                BaseComponent = selectedSystem.SystemComponent;
            }
            else
            {
                SystemPickerRule = SystemPickerRules.OnlyCreate;
                SystemSelector.UpdateRule(SystemPickerRule, System.Collections.Generic.List.Empty<Domain.System>());
            }

            // Subscribed after the rule is set, so later validity changes in the chooser
            // re-evaluate OK.
            SystemSelector.IsValidChanged += IsSystemChooserValidChanged;

            // ComponentList is created here, so it must run before AsyncUpdateFromSource.
            LoadComponentList();
            ComponentList.AsyncUpdateFromSource();
        }

        /// <summary>
        /// Each call builds a new list view model and replaces ComponentList, attaching its
        /// handlers to the new instance. The article-number attribute is resolved through the
        /// Occurrence mapper's related Article mapper and used as the sort key.
        /// </summary>
        public void LoadComponentList()
        {
            AttributeDefinition articleNumberAttribute =
                ((IMapperFluent<Article>)itemPropertyMapperFactory.Get<Occurrence>().
                    GetRelatedMapper((Occurrence x) => x.Article)).GetProperty((Article x) => x.Number);

            ListParameters<Occurrence> parameters = new ListParameters<Occurrence>(builderFactory.Value)
                .SortBy(articleNumberAttribute)
                .DefaultColumns(cb =>
                {
                    cb.SetDefaultColumn((Occurrence o) => o.ClassificationNumber);
                    cb.SetDefaultColumn((Occurrence o) => o.Article, (Article a) => a.Number);
                    cb.SetDefaultColumn((Occurrence o) => o.Article, (Article a) => a.Name);
                    cb.SetDefaultColumn((Occurrence o) => o.Article, (Article a) => a.BimId);
                });
            // SearchFunction is the data source, so every reload reads the current Mode and
            // SearchQuery.
            ComponentList = new PreloadedItemsListViewModel<Occurrence>(SearchFunction,
                parameters,
                true,
                columnBuilderFactory,
                itemPropertyMapperFactory,
                new NewItemRowHighlightedViewModelFactory<Occurrence>(),
                listExporter, 
                "OccurrenceSuggestionForAddComponentToBecomeMember");
            // Header clicks cannot re-sort, so rows stay in the article-number order given in the
            // parameters.
            ComponentList.AllowColumnSorting = false;

            // CanOk fails first on an empty selection, so each selection change must re-check it.
            ComponentList.SelectionChanged += (list) => OkCommand.RaiseCanExecuteChanged();
            // Double-click runs OK directly when CanOk allows it.
            ComponentList.OnDoubleClickEvent += (items) =>
            {
                if (CanOk(null))
                    OkCommand.Execute(null);
            };

            // Title and DialogTitle are computed, so the view is told to re-read them once the
            // list exists.
            Notify(() => DialogTitle);
            Notify(() => Title);
            OkCommand.RaiseCanExecuteChanged();

            ComponentList.UpdateFromSource();
        }

        /// <summary>
        /// Called by the list for each load. The sort description is not used; the filter and
        /// loaded columns are passed through to the service.
        /// </summary>
        public IList<Occurrence> SearchFunction(SortDescriptionCollection sortDescription, DbFilter filter)
        {
            if (Mode == DialogMode.ShowSuggestion)
            {
                return GetSuggestionsFromService(filter);
            }

            return suggestionService.GetSearchResult(SearchQuery, filter, LoadedAttributeDefinitions).AsList();
        }

        /// <summary>
        /// DialogResult is set before Close so the showing code sees the dialog as accepted.
        /// </summary>
        private void OnOk(object param)
        {
            DialogResult = true;
            Close();
        }

        /// <summary>
        /// Nothing can be confirmed until at least one list row is selected. OnlyCreate then needs
        /// a base component and a new system name. OnlySelect needs only a system chosen in the
        /// selector. SelectAndCreate follows CreateNewSystem: for example, with it false, a chosen
        /// system and a base component, the result is true. Any other rule, such as Neither,
        /// throws, although Init always sets one of the three.
        /// </summary>
        private bool CanOk(object param)
        {
            if (ComponentList.Selection.IsNullOrEmpty())
                return false;

            var isValidBaseComponentSelected = BaseComponent != null;
            var isValidSystemOtherSelected = SystemSelector.SelectedSystem != null;
            // True for any non-empty name, whitespace-only included, because the first test
            // already accepts such a name.
            var isValidSystemOtherNameGiven = !string.IsNullOrEmpty(SystemSelector.NewSystemName) || !string.IsNullOrWhiteSpace(SystemSelector.NewSystemName);

            switch (SystemPickerRule)
            {
                case SystemPickerRules.OnlyCreate:
                    return isValidBaseComponentSelected && isValidSystemOtherNameGiven;
                case SystemPickerRules.SelectAndCreate:
                    return SystemSelector.CreateNewSystem ? isValidBaseComponentSelected && isValidSystemOtherNameGiven : isValidSystemOtherSelected && isValidBaseComponentSelected;
                case SystemPickerRules.OnlySelect:
                    return isValidSystemOtherSelected;
                default:
                    throw new InvalidOperationException();
            }
        }

        private void OnCancel(object param)
        {
            DialogResult = false;
            Close();
        }

        private void IsSystemChooserValidChanged()
        {
            OkCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Needs at least two characters: "ab" enables search, "a" does not. SearchQuery is never
        /// null here.
        /// </summary>
        private bool CanSearch(object param)
        {
            return SearchQuery?.Length > 1;
        }

        /// <summary>
        /// A key event only proceeds on Return; any other parameter, including null, searches
        /// immediately. Mode must be set before the reload because SearchFunction reads it during
        /// the load.
        /// </summary>
        private void OnSearchChanged(object param)
        {
            var keyEvent = param as KeyEventArgs;
            if (keyEvent != null && keyEvent.Key != Key.Return && keyEvent.Key != Key.Return)
            {
                return;
            }

            Mode = DialogMode.Search;
            ComponentList.UpdateFromSource();
        }

        /// <summary>
        /// The query text still reaches the suggestion service, so suggestions can be narrowed by
        /// it.
        /// </summary>
        private void ShowSuggestions()
        {
            Mode = DialogMode.ShowSuggestion;
            ComponentList.UpdateFromSource();
        }

        /// <summary>
        /// A base component that is itself a system component takes priority, then the selected
        /// system's component. For example, a base that is not a system component and no selected
        /// system gives an empty list.
        /// </summary>
        private IList<Occurrence> GetSuggestionsFromService(DbFilter filter)
        {
            if (baseComponent != null && baseComponent.IsSystemComponent)
            {
                return suggestionService.GetMemberSuggestionFromUsageForSystemComponent(SearchQuery, baseComponent, filter,
                    LoadedAttributeDefinitions).AsList();
            }

            if (selectedSystem?.SystemComponent != null)
            {
                return suggestionService.GetMemberSuggestionFromUsageForSystemComponent(SearchQuery, selectedSystem.SystemComponent, filter,
                    LoadedAttributeDefinitions).AsList();
            }

            return System.Collections.Generic.List.Empty<Occurrence>();
        }
    }
}
