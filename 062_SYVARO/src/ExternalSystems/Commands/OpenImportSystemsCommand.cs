/*
 * Opens the dialog that imports systems and components from the connected model into the project.
 * Execute first finds one classification type for systems and one for components among the cached
 * ClassificationType items, both number-giving item classifications, and stops with a message if
 * either is missing. It then creates loaders, caches, selectors and managers once and gives the
 * view model a factory that builds a new SystemAndComponentBuilder over those same objects on each
 * call. The dialog is modal and closes when the view model asks; running the command needs the
 * admin role and at least write permission on systems.
 */
using Desktop.Common.Commands;
using Desktop.Common.Notification;
using Domain;
using Frontend.WPF.Dialogs;
using Infrastructure.Data;
using Integration.Concepts;
using Integration.IFCImport.Systems.ClassificationSuggestions;
using Integration.IFCImport.Systems.DialogService;
using Integration.IFCImport.Systems.Model;
using Integration.IFCImport.Systems.ViewModel;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using StaticRules = Desktop.Common.Commands.StaticRules;
using IProject = Domain.IProject;

namespace SYVARO.ExternalSystems.Commands
{
    public class OpenImportSystemsCommand : MidafenCommand
    {
        /// <summary>
        /// Injected collaborators, passed on to the component loader, system manager and
        /// existing-system cache built in Execute.
        /// </summary>
        private readonly ISqlExecuter executer;
        private readonly IProject project;
        private readonly IUserPermission userPermission;

        public OpenImportSystemsCommand(Mediator mediator, ISqlExecuter executer, IProject project, IUserPermission userPermission) : base(mediator)
        {
            this.executer = executer;
            this.project = project;
            this.userPermission = userPermission;
        }

        public override string Title
        {
            get { return Language.GetLang("LANG_IMPORT_IFC"); }
        }

        /// <summary>
        /// Uses as, so this is null when the current instance is not a Project; it is read anew on
        /// each access and follows whatever instance is current.
        /// </summary>
        Project Project { get { return ProjectBase.CurrentInstance as Project; } }

        public override bool CanExecute(object parameter)
        {
            // Execute relies on this having held: it dereferences Project without a null check.
            return Project != null && Project.ConnectedToIfc;
        }

        public override void Execute(object parameter)
        {
            var importClassificationType = Project.TdbClassificationTypeName;
            // FirstOrDefault takes the first match in cache order, so when several types qualify
            // only the first is used; the two queries differ only in IsSystemClassification.
            var systemclassificationType = Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.Cache.Items<ClassificationType>()
                .FirstOrDefault(t => t.IsSystemClassification && t.IsNumberGiving && t.IsItemClassification);
            var componentClassificationType = Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.Cache.Items<ClassificationType>()
                .FirstOrDefault(t => !t.IsSystemClassification && t.IsNumberGiving && t.IsItemClassification);

            // Both types are needed because the builder below takes one selector and cache for
            // each.
            if ((componentClassificationType == null || systemclassificationType == null))
            {
                MessageBox.Show("This requires both a number giving Item and number giving System classification defined in the project. Unable to import.", 
                    Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            var mainOwner = Scope.Views.DialogOwner;

            // This one loader instance goes to the system manager and to every builder the factory
            // makes.
            var componentLoader = new ImportComponentLoader(componentClassificationType, executer, project);
            var componentClassificationCache = new ClassificationEntryCacheManager(componentClassificationType);
            var componentClassificationSelector = new ClassificationSelector(componentClassificationType, mainOwner);

            var systemClassificationCache = new ClassificationEntryCacheManager(systemclassificationType);
            var systemManager = new ImportSystemsManager(systemClassificationCache, componentLoader, executer, project);
            var systemClassificationSelector = new ClassificationSelector(systemclassificationType, mainOwner);

            var existingSystemsCacheManager = new ExistingSystemCacheManager(systemclassificationType, executer, project);

            var systemClassificationsFromComponentClassificationsService = new SystemClassificationsFromComponentClassificationsServiceTfm();

            // Each call returns a new builder, but all builders share the objects created above in
            // this Execute call; a second Execute creates a fresh set.
            Func<SystemAndComponentBuilder> systemAndComponentBuilderSpawner = () => new SystemAndComponentBuilder(
                    importClassificationType,
                    componentClassificationSelector,
                    componentLoader,
                    componentClassificationCache,
                    systemManager,
                    systemClassificationSelector,
                    existingSystemsCacheManager,
                    systemClassificationCache,
                    systemClassificationsFromComponentClassificationsService);
            
            var vm = new MidafenImportViewModel(
                Project, Project.EDM.Query, systemAndComponentBuilderSpawner, 
                systemclassificationType, componentClassificationType,
                systemManager, systemClassificationCache, systemClassificationSelector, 
                Scope);
            
            var mainWindow = new MainWindow(mainOwner);
            var mainWindowViewModel = new MainWindowViewModel(mainWindow, new MidafenImportView());
            // The view model is attached as the inner view's DataContext, so bindings in
            // MidafenImportView resolve against it.
            mainWindowViewModel.InnerDialogView.DataContext = vm;
            vm.RequestCloseAction += mainWindow.Close;
            mainWindow.ShowModal(Scope.Views.DialogOwner, true);
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            // Both checks are returned together; how they combine is decided by the base class.
            return new List<IStaticPermissionCheck>
            {
                new StaticRules.HasAdminRole(userPermission),
                new StaticRules.HasAtLeastWriteSystemPermission(userPermission)
            };
        }
    }
}
