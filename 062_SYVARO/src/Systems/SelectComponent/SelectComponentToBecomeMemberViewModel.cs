namespace SYVARO.Systems.SelectComponent
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;

    using Frontend.Controls.WPF.Lists;
    using Frontend.Infrastructure.Commands;
    using Frontend.WPF.ViewModel;

    using Torvoza.Galtenix.Language;

    using SYVARO.Systems.SystemBrowser;
    using Infrastructure.Extensions;

    /// <summary>
    /// The select component membership view model.
    /// </summary>
    public class SelectComponentToBecomeMemberViewModel : ViewModelBase<SelectComponentToBecomeMemberView>
    {
        /// <summary>
        /// The owner.
        /// </summary>
        private readonly Window owner;

        private readonly string title;
        /// <summary>
        /// The component.
        /// </summary>
        private readonly Occurrence component;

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
        /// Initializes a new instance of the <see cref="SelectComponentToBecomeMemberViewModel"/> class.
        /// </summary>
        /// <param name="owner">
        /// The owner.
        /// </param>
        /// <param name="component">
        /// The component.
        /// </param>
        public SelectComponentToBecomeMemberViewModel(Window owner, Occurrence component, IList<Domain.System> existingSystems)
            : base(new SelectComponentToBecomeMemberView(owner))
        {
            this.owner = owner;
            this.component = component;

            // The system list comes from the caller and is never changed here; CanSelectSystem
            // treats null and empty alike.
            this.ExistingSystems = existingSystems;

            // Starting in create-new mode means OK needs a component and a non-empty name until
            // the user switches to an existing system.
            this.createNewSystem = true;

            this.OkCommand = new DelegateCommand(this.OnOk, this.CanOk);
            this.CancelCommand = new DelegateCommand(this.OnCancel);
            this.SelectComponentCommand = new DelegateCommand(this.SelectComponent);
            // GetOccurrenceLabel is called without a null check, unlike the other dialog, so the
            // component is expected to be non-null here.
            this.title = new OccurrenceOrSystemLabelManager().GetOccurrenceLabel(this.component);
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
        public DelegateCommand SelectComponentCommand { get; private set; }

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
                return string.Format("{0}: {1}", Language.GetLang("LANG_SELECT_NEW_MEMBER_FOR"), this.title);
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
        public Occurrence SelectedComponent { get; private set; }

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
        /// Gets the selected component label.
        /// </summary>
        public string SelectedComponentLabel
        {
            get
            {
                if (this.SelectedComponent == null)
                {
                    return string.Empty;
                }

                // Assumes every selectable component carries an article; a null Article would
                // throw.
                return this.SelectedComponent.Article.NumberAndName;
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
                // Setting the same name again is a no-op, with no notification or command refresh.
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
            // DialogResult is set before Close so callers reading it after the dialog returns get
            // true for OK, false for Cancel.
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
            if (this.SelectedComponent == null)
            {
                return false;
            }

            // Reads the field directly; it always matches CreateNewSystem because that setter is
            // the only writer after construction.
            if (this.createNewSystem)
            {
                // Only null or empty is rejected, so a name of spaces enables OK.
                return !string.IsNullOrEmpty(this.NewSystemName);
            }

            return this.SelectedSystem != null;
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
        private void SelectComponent(object param)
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

                            // The component the dialog is for is left out of the search, so it
                            // cannot be picked as a member of itself.
                            var filter = new DbFilter(new DbFilterAttribute(occurrenceMapper.GetDbProperty(x => x.Id), "!=", this.component.Id));

                            // Only occurrences whose article permission is below Limited are
                            // offered, which keeps the list to those the user may edit.
                            var userHasWriteAccessFilter = DbFilter.For<Occurrence>(w => w.Where(x => x.ArticleUserPermission).IsLessThan(PermissionLevel.Limited));

                            // Empty search text yields all editable occurrences other than this
                            // component.
                            if (string.IsNullOrEmpty(searchText))
                            {
                                return filter.And(userHasWriteAccessFilter);
                            }

                            var articleMapper = occurrenceMapper.GetRelatedMapper(x => x.Article);

                            // The Or terms are grouped into one filter, so the exclusion and
                            // access conditions also bind the article matches.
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
                this.SetSelectedComponent, new DbItemMapperBuilderFactory(new Torvoza.Galtenix.Library.SqlExecuter(Torvoza.Galtenix.Library.ErrorHandling.Default), Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance), "SelectComponent", Language.GetLang("LANG_SELECT_COMPONENT"));
            // The dialog is modal; the selection callback fires from inside it before this method
            // continues.
            listView.View.ShowDialog();
        }

        /// <summary>
        /// The set selected component.
        /// </summary>
        /// <param name="selectedComponent">
        /// The selected component.
        /// </param>
        private void SetSelectedComponent(Occurrence selectedComponent)
        {
            this.SelectedComponent = selectedComponent;

            // SelectedComponent has a private auto setter with no notification, so the label is
            // refreshed here and OK re-evaluated because CanOk depends on it.
            this.Notify(() => this.SelectedComponentLabel);
            this.OkCommand.RaiseCanExecuteChanged();
        }
    }
}
