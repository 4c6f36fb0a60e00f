namespace SYVARO.Systems.SelectComponent
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Windows;

    using Frontend.Controls.WPF.GridListView.Builders;
    using Frontend.Controls.WPF.Lists;
    using Frontend.Infrastructure.Commands;
    using Frontend.WPF.ViewModel;

    using Torvoza.Galtenix.Language;

    using SYVARO.Systems.SystemBrowser;
    using Infrastructure.Extensions;

    using Array = System.Array;

    /// <summary>
    /// The select system component membership view model.
    /// </summary>
    public class SelectSystemComponentMembershipViewModel : ViewModelBase<SelectSystemComponentMembershipView>
    {
        /// <summary>
        /// The owner.
        /// </summary>
        private readonly Window owner;

        /// <summary>
        /// The occurrence.
        /// </summary>
        private readonly Occurrence occurrence;

        // The sql executer.
        private readonly ISqlExecuter executer;

        // The project.
        private readonly IProject project;

        /// <summary>
        /// The title.
        /// </summary>
        private readonly string title;

        /// <summary>
        /// The selected system.
        /// </summary>
        private Domain.System selectedSystem;

        /// <summary>
        /// The create new system.
        /// </summary>
        private bool createNewSystem;

        /// <summary>
        /// The new system name.
        /// </summary>
        private string newSystemName;

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectSystemComponentMembershipViewModel"/> class.
        /// </summary>
        /// <param name="owner">
        /// The owner.
        /// </param>
        /// <param name="occurrence">
        /// The component.
        /// </param>
        public SelectSystemComponentMembershipViewModel(
            Window owner,
            Occurrence occurrence,
            ISqlExecuter executer,
            IProject project)
            : base(new SelectSystemComponentMembershipView(owner))
        {
            this.owner = owner;
            this.occurrence = occurrence;
            this.executer = executer;
            this.project = project;

            this.ExistingSystems = new List<Domain.System>();

            this.selectedSystem = null;
            // The dialog starts in create-new mode with no system chosen, so OK stays disabled
            // until an occurrence and a name are given.
            this.createNewSystem = true;

            // The label is built only when the occurrence and its article exist. Otherwise the
            // title part stays empty and DialogTitle ends in ": ".
            if (this.occurrence != null && this.occurrence.Article != null)
            {
                this.title = new OccurrenceOrSystemLabelManager().GetOccurrenceLabel(this.occurrence);
            }
            else
            {
                this.title = string.Empty;
            }

            this.OkCommand = new DelegateCommand(this.OnOk, this.CanOk);
            this.CancelCommand = new DelegateCommand(this.OnCancel);
            this.SelectOccurrenceCommand = new DelegateCommand(this.SelectOccurrence);
        }

        /// <summary>
        /// Gets the cancel command.
        /// </summary>
        public DelegateCommand CancelCommand { get; private set; }

        /// <summary>
        /// Gets the ok command.
        /// </summary>
        public DelegateCommand OkCommand { get; private set; }

        /// <summary>
        /// Gets the select component command.
        /// </summary>
        public DelegateCommand SelectOccurrenceCommand { get; private set; }

        /// <summary>
        /// Gets the existing systems.
        /// </summary>
        public IList<Domain.System> ExistingSystems { get; private set; }

        /// <summary>
        /// Gets the create system title.
        /// </summary>
        public string DialogTitle
        {
            get
            {
                return string.Format("{0}: {1}", Language.GetLang("LANG_SELECT_SYSTEM_FOR"), this.title);
            }
        }

        /// <summary>
        /// Gets a value indicating whether can select system.
        /// </summary>
        public bool CanSelectSystem
        {
            get { return this.ExistingSystems != null && this.ExistingSystems.Any(); }
        }

        /// <summary>
        /// Gets or sets the select component.
        /// </summary>
        public Occurrence SelectedOccurrence { get; private set; }

        /// <summary>
        /// Gets or sets the selected system.
        /// </summary>
        public Domain.System SelectedSystem
        {
            get
            {
                return this.selectedSystem;
            }

            set
            {
                this.selectedSystem = value;

                // Each setter that feeds CanOk also raises CanExecuteChanged; otherwise the OK
                // button would keep a stale enabled state.
                this.Notify(() => this.SelectedSystem);
                this.OkCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether create new system.
        /// </summary>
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

        /// <summary>
        /// Gets the selected occurrence label.
        /// </summary>
        public string SelectedOccurrenceLabel
        {
            get
            {
                if (this.SelectedOccurrence == null)
                {
                    return string.Empty;
                }

                // Assumes a selected occurrence always has an article; a null Article would throw
                // here.
                return this.SelectedOccurrence.Article.NumberAndName;
            }
        }

        /// <summary>
        /// Gets the selected system label.
        /// </summary>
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

        /// <summary>
        /// Gets or sets the new system name.
        /// </summary>
        public string NewSystemName
        {
            get
            {
                return this.newSystemName;
            }

            set
            {
                // An unchanged name returns early, so setting the same text raises no notification
                // and no command refresh.
                if (this.newSystemName == value)
                {
                    return;
                }

                this.newSystemName = value;

                this.Notify(() => this.NewSystemName);
                this.OkCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// The on ok.
        /// </summary>
        /// <param name="param">
        /// The param.
        /// </param>
        private void OnOk(object param)
        {
            // DialogResult is set before closing so the caller sees true for OK and false for
            // Cancel.
            this.DialogResult = true;
            this.View.Close();
        }

        /// <summary>
        /// The can ok.
        /// </summary>
        /// <param name="param">
        /// The param.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        private bool CanOk(object param)
        {
            var occurrenceSelected = this.SelectedOccurrence != null;
            var okToCreateSystem = !string.IsNullOrEmpty(this.NewSystemName);
            var systemSelected = this.SelectedSystem != null;

            // OK needs an occurrence in both modes, plus a non-empty name when creating a system
            // or a selected system otherwise. A whitespace-only name passes.
            return this.CreateNewSystem ? occurrenceSelected && okToCreateSystem : systemSelected && occurrenceSelected;
        }

        /// <summary>
        /// The on cancel.
        /// </summary>
        /// <param name="param">
        /// The param.
        /// </param>
        private void OnCancel(object param)
        {
            this.DialogResult = false;
            this.View.Close();
        }

        /// <summary>
        /// The select component.
        /// </summary>
        /// <param name="param">
        /// The param.
        /// </param>
        private void SelectOccurrence(object param)
        {
            var itemListParameters = new ItemListParameters<Occurrence>()
                    .SortBy(
                        Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Occurrence>()
                            .GetRelatedMapper(x => x.Article)
                            .GetProperty(x => x.Number))
                    .DefaultColumns(
                        cb =>
                            {
                                cb.SetDefaultColumn((Occurrence o) => o.Article, a => a.Number);
                                cb.SetDefaultColumn((Occurrence o) => o.Article, a => a.BimId);
                                cb.SetDefaultColumn((Occurrence o) => o.Article, a => a.Name);
                                cb.SetDefaultColumn((Occurrence o) => o.ClassificationNumber);
                            })
                    .SearchFilter(
                        searchText =>
                            {
                                var occurrenceMapper = Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Occurrence>();

                                // The occurrence the dialog was opened for is left out of the
                                // search, so it cannot be chosen as its own pick. This
                                // dereferences this.occurrence, which the constructor allows to be
                                // null.
                                var filter = new DbFilter(new DbFilterAttribute(occurrenceMapper.GetDbProperty(x => x.Id), "!=", this.occurrence.Id));

                                // Only occurrences whose article permission is below Limited are
                                // listed, so the user can pick only occurrences they may edit.
                                var userHasWriteAccessFilter = DbFilter.For<Occurrence>(w => w.Where(x => x.ArticleUserPermission).IsLessThan(PermissionLevel.Limited));

                                // With no search text the list holds every editable occurrence
                                // except the dialog's own, with no text condition.
                                if (string.IsNullOrEmpty(searchText))
                                {
                                    return filter.And(userHasWriteAccessFilter);
                                }

                                var articleMapper = occurrenceMapper.GetRelatedMapper(x => x.Article);

                                // The four Or terms are grouped into one text condition, so every
                                // match is held to the write-access and not-self conditions.
                                return filter.And(userHasWriteAccessFilter).And(
                                    new DbFilter(new DbFilterAttribute(occurrenceMapper.GetDbProperty(x => x.ClassificationNumber), "ILIKE", "%{0}%".FormatWith(searchText)))
                                       .Or(new DbFilter(new DbFilterAttribute(articleMapper.GetDbProperty(x => x.ClassificationNumber), "ILIKE", "%{0}%".FormatWith(searchText))))
                                       .Or(new DbFilter(new DbFilterAttribute(articleMapper.GetDbProperty(x => x.Number), "ILIKE", "%{0}%".FormatWith(searchText))))
                                       .Or(new DbFilter(new DbFilterAttribute(articleMapper.GetDbProperty(x => x.Name), "ILIKE", "%{0}%".FormatWith(searchText))))
                                       .Or(new DbFilter(new DbFilterAttribute(articleMapper.GetDbProperty(x => x.BimId), "ILIKE", "%{0}%".FormatWith(searchText)))));
                            });

            var listView = new SingleSuggestionDialogViewModel<Occurrence>(
                this.owner,
                itemListParameters,
                this.SetSelectedOccurrence,
                new DbItemMapperBuilderFactory(new Torvoza.Galtenix.Library.SqlExecuter(Torvoza.Galtenix.Library.ErrorHandling.Default), Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance), "SelectComponent", Language.GetLang("LANG_SELECT_OCCURRENCE"));
            // Shown modally, so SetSelectedOccurrence runs through the callback before this method
            // returns, if a pick is made.
            listView.View.ShowDialog();
        }

        /// <summary>
        /// The set selected occurrence.
        /// </summary>
        /// <param name="selectedOccurrence">
        /// The selected occurrence.
        /// </param>
        private void SetSelectedOccurrence(Occurrence selectedOccurrence)
        {
            this.SelectedOccurrence = selectedOccurrence;

            var builder = new OccurrenceMapperBuilder(DbItemMapperManager.GetInstance<Occurrence>(), this.executer, this.project);

            // Lazy relations are reset before RootInSystems is read, so the list reflects the
            // current database rather than relations loaded earlier on this object.
            builder.InvalidateLazyRelations(this.SelectedOccurrence);

            this.ExistingSystems = this.SelectedOccurrence.RootInSystems.ToList();

            // When the occurrence roots no system, SelectedSystem becomes null and CreateNewSystem
            // becomes true, so OK then needs a new system name.
            this.SelectedSystem = this.ExistingSystems.FirstOrDefault();
            this.CreateNewSystem = !this.ExistingSystems.Any();

            // ExistingSystems and SelectedOccurrence have no notifying setters, so the bound
            // labels, list and CanSelectSystem are refreshed here by hand.
            this.Notify(() => this.SelectedOccurrenceLabel);
            this.Notify(() => this.ExistingSystems);
            this.Notify(() => this.SelectedSystem);
            this.Notify(() => this.CanSelectSystem);

            // The occurrence has changed, which CanOk reads, so the OK button state is
            // re-evaluated.
            this.OkCommand.RaiseCanExecuteChanged();
        }
    }
}
