/*
 * View model for a dialog where the user picks another component (an Occurrence) and either an
 * existing system or a name for a new one. The constructor wires the OK, Cancel and
 * select-component commands and fixes the title text once. SelectComponentCommand opens a nested
 * single-selection dialog over a searchable, filtered list of occurrences, and the chosen item
 * comes back through the SetSelectedComponent callback. Each state change that affects CanOk
 * raises OkCommand's CanExecuteChanged so that the OK button's enabled state is re-queried. OK and
 * Cancel set DialogResult and close the view, and the choices remain readable through the public
 * properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Domain;
using Domain.Systems;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Property.Mapper;
using Desktop.Common.Dialogs.EntitySelection.Single;
using Torvoza.Galtenix.Language;

namespace Desktop.Systems.SelectComponent
{
    public class SelectComponentToBecomeMemberViewModel : ViewModelBase<SelectComponentToBecomeMemberView>
    {
        private readonly Window owner;
        private readonly string title;
        private readonly Occurrence component;
        private readonly IColumnBuilder<Occurrence> columnBuilder;
        private readonly Lazy<IDbItemMapperBuilderFactory> itemMapperBuilderFactory;
        private readonly IItemPropertyMapperFactory itemPropertyMapperFactory;
        private Domain.System selectedSystem;
        private bool createNewSystem;
        private string newSystemName;

        public SelectComponentToBecomeMemberViewModel(Window owner, Lazy<IDbItemMapperBuilderFactory> itemMapperBuilderFactory, IItemPropertyMapperFactory itemPropertyMapperFactory, Occurrence component, IColumnBuilder<Occurrence> columnBuilder, IOccurrenceOrSystemLabelManager labelManager,
            IList<Domain.System> existingSystems) : base(new SelectComponentToBecomeMemberView(owner))
        {
            this.owner = owner;
            this.component = component;
            this.columnBuilder = columnBuilder;
            this.itemMapperBuilderFactory = itemMapperBuilderFactory;
            this.itemPropertyMapperFactory = itemPropertyMapperFactory;
            ExistingSystems = existingSystems;
            // The field is assigned directly, so no notification fires. The dialog starts in
            // new-system mode, and OK stays disabled until a component is chosen and a non-empty
            // NewSystemName is entered.
            createNewSystem = true;
            OkCommand = new DelegateCommand(OnOk, CanOk);
            CancelCommand = new DelegateCommand(OnCancel);
            SelectComponentCommand = new DelegateCommand(SelectComponent);
            // The label is read only once, here, so DialogTitle does not change if the component's
            // label changes while the dialog is open.
            title = labelManager.GetOccurrenceLabel(this.component);
        }

        public DelegateCommand CancelCommand { get; private set; }
        public DelegateCommand OkCommand { get; private set; }
        public DelegateCommand SelectComponentCommand { get; private set; }

        public IList<Domain.System> ExistingSystems { get; private set; }
        public string DialogTitle => Language.GetLang("LANG_SELECT_NEW_MEMBER_FOR") + ": " + title;

        /// <summary>
        /// This is false both for a null list and for an empty one.
        /// </summary>
        public bool CanSelectSystem => ExistingSystems != null && ExistingSystems.Any();

        public Occurrence SelectedComponent { get; private set; }

        public Domain.System SelectedSystem
        {
            get { return selectedSystem; }
            set
            {
                selectedSystem = value;
                Notify(() => SelectedSystem);
                // The OK button re-runs CanOk, because the selected system decides OK in
                // existing-system mode.
                OkCommand.RaiseCanExecuteChanged();
            }
        }

        public bool CreateNewSystem
        {
            get { return createNewSystem; }
            set
            {
                createNewSystem = value;
                Notify(() => CreateNewSystem);
                OkCommand.RaiseCanExecuteChanged();
            }
        }

        public string SelectedComponentLabel => SelectedComponent == null ? string.Empty : SelectedComponent.Article.NumberAndName;

        public string SelectedSystemLabel => SelectedSystem == null ? string.Empty : SelectedSystem.NumberAndName;

        public string NewSystemName
        {
            get { return newSystemName; }
            set
            {
                // Assigning an equal value returns early, with no notification and no re-query of
                // OK.
                if (newSystemName == value)
                {
                    return;
                }
                newSystemName = value;
                Notify(() => NewSystemName);
                OkCommand.RaiseCanExecuteChanged();
            }
        }

        private void OnOk(object param)
        {
            // DialogResult is set before closing so that the result is already in place when Close
            // runs.
            DialogResult = true;
            View.Close();
        }

        /// <summary>
        /// Examples: with no component chosen, the result is false. With a component chosen and
        /// createNewSystem true, a NewSystemName of "" gives false and "A" gives true. When
        /// createNewSystem is false, the name is ignored and a non-null SelectedSystem is required.
        /// </summary>
        private bool CanOk(object param)
        {
            if (SelectedComponent == null)
            {
                return false;
            }
            if (createNewSystem)
            {
                return !string.IsNullOrEmpty(NewSystemName);
            }
            return SelectedSystem != null;
        }

        private void OnCancel(object param)
        {
            DialogResult = false;
            View.Close();
        }

        private void SelectComponent(object param)
        {
            // The candidate list is sorted by the related article's Number. It shows article
            // Number, BimId and Name plus the occurrence's ClassificationNumber, and the search
            // filter below is rebuilt for each search text.
            var parameters = new ItemListParameters<Occurrence>()
                    .SortBy(itemPropertyMapperFactory.Get<Occurrence>().GetRelatedMapper((Occurrence x) => x.Article).GetProperty((Article x) => x.Number))
                    .DefaultColumns(cb =>
                    {
                        cb.SetDefaultColumn((Occurrence o) => o.Article, a => a.Number);
                        cb.SetDefaultColumn((Occurrence o) => o.Article, a => a.BimId);
                        cb.SetDefaultColumn((Occurrence o) => o.Article, a => a.Name);
                        cb.SetDefaultColumn(o => o.ClassificationNumber);
                    })
                    .SearchFilter(searchText =>
                    {
                        var mapper = itemPropertyMapperFactory.Get<Occurrence>();
                        // The dialog's own component is excluded by Id, so it can never be picked
                        // as its own member.
                        var filter = new DbFilter(new DbFilterAttribute(mapper.GetDbProperty(x => x.Id), "!=", component.Id));

                        // Only occurrences whose UserPermission is equal to or less than
                        // PermissionLevel.Edit are kept.
                        filter = filter.And(DbFilter.For<Occurrence>(w => w.Where(x => x.UserPermission).IsEqualOrLessThan(PermissionLevel.Edit)));

                        // With empty search text, only the two base restrictions apply.
                        if (string.IsNullOrEmpty(searchText))
                        {
                            return filter;
                        }

                        var articleMapper = mapper.GetRelatedMapper((Occurrence x) => x.Article);
                        // The text is wrapped for a substring match, so "pump" becomes "%pump%".
                        // ILIKE then matches it without regard to case.
                        var searchTextPattern = "%" + searchText + "%";

                        // The five alternatives are joined with Or inside a single And. A row must
                        // therefore pass both base restrictions and match at least one of the five
                        // fields.
                        return filter
                            .And(new DbFilter(new DbFilterAttribute(mapper.GetDbProperty((Occurrence x) => x.ClassificationNumber), "ILIKE", searchTextPattern))
                                .Or(new DbFilter(new DbFilterAttribute(articleMapper.GetDbProperty((Article x) => x.ClassificationNumber), "ILIKE", searchTextPattern)))
                                .Or(new DbFilter(new DbFilterAttribute(articleMapper.GetDbProperty((Article x) => x.Number), "ILIKE", searchTextPattern)))
                                .Or(new DbFilter(new DbFilterAttribute(articleMapper.GetDbProperty((Article x) => x.Name), "ILIKE", searchTextPattern)))
                                .Or(new DbFilter(new DbFilterAttribute(articleMapper.GetDbProperty((Article x) => x.BimId), "ILIKE", searchTextPattern))));
                    });

            // Reading itemMapperBuilderFactory.Value creates the lazy factory only when the user
            // actually opens the selection. SetSelectedComponent is handed over as the callback
            // for the picked item.
            var singleDialog = new SingleSuggestionDialogViewModel<Occurrence>(owner, parameters, SetSelectedComponent, columnBuilder, itemMapperBuilderFactory.Value, "SelectComponent", Language.GetLang("LANG_SELECT_COMPONENT"));
            ((Window)singleDialog.View).ShowDialog();
        }

        private void SetSelectedComponent(Occurrence selectedComponent)
        {
            // SelectedComponent's setter raises no notification, so this method notifies the
            // dependent label itself and re-queries OK.
            SelectedComponent = selectedComponent;
            Notify(() => SelectedComponentLabel);
            OkCommand.RaiseCanExecuteChanged();
        }
    }
}
