/*
 * Creates a new system in the current project, linked either to the selected occurrence or, when
 * the classification pane has focus, to the selected system classification entry. CanExecute and
 * Execute both apply HasValidSelection and HasSufficientPermission, which read the mediator's
 * shared selection and focus state. Execute pre-fills a new system and lets the user edit its name
 * and description in a property dialog whose validator requires a non-empty name. It then saves
 * the system, reloads it through a system mapper and announces it to the system browser.
 * Cancelling the dialog or a failed save ends the command before any notification.
 */
using System.IO;
using Domain;
using Domain.Services;
using Frontend.Controls.WPF.Property;
using Frontend.WPF.Dialogs;
using Infrastructure.ORM;
using Desktop.Common.Commands;
using Torvoza.Galtenix.Language;
using Infrastructure.ORM.Property.Mapper;
using Desktop.Common.Dialogs.EntitySelection.Single;
using Property = Frontend.Controls.WPF.Property;
using Desktop.Common.Property;
using SYVARO.PropertyPane.Provider.DbParametricItem;
using Domain.Services.Systems;
using Frontend.WPF;
using Torvoza.Galtenix.Library;
using Infrastructure.Data;
using Frontend.Controls.WPF.GridListView.Builders;
using Desktop.Common.DynGui.GuiElements;
using Desktop.Common.Notification;
using System.Collections.Generic;
using System.Linq;
using Frontend.Controls.WPF.Lists;
using Infrastructure.ORM.Attribute;
using SYVARO.Systems.SystemBrowser;
using SYVARO.Navigation;
using System.Windows;

namespace SYVARO.Systems.Commands
{
    public class CreateSystemCommand : MidafenCommand
    {
        readonly IUser currentUser;
        readonly IProject project;
        readonly ISqlExecuter executer;
        
        public CreateSystemCommand(Mediator scope, IUser currentUser, IProject project, ISqlExecuter executer)
            : base(scope)
        {
            this.currentUser = currentUser;
            this.project = project;
            this.executer = executer;
        }

        // Its checks are in CanExecute; no static ones decide whether its button is shown.
        protected override System.Collections.Generic.IEnumerable<IStaticPermissionCheck> GetMinimumPermissions() => System.Linq.Enumerable.Empty<IStaticPermissionCheck>();

        public override string Title
        {
            get { return Language.GetLang("LANG_NEW_SYSTEM"); }
        }

        /// <summary>
        /// Both checks are evaluated against the current selection and focus each time this is
        /// queried, and both must pass.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            return HasValidSelection() && HasSufficientPermission();
        }

        public override void Execute(object parameter)
        {
            // The checks are repeated so that a call made without CanExecute, or made after the
            // selection changed, does nothing.
            if (!HasValidSelection() || !HasSufficientPermission()) return;

            // A new system always belongs to the current project, and the rest of its link comes
            // from the focused pane.
            var item = new Domain.System() { ProjectId = project.Id };

            // If focus is on ClassificationPane we can set parent classification directly
            if (Scope.Focus.GetFocusedPaneViewModelType() == typeof(ClassificationPaneViewModel))
            {
                var mapper = Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Domain.System>();
                // Takes the first selected entry whose type is a system, number-giving and item
                // classification. If none matches, the command returns without showing a dialog.
                var selectedClassification = Scope.For<ClassificationEntry>().Selection.Get()
                    .FirstOrDefault(x => x.ClassificationType.IsSystemClassification && x.ClassificationType.IsNumberGiving && x.ClassificationType.IsItemClassification);
                if (selectedClassification == null) return;
                // The classification is stored through an extra related property keyed by the
                // classification type id, not through a direct field on the system.
                var systemClassificationProperty = mapper.GetExtraRelatedPropertyDefinition<ClassificationEntry>(selectedClassification.ClassificationType.Id);
                item.SetValue(systemClassificationProperty, selectedClassification);
            }
            else
            {
                // Only the first selected occurrence becomes the system's component, and any other
                // selected occurrences are ignored.
                var occurrence = Scope.For<Occurrence>().Selection.Get().FirstOrDefault();
                if (occurrence == null) return;
                item.SystemComponent = occurrence;
            }

            var dialog = new PropertyDialog();
            var viewModel = (PropertyDialogViewModel)dialog.DataContext;
            // The provider shows only Name and Description, and the validator rejects an empty
            // name.
            viewModel.Load(new NewSystemDialogDataProvider(Scope, item) { Title = Title }, new SystemPropertyValidator(Scope));

            var wpfUtil = new WpfUtilWrapper(Scope.Views.DialogOwner);

            // A false result means the user cancelled, so nothing is saved.
            if (!wpfUtil.ShowDialog(dialog, viewModel)) return;
            if (!new DbItemPersister<Domain.System>(null).Save(item)) return;
            // The saved item is reloaded through a system mapper built for this project before it
            // is announced to other panes.
            new SystemMapperBuilder(new SystemMapper(), executer, project).Reload(item);
            Notify(item);
        }

        /// <summary>
        /// Shows the system browser first, then adds the new system to the shared system list and
        /// selects it, and finally moves focus to the browser's system list with this command as
        /// the source.
        /// </summary>
        private void Notify(Domain.System system)
        {
            Scope.Views.Show(typeof(SystemBrowserViewModel));
            Scope.For<Domain.System>().Add.Fire(new[] { system });
            Scope.For<Domain.System>().Selection.Set(system);
            Scope.Focus.Set(typeof(SystemBrowserViewModel), typeof(Domain.System), this);
        }

        /// <summary>
        /// Returns true only when three conditions hold. The user has write rights on systems. The
        /// selected occurrences are all writable, or the selected systems are all writable, or a
        /// classification entry is selected in the focused classification pane. The user has at
        /// least one limited responsibility. For example, write rights and one writable occurrence
        /// but no responsibilities give false.
        /// </summary>
        private bool HasSufficientPermission()
        {
            var selectedOccurrences = Scope.For<Occurrence>().Selection.Get();
            var selectedSystems = Scope.For<Domain.System>().Selection.Get();
            var classificationSelected = Scope.For<ClassificationEntry>().Selection.Get().Any() && Scope.Focus.GetFocusedPaneViewModelType() == typeof(ClassificationPaneViewModel);
            var currentUserHasSystemRights = currentUser.SystemRights == PermissionLevel.CanWrite;
            var canBeAddedToSelectedOccurrences = selectedOccurrences.Any() && selectedOccurrences.All(occurrence => !occurrence.IsRelatedDataReadOnly);
            var canBeAddedToSelectedSystem = selectedSystems.Any() && selectedSystems.All(system => !system.IsReadOnly(currentUser));
            var canBeAddedToClassification = currentUser.LimitedResponsibilities.Any();

            return currentUserHasSystemRights 
                && (canBeAddedToSelectedOccurrences || canBeAddedToSelectedSystem || classificationSelected) 
                && canBeAddedToClassification;
        }

        /// <summary>
        /// With the classification pane focused, the first selected entry must already be saved
        /// (not new) and its type must be a system, item and number-giving classification. With any
        /// other focus, at least one occurrence must be selected.
        /// </summary>
        private bool HasValidSelection()
        {
            if (Scope.Focus.GetFocusedPaneViewModelType() == typeof(ClassificationPaneViewModel))
            {
                var selectedClassification = Scope.For<ClassificationEntry>().Selection.Get().FirstOrDefault();
                return selectedClassification != null && !selectedClassification.IsNew && selectedClassification.ClassificationType.IsSystemClassification && selectedClassification.ClassificationType.IsItemClassification && selectedClassification.ClassificationType.IsNumberGiving;
            }
            return Scope.For<Occurrence>().Selection.Get().Any();
        }

        /// <summary>
        /// Accepts the dialog only when the Name property holds a non-empty string value.
        /// </summary>
        public class SystemPropertyValidator : IPropertyValidator
        {
            private Mediator scope;
    
            public SystemPropertyValidator(Mediator scope)
            {
                this.scope = scope;
            }

            public bool Validate(IEnumerable<PropertyViewModel> properties)
            {
                var mapper = Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Domain.System>();
                
                // First throws if no property has the Name definition, so the dialog's properties
                // must include Name.
                return !string.IsNullOrEmpty((string)properties.First(d => 
                    d.Definition == mapper.GetProperty(x => x.Name)).Value);
            }
        }

        /// <summary>
        /// Dialog data for a new system, built over a SystemDisplayablePropertiesProvider for the
        /// item and a fresh SqlExecuter.
        /// </summary>
        class NewSystemDialogDataProvider : SingleItemDialogDataProvider<Domain.System>
        {
            public NewSystemDialogDataProvider(Mediator scope, Domain.System item)
                : base(item, new SystemDisplayablePropertiesProvider(scope, item), new SqlExecuter())
            {
            }
            /// <summary>
            /// Rebuilt on each read as a single group, named after the Name property's category,
            /// that holds a Name row followed by a Description row.
            /// </summary>
            public override IDisplayablePropertiesGroupCollection PropertiesGroupCollection
            {
                get
                {
                    var mapper = Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Domain.System>();
                    var idAndNameGroup = new DisplayablePropertiesGroup(mapper.GetProperty(x => x.Name).Category);
                    idAndNameGroup.AddRow(mapper.GetProperty(x => x.Name));
                    idAndNameGroup.AddRow(mapper.GetProperty(x => x.Description));

                    var collection = new DisplayablePropertiesGroupCollection();
                    collection.AddGroup(idAndNameGroup);

                    return collection;
                }
            }
        }
    }
}
