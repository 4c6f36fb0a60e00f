/*
 * Opens the modal IFC systems import dialog for the current project. ShowAsDialog picks a system
 * and a component classification type from the item cache, then builds one loader, cache and
 * selector per classification. These are wired into a MidafenImportViewModel together with a
 * factory lambda that creates a new SystemAndComponentBuilder each time it is called. The system
 * cache, system manager, system selector and component loader are captured by that lambda and also
 * handed to the view model directly, so every builder works on the same instances as the view
 * model. The constructor only stores the injected services; nothing is created until ShowAsDialog
 * runs.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Desktop.Common.Classification;
using Domain;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Infrastructure.Data;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Preferences;
using Integration.Concepts.ConnectionStatus;
using Integration.IFCImport.Systems.ClassificationSuggestions;
using Integration.IFCImport.Systems.DialogService;
using Integration.IFCImport.Systems.Model;
using Integration.IFCImport.Systems.ViewModel;
using Integration.Ifc;
using Ifc.Base;
using Languages;
using Torvoza.Galtenix.Classes;
using Domain.Services;
using IProject = Domain.IProject;
using MainWindow = Integration.IFCImport.Systems.View.MainWindow;
using MidafenImportView = Integration.IFCImport.Systems.View.MidafenImportView;

namespace Galtenix.Client.Bim
{
    public class MidafenImportViewModelWrapper : IMidafenImportViewModelWrapper
    {
        /// <summary>
        /// Passed unchanged to the view model when the dialog is opened.
        /// </summary>
        private readonly Mediator scope;
        private readonly ISqlExecuter executer;
        private readonly IProject project;
        /// <summary>
        /// Kept as a factory and forwarded unevaluated, so the object store is obtained only when
        /// the view model invokes it.
        /// </summary>
        private readonly Func<IIfcObjectStore> store;
        private readonly IItemCache itemCache;
        private readonly IClassificationTreeWidgetBoldManager boldManager;
        private readonly IDbPreferenceService dbPreferenceService;
        private readonly IUserPreferenceService preferenceService;
        private readonly IInjectionFactory<IColumnBuilder<ClassificationEntry>> columnBuilderFactory;
        private readonly IItemPropertyMapperFactory itemPropertyMapperFactory;
        private readonly IExternalDataSourceRegistry dataSourceRegistry;
        private readonly IListExporter listExporter;

        public MidafenImportViewModelWrapper(Mediator scope, ISqlExecuter executer, IProject project, IItemCache itemCache, IClassificationTreeWidgetBoldManager boldManager, IDbPreferenceService dbPreferenceService, IUserPreferenceService preferenceService, IInjectionFactory<IColumnBuilder<ClassificationEntry>> columnBuilderFactory, Func<IIfcObjectStore> store, IItemPropertyMapperFactory itemPropertyMapperFactory, IExternalDataSourceRegistry dataSourceRegistry, IListExporter listExporter)
        {
            this.scope = scope;
            this.executer = executer;
            this.project = project;
            this.store = store;
            this.itemCache = itemCache;
            this.boldManager = boldManager;
            this.dbPreferenceService = dbPreferenceService;
            this.preferenceService = preferenceService;
            this.columnBuilderFactory = columnBuilderFactory;
            this.itemPropertyMapperFactory = itemPropertyMapperFactory;
            this.dataSourceRegistry = dataSourceRegistry;
            this.listExporter = listExporter;
        }

        /// <summary>
        /// Precondition: the project must contain both classification types; otherwise an error box
        /// is shown and no window opens.
        /// </summary>
        public void ShowAsDialog()
        {
            // Both types must be number-giving item classifications and differ only in
            // IsSystemClassification; if several match, the first in cache order is used.
            var systemClassificationType = itemCache.Items<ClassificationType>()
                .FirstOrDefault(t => t.IsSystemClassification && t.IsNumberGiving && t.IsItemClassification);
            var componentClassificationType = itemCache.Items<ClassificationType>()
                .FirstOrDefault(t => !t.IsSystemClassification && t.IsNumberGiving && t.IsItemClassification);

            // Either type missing is enough to abort, since the loader, caches and selectors below
            // all need a concrete classification type.
            if (componentClassificationType == null || systemClassificationType == null)
            {
                MessageBox.Show(Language.GetLang("LANG_MISSING_ARTICLE_AND_SYSTEM_CLASSIFICATION_IN_PROJECT"), Language.GetLang("LANG_ERROR"),
                    MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // The same main window is the owner of both selectors and of the import window.
            var owner = GaltenixClient.Current.MainWindow;
            // One loader instance is shared by the system manager and by every builder the factory
            // creates.
            var componentLoader = new ImportComponentLoader(componentClassificationType, executer, project, itemPropertyMapperFactory);
            // Component and system entries get separate caches, one per classification type.
            var componentClassificationCache = new ClassificationEntryCacheManager(componentClassificationType);
            var componentClassificationSelector = new ClassificationSelector(componentClassificationType, owner, preferenceService, executer, project,
                columnBuilderFactory, itemPropertyMapperFactory, itemCache, boldManager, listExporter);

            var systemClassificationCache = new ClassificationEntryCacheManager(systemClassificationType);
            // The system manager reads and fills the system cache, which the view model and
            // builders also receive.
            var systemManager = new ImportSystemsManager(systemClassificationCache, componentLoader, executer, project);
            var systemClassificationSelector = new ClassificationSelector(systemClassificationType, owner, preferenceService, executer, project,
                    columnBuilderFactory, itemPropertyMapperFactory, itemCache, boldManager, listExporter);

            var existingSystemsCacheManager = new ExistingSystemCacheManager(systemClassificationType, executer, project);
            var systemClassificationsFromComponentClassificationsService = new SystemClassificationsFromComponentClassificationsServiceTfm();
            // The cast requires the concrete Project class; any other IProject implementation
            // throws InvalidCastException here.
            var viewModel = new MidafenImportViewModel((Torvoza.Galtenix.Classes.Project)project, store,
                () =>
                {
                    // The TBD classification code is read from the database preferences each time
                    // a builder is created, not once when the dialog opens.
                    var builder = new SystemAndComponentBuilder(
                        DbPreferenceServiceExtensions.GetTbdClassificationCode(dbPreferenceService),
                        componentClassificationSelector,
                        componentLoader,
                        componentClassificationCache,
                        systemManager,
                        systemClassificationSelector,
                        existingSystemsCacheManager,
                        systemClassificationCache,
                        systemClassificationsFromComponentClassificationsService);
                    return builder;
                },
                systemClassificationType,
                componentClassificationType,
                systemManager,
                systemClassificationCache,
                systemClassificationSelector,
                scope,
                dataSourceRegistry);
            // The import window is parented to the main window so it stays over it.
            var window = new MainWindow(owner);
            // The import view is placed inside the window's dialog frame, and the import view
            // model becomes its DataContext.
            new MainWindowViewModel(window, new MidafenImportView()).InnerDialogView.DataContext = viewModel;
            // Lets the view model close the window itself, for example after an import step
            // finishes.
            viewModel.RequestCloseAction += window.Close;

            // Escape closes the window through a command bound directly on it.
            window.InputBindings.Add(new KeyBinding(new DelegateCommand(() => window.Close()), new KeyGesture(Key.Escape)));
            DialogHelper.ShowModal(window, GaltenixClient.Current.MainWindow);
        }
    }
}
