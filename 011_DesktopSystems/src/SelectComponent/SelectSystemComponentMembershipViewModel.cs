/*
 * Backs the dialog in which the user picks a component occurrence and then either names a new
 * system or chooses one of the systems that occurrence is root of. The pick happens in a nested
 * single-suggestion search dialog. Its callback, SetSelectedOccurrence, loads the candidate
 * systems, preselects the first one and switches to create mode when there are none. The setters
 * for the selected system, the create flag and the new name re-query OkCommand. Its CanOk needs a
 * picked occurrence plus either a name or an existing system, depending on the mode. OK and Cancel
 * set DialogResult and close the view; the caller then reads SelectedOccurrence, CreateNewSystem,
 * NewSystemName and SelectedSystem.
 */
using Desktop.Common.Dialogs.EntitySelection.Single;
using Domain;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.Dialogs;
using Frontend.WPF.ViewModel;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Property.Mapper;
using Torvoza.Galtenix.Language;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Desktop.Systems.SelectComponent
{
    public class SelectSystemComponentMembershipViewModel : ViewModelBase<SelectSystemComponentMembershipView>
    {
        private readonly Window owner;
        private readonly System.Lazy<IDbItemMapperBuilderFactory> itemMapperBuilderFactory;
        private readonly IItemPropertyMapperFactory itemPropertyMapperFactory;
        private readonly IColumnBuilder<Occurrence> columnBuilder;
        /// <summary>
        /// The occurrence being connected; it supplies the dialog title and is excluded from the
        /// search results.
        /// </summary>
        private readonly Occurrence occurrence;
        private readonly string title;
        private Domain.System selectedSystem;
        private bool createNewSystem;
        private string newSystemName;

        public SelectSystemComponentMembershipViewModel(
            Window owner,
            System.Lazy<IDbItemMapperBuilderFactory> itemMapperBuilderFactory,
            IItemPropertyMapperFactory itemPropertyMapperFactory,
            IColumnBuilder<Occurrence> columnBuilder,
            Domain.Systems.IOccurrenceOrSystemLabelManager labelManager,
            Occurrence occurrence)
            : base(new SelectSystemComponentMembershipView(owner))
        {
            this.owner = owner;
            this.itemMapperBuilderFactory = itemMapperBuilderFactory;
            this.itemPropertyMapperFactory = itemPropertyMapperFactory;
            this.columnBuilder = columnBuilder;
            this.occurrence = occurrence;
            // Starts empty, so CanSelectSystem is false and, with createNewSystem true, the dialog
            // opens in create mode until an occurrence is picked.
            this.ExistingSystems = new List<Domain.System>();
            this.selectedSystem = null;
            this.createNewSystem = true;

            // The label is only requested when an article is present; otherwise the title suffix
            // is empty and DialogTitle ends with ": ".
            if (this.occurrence != null && this.occurrence.Article != null)
            {
                this.title = labelManager.GetOccurrenceLabel(this.occurrence);
            }
            else
            {
                this.title = string.Empty;
            }

            // Only OK has a CanExecute predicate; Cancel and occurrence selection are always
            // enabled.
            this.OkCommand = new DelegateCommand(this.OnOk, this.CanOk);
            this.CancelCommand = new DelegateCommand(this.OnCancel);
            this.SelectOccurrenceCommand = new DelegateCommand(this.SelectOccurrence);
        }

        public DelegateCommand CancelCommand { get; private set; }

        public DelegateCommand OkCommand { get; private set; }

        public DelegateCommand SelectOccurrenceCommand { get; private set; }

        public IList<Domain.System> ExistingSystems { get; private set; }

        public string DialogTitle
        {
            get
            {
                return Language.GetLang("LANG_SELECT_SYSTEM_FOR") + ": " + this.title;
            }
        }

        public bool CanSelectSystem
        {
            get
            {
                // Becomes true only after a picked occurrence is root of at least one system,
                // since ExistingSystems is replaced only in SetSelectedOccurrence.
                return this.ExistingSystems != null && this.ExistingSystems.Any();
            }
        }

        public Occurrence SelectedOccurrence { get; private set; }

        public Domain.System SelectedSystem
        {
            get
            {
                return this.selectedSystem;
            }
            set
            {
                this.selectedSystem = value;
                this.Notify(() => this.SelectedSystem);
                // An existing system is required when not creating a new one, so every change of
                // the selection re-evaluates CanOk.
                this.OkCommand.RaiseCanExecuteChanged();
            }
        }

        public bool CreateNewSystem
        {
            get
            {
                return this.createNewSystem;
            }
            set
            {
                this.createNewSystem = value;
                this.Notify(() => this.CreateNewSystem);
                this.OkCommand.RaiseCanExecuteChanged();
            }
        }

        public string SelectedOccurrenceLabel
        {
            get
            {
                if (this.SelectedOccurrence == null)
                {
                    return string.Empty;
                }

                // The constructor checks Article for null before using it, but this getter reads
                // Article directly.
                return this.SelectedOccurrence.Article.NumberAndName;
            }
        }

        public string SelectedSystemLabel
        {
            get
            {
                if (this.SelectedSystem == null)
                {
                    return string.Empty;
                }

                return this.SelectedSystem.NumberAndName;
            }
        }

        public string NewSystemName
        {
            get
            {
                return this.newSystemName;
            }
            set
            {
                // Equal values return early, so assigning the same text raises neither a
                // notification nor a CanOk re-check.
                if (this.newSystemName == value)
                {
                    return;
                }

                this.newSystemName = value;
                this.Notify(() => this.NewSystemName);
                this.OkCommand.RaiseCanExecuteChanged();
            }
        }

        private void OnOk(object param)
        {
            // DialogResult is set before Close so that the caller, which reads it right after
            // ShowDialog returns, sees true.
            this.DialogResult = true;
            ((Window)this.View).Close();
        }

        private bool CanOk(object param)
        {
            bool occurrenceSelected = this.SelectedOccurrence != null;
            // A whitespace-only name counts as specified, since only null and empty are rejected.
            bool newSystemNameSpecified = !string.IsNullOrEmpty(this.NewSystemName);
            bool anExistingSystemHasBeenSelected = this.SelectedSystem != null;

            // Example: in create mode with an occurrence picked and an empty NewSystemName the
            // result is false, and with "Pump line" it is true. In link mode the name is ignored,
            // and only SelectedSystem and the picked occurrence count.
            if (this.CreateNewSystem)
            {
                return occurrenceSelected && newSystemNameSpecified;
            }
            else
            {
                return anExistingSystemHasBeenSelected && occurrenceSelected;
            }
        }

        private void OnCancel(object param)
        {
            this.DialogResult = false;
            ((Window)this.View).Close();
        }

        private void SelectOccurrence(object param)
        {
            // Rows are sorted by the related article's number, and the default columns are article
            // number, BIM id and name plus the occurrence's classification number.
            var filter =
                new ItemListParameters<Occurrence>()
                    .SortBy(this.itemPropertyMapperFactory.Get<Occurrence>().GetRelatedMapper(x => x.Article).GetProperty(x => x.Number))
                    .DefaultColumns(cb =>
                    {
                        cb.SetDefaultColumn<Article, string>(o => o.Article, a => a.Number);
                        cb.SetDefaultColumn<Article, string>(o => o.Article, a => a.BimId);
                        cb.SetDefaultColumn<Article, string>(o => o.Article, a => a.Name);
                        cb.SetDefaultColumn<string>(o => o.ClassificationNumber);
                    })
                    .SearchFilter(
                        searchText =>
                        {
                            IItemPropertyMapper<Occurrence> occurrenceMapper = this.itemPropertyMapperFactory.Get<Occurrence>();
                            // The base filter for every search excludes the occurrence being
                            // connected and keeps rows whose UserPermission compares less than
                            // PermissionLevel.Read.
                            var query =
                                new DbFilter(new DbFilterAttribute(occurrenceMapper.GetDbProperty(x => x.Id), "!=", this.occurrence.Id))
                                    .And(DbFilter.For<Occurrence>(w => w.Where(x => x.UserPermission).IsLessThan(PermissionLevel.Read)));
                            // An empty search text returns only the base filter, listing every
                            // occurrence it admits.
                            if (string.IsNullOrEmpty(searchText))
                            {
                                return query;
                            }

                            // Wraps the text for substring matching: "pump" becomes "%pump%", and
                            // ILIKE makes the comparison case-insensitive.
                            var searchForm = "%" + searchText + "%";

                            // Suche über relatede Article mapper
                            var articleMapper = occurrenceMapper.GetRelatedMapper(x => x.Article);
                            // The five ILIKE conditions are ORed together and then ANDed with the
                            // base filter. The text may therefore match the occurrence
                            // classification number or the article's classification number,
                            // number, name or BIM id.
                            return query
                                .And(new DbFilter(
                                    new DbFilterAttribute(occurrenceMapper.GetDbProperty(x => x.ClassificationNumber), "ILIKE", searchForm))
                                    .Or(new DbFilter(
                                        new DbFilterAttribute(articleMapper.GetDbProperty(x => x.ClassificationNumber), "ILIKE", searchForm)))
                                    .Or(new DbFilter(
                                        new DbFilterAttribute(articleMapper.GetDbProperty(x => x.Number), "ILIKE", searchForm)))
                                    .Or(new DbFilter(
                                        new DbFilterAttribute(articleMapper.GetDbProperty(x => x.Name), "ILIKE", searchForm)))
                                    .Or(new DbFilter(
                                        new DbFilterAttribute(articleMapper.GetDbProperty(x => x.BimId), "ILIKE", searchForm))));
                        });

            // The nested dialog hands the chosen occurrence back through SetSelectedOccurrence;
            // "SelectComponent" is passed along unchanged as a fixed string.
            var singleSuggestionDialogViewModel =
                new SingleSuggestionDialogViewModel<Occurrence>(
                    this.owner,
                    filter,
                    this.SetSelectedOccurrence,
                    this.columnBuilder,
                    this.itemMapperBuilderFactory.Value,
                    "SelectComponent",
                    Language.GetLang("LANG_SELECT_OCCURRENCE"));

            ((Window)singleSuggestionDialogViewModel.View).ShowDialog();
        }

        private void SetSelectedOccurrence(Occurrence selectedOccurrence)
        {
            this.SelectedOccurrence = selectedOccurrence;
            // Lazy relations of the picked occurrence are invalidated before RootInSystems is read
            // on the next line.
            this.itemMapperBuilderFactory.Value.Get<Occurrence>().InvalidateLazyRelations(this.SelectedOccurrence);

            // Only systems that the picked occurrence is root of are offered for linking.
            this.ExistingSystems = this.SelectedOccurrence.RootInSystems.ToList();

            // Example: with two root systems the first is preselected and CreateNewSystem becomes
            // false; with none, SelectedSystem stays null and create mode is switched on.
            this.SelectedSystem = this.ExistingSystems.FirstOrDefault();
            this.CreateNewSystem = !this.ExistingSystems.Any();

            // SelectedOccurrence, ExistingSystems and CanSelectSystem raise no notifications
            // themselves, so the bindings that depend on them are notified explicitly here.
            this.Notify(() => this.SelectedOccurrenceLabel);
            this.Notify(() => this.ExistingSystems);
            this.Notify(() => this.SelectedSystem);
            this.Notify(() => this.CanSelectSystem);
            this.OkCommand.RaiseCanExecuteChanged();
        }
    }
}
