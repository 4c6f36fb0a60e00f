using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Desktop.Common.Dialogs.SelectArticleAndSystem.Systems;
using Domain;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.ViewModel;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Languages;
using PickerRules = Desktop.Common.Dialogs.SelectArticleAndSystem.Systems.SystemPickerRules;

namespace Desktop.Systems.AddComponent
{
    /// <summary>
    /// Dialog of CreateComponentCommand: the user searches catalogue articles, picks the ones to
    /// become components, and chooses the system they join - the selected system, or for a
    /// selected occurrence one it is base component of or a new one it becomes base component of.
    /// </summary>
    public class AddComponentViewModel : ViewModelBase
    {
        private readonly Lazy<IDbItemBuilderFactory> builderFactory;
        private readonly IItemPropertyMapper<Article> articleMapper;
        private readonly PickerRules rule;
        private string searchText;

        public AddComponentViewModel(
            Mediator scope,
            Lazy<IDbItemBuilderFactory> builderFactory,
            IItemPropertyMapperFactory itemPropertyMapperFactory,
            IInjectionFactory<IColumnBuilder<Article>> columnBuilderFactory,
            IListExporter listExporter)
        {
            this.builderFactory = builderFactory;
            articleMapper = itemPropertyMapperFactory.Get<Article>();

            // The command allows exactly one selected system or one selected occurrence; a selected
            // system wins, its base component is the base of the new components.
            var system = scope.For<Domain.System>().Selection.Get().IgnoreNulls().FirstOrDefault();
            IList<Domain.System> systems;
            if (system != null)
            {
                BaseOccurrence = system.SystemComponent;
                rule = PickerRules.OnlySelect;
                systems = new List<Domain.System> { system };
            }
            else
            {
                BaseOccurrence = scope.For<Occurrence>().Selection.Get().IgnoreNulls().FirstOrDefault();
                systems = BaseOccurrence?.RootInSystems ?? new List<Domain.System>();
                rule = systems.Any() ? PickerRules.SelectAndCreate : PickerRules.OnlyCreate;
            }
            SystemSelector = new SystemSelectorViewModel(rule, systems);
            SystemSelector.IsValidChanged += IsSystemChooserValidChanged;

            OkCommand = new DelegateCommand(OnOk, CanOk);
            CancelCommand = new DelegateCommand(OnCancel);
            SearchCommand = new DelegateCommand(o => List.UpdateFromSource());

            var listParameters = new ListParameters<Article>(builderFactory.Value).SortBy(articleMapper.GetProperty(a => a.Number)).DefaultColumns(
                cb =>
                {
                    cb.SetDefaultColumn(a => a.Number);
                    cb.SetDefaultColumn(a => a.Name);
                });
            List = new PreloadedItemsListViewModel<Article>(SearchFunction, listParameters, true, columnBuilderFactory,
                itemPropertyMapperFactory, listExporter, "ArticleSelectionForAddComponent");
            List.SelectionChanged += OnListSelectionChanged;
            List.OnDoubleClickEvent += OnListDoubleClick;
        }

        public PreloadedItemsListViewModel<Article> List { get; }

        public ISystemChooser SystemSelector { get; }

        /// <summary>
        /// The occurrence the new components are added under; null when neither a system with a
        /// base component nor an occurrence is selected.
        /// </summary>
        public Occurrence BaseOccurrence { get; }

        public string DialogTitle => Language.GetLang("LANG_NEW_COMPONENT");

        public string SearchText
        {
            get { return searchText ?? string.Empty; }
            set
            {
                searchText = value;
                Notify(() => SearchText);
            }
        }

        public DelegateCommand SearchCommand { get; }

        public DelegateCommand OkCommand { get; }

        public DelegateCommand CancelCommand { get; }

        /// <summary>
        /// Articles whose number or name contains the search text (* and ? as wildcards); all
        /// articles while the text is empty.
        /// </summary>
        private IList<Article> SearchFunction(SortDescriptionCollection sortDescription, DbFilter filter)
        {
            var query = "%" + SearchText.Replace('*', '%').Replace('?', '_') + "%";
            var searchFilter = DbFilter.Or(new[] { articleMapper.GetProperty(a => a.Number), articleMapper.GetProperty(a => a.Name) }
                .OfType<DbAttributeDefinition>()
                .Select(def => DbFilter.Ilike(def, query)).ToArray());
            if (filter != null && !filter.IsEmpty)
                searchFilter = searchFilter.And(filter);
            return builderFactory.Value.Get<Article>().Filter(searchFilter).Get().AsList();
        }

        /// <summary>
        /// At least one article, and the system choice the rule asks for: a name for a new system,
        /// else a selected one.
        /// </summary>
        private bool CanOk(object param)
        {
            if (List == null || List.Selection.IsNullOrEmpty())
                return false;
            var hasNewSystemName = !string.IsNullOrWhiteSpace(SystemSelector.NewSystemName);
            var hasSelectedSystem = SystemSelector.SelectedSystem != null;
            switch (rule)
            {
                case PickerRules.OnlyCreate:
                    return hasNewSystemName;
                case PickerRules.OnlySelect:
                    return hasSelectedSystem;
                default:
                    return SystemSelector.CreateNewSystem ? hasNewSystemName : hasSelectedSystem;
            }
        }

        private void OnListSelectionChanged(IList<Article> selection)
        {
            OkCommand.RaiseCanExecuteChanged();
        }

        private void OnListDoubleClick(IList<Article> selection)
        {
            OkCommand.Execute(null);
        }

        private void IsSystemChooserValidChanged()
        {
            OkCommand.RaiseCanExecuteChanged();
        }

        private void OnOk(object param)
        {
            DialogResult = true;
            Close();
        }

        private void OnCancel(object param)
        {
            DialogResult = false;
            Close();
        }
    }
}
