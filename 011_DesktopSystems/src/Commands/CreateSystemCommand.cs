using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Classification.ViewModels;
using Desktop.Common.Commands;
using Desktop.Common.MainViews;
using Desktop.Common.Property;
using Desktop.Systems.Lists;
using Domain;
using Frontend.Controls.WPF.Property;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Infrastructure.Property.Model;
using Languages;

namespace Desktop.Systems.Commands
{
    /// <summary>
    /// Creates a new system from the focused selection (the system toolbar's "new system"): a
    /// system-, item- and number-giving classification entry when a classification tab has focus,
    /// otherwise the first selected occurrence as its system component. Name and description are
    /// edited in the property dialog; the saved system is selected in the system list.
    /// </summary>
    public class CreateSystemCommand : DesktopCommand
    {
        private readonly IUser currentUser;
        private readonly IProject project;
        private readonly ISqlExecuter executer;
        private readonly IDisplayablePropertiesProviderFactory displayablePropertiesProviderFactory;
        private readonly Lazy<IDbItemPersister<Domain.System>> systemPersister;
        private readonly IDbItemBuilderFactory builderFactory;
        private readonly IPerspectiveModule module;

        public CreateSystemCommand(Mediator scope, IUser currentUser, IProject project, ISqlExecuter executer,
            IDisplayablePropertiesProviderFactory displayablePropertiesProviderFactory, Lazy<IDbItemPersister<Domain.System>> systemPersister,
            IDbItemBuilderFactory builderFactory, IPerspectiveModule module)
            : base(scope)
        {
            this.currentUser = currentUser;
            this.project = project;
            this.executer = executer;
            this.displayablePropertiesProviderFactory = displayablePropertiesProviderFactory;
            this.systemPersister = systemPersister;
            this.builderFactory = builderFactory;
            this.module = module;

            RefreshCanExecuteWhenSelectionChange<Occurrence>();
            RefreshCanExecuteWhenSelectionChange<ClassificationEntry>();
            RefreshCanExecuteWhenFocusChange();
        }

        // The permission checks are in CanExecuteCore.
        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions() => EmptyPermissionChecks;

        public override string Title => Language.GetLang("LANG_NEW_SYSTEM");

        protected override bool CanExecuteCore(object parameter) => HasValidSelection() && HasSufficientPermission();

        protected override void ExecuteCore(object parameter)
        {
            if (!HasValidSelection() || !HasSufficientPermission()) return;

            var item = new Domain.System { ProjectId = project.Id };

            if (ClassificationHasFocus())
            {
                // Only the first entry carrying all three classification flags is used.
                var selectedClassification = Scope.For<ClassificationEntry>().Selection.Get()
                    .FirstOrDefault(x => x.ClassificationType.IsSystemClassification && x.ClassificationType.IsNumberGiving && x.ClassificationType.IsItemClassification);
                if (selectedClassification == null) return;
                var mapper = LegacyItemPropertyMapperFactory.Create<Domain.System>();
                item.SetValue(mapper.GetExtraRelatedPropertyDefinition<ClassificationEntry>(selectedClassification.ClassificationType.Id), selectedClassification);
            }
            else
            {
                // With several occurrences selected, only the first becomes the component.
                var occurrence = Scope.For<Occurrence>().Selection.Get().FirstOrDefault();
                if (occurrence == null) return;
                item.SystemComponent = occurrence;
            }

            var dialog = new PropertyDialog();
            var viewModel = (PropertyDialogViewModel)dialog.DataContext;
            viewModel.Load(
                new SimpleDialogDataProvider<Domain.System>(item, displayablePropertiesProviderFactory.GetFor(item),
                    mapper => DisplayablePropertiesGroupCollection.CreateFromDefinitions(new[] { mapper.GetProperty(x => x.Name), mapper.GetProperty(x => x.Description) }),
                    executer) { Title = Title },
                new PropertyValidator<Domain.System>(mapper => new Dictionary<IDisplayablePropertyDefinition, Func<PropertyViewModel, bool>>
                {
                    [mapper.GetProperty(x => x.Name)] = property => !string.IsNullOrEmpty((string)property.Value)
                }));

            // Nothing is saved when the dialog is cancelled, and nothing is announced when saving fails.
            if (!new WpfUtilWrapper().ShowDialog(dialog, viewModel)) return;
            if (!systemPersister.Value.Save(item)) return;
            // Reloaded so that values filled in by the database are present before other panes get it.
            builderFactory.Get<Domain.System>().Reload(item);

            // The list is shown before the add event and the selection, so it receives both.
            module.Views.Show(typeof(SystemListViewModel));
            Scope.For<Domain.System>().Add.FireAfter(item);
            Scope.For<Domain.System>().Selection.Set(item);
            Scope.Focus.Set<SystemListViewModel, Domain.System>();
        }

        private bool ClassificationHasFocus() => Scope.Focus.GetFocusedPaneViewModelType() == typeof(ClassificationTabViewModel);

        /// <summary>
        /// Write rights on systems, at least one limited responsibility, and one writable source:
        /// selected occurrences whose related data is not read-only, selected systems that are not
        /// read-only, or a selected entry in the focused classification tab.
        /// </summary>
        private bool HasSufficientPermission()
        {
            var selectedOccurrences = Scope.For<Occurrence>().Selection.Get();
            var selectedSystems = Scope.For<Domain.System>().Selection.Get();
            var classificationSelected = Scope.For<ClassificationEntry>().Selection.Get().Any() && ClassificationHasFocus();
            var canBeAddedToSelectedOccurrences = selectedOccurrences.Any() && selectedOccurrences.All(occurrence => !occurrence.IsRelatedDataReadOnly);
            var canBeAddedToSelectedSystem = selectedSystems.Any() && selectedSystems.All(system => !system.IsReadOnly(currentUser));

            return currentUser.SystemRights == PermissionLevel.CanWrite
                && (canBeAddedToSelectedOccurrences || canBeAddedToSelectedSystem || classificationSelected)
                && currentUser.LimitedResponsibilities.Any();
        }

        /// <summary>
        /// In the classification tab the first selected entry must be saved and carry all three
        /// classification flags; elsewhere an occurrence must be selected.
        /// </summary>
        private bool HasValidSelection()
        {
            if (ClassificationHasFocus())
            {
                var selectedClassification = Scope.For<ClassificationEntry>().Selection.Get().FirstOrDefault();
                return selectedClassification != null && !selectedClassification.IsNew && selectedClassification.ClassificationType.IsSystemClassification
                    && selectedClassification.ClassificationType.IsItemClassification && selectedClassification.ClassificationType.IsNumberGiving;
            }

            return Scope.For<Occurrence>().Selection.Get().Any();
        }
    }
}
