/*
 * Drives the systems import dialog. Choosing a configuration rebuilds the preview from the current
 * IFC object store, selecting exactly one preview element shows its properties, and the import
 * command passes the listed systems to ImportSystemsCommand together with a component persister
 * built from the client's container. The selected configuration is the shared state: setting it
 * re-points the property view models, subscribes to its change event and rebuilds the list, so any
 * later edit to it rebuilds again. Opening another file clears the configuration and reopens the
 * configuration dialog. Build progress is reported through the class's own IProgress members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Domain;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.ViewModel;
using Ifc.Base;
using Ifc.Base.IfcClasses;
using Integration.Concepts;
using Integration.Concepts.ConnectionStatus;
using Integration.IFCImport.Systems.Command;
using Integration.IFCImport.Systems.DialogService;
using Integration.IFCImport.Systems.ImportConfiguration;
using Integration.IFCImport.Systems.Model;
using Integration.Ifc;
using Languages;
using Torvoza.Galtenix.Classes;
using Container = Frontend.Infrastructure.DI.Container;
using IfcElement = Ifc.Base.IfcClasses.IfcElement;

namespace Integration.IFCImport.Systems.ViewModel
{
    /// <summary>
    /// The systems import dialog (MidafenImportView): picks an import configuration, builds the
    /// preview of systems and components from the open IFC model, shows the properties of the
    /// selected element and imports the included systems. The WPF client's version of 034's view
    /// model: the model comes from the IFC data source's object store, not from an EDM connection.
    /// </summary>
    public class MidafenImportViewModel : ViewModelBase, IProgress
    {
        private readonly Project project;
        /// <summary>
        /// Called anew on every read of ObjectStore, so a build always sees the store of the model
        /// open at that moment.
        /// </summary>
        private readonly Func<IIfcObjectStore> store;
        private readonly Func<SystemAndComponentBuilder> builderFactory;
        private readonly ImportSystemsManager systemManager;
        private readonly IClassificationEntryCacheManager systemClassificationCache;
        private readonly IClassificationSelector systemClassificationSelector;
        private readonly Mediator scope;
        private readonly IExternalDataSourceRegistry dataSourceRegistry;
        /// <summary>
        /// These three property view models are created once and reused; ShowProperties only swaps
        /// which one is exposed.
        /// </summary>
        private readonly InstancePropertiesViewModel instancePropertiesViewModel = new InstancePropertiesViewModel();
        private readonly ComponentPropertiesViewModel componentPropertiesViewModel = new ComponentPropertiesViewModel();
        private readonly SystemPropertiesViewModel systemPropertiesViewModel = new SystemPropertiesViewModel();
        private TdbImportConfiguration selectedConfiguration;

        public MidafenImportViewModel(Project project, Func<IIfcObjectStore> store, Func<SystemAndComponentBuilder> builderFactory,
            ClassificationType systemClassificationType, ClassificationType componentClassificationType, ImportSystemsManager systemManager,
            IClassificationEntryCacheManager systemClassificationCache, IClassificationSelector systemClassificationSelector,
            Mediator scope, IExternalDataSourceRegistry dataSourceRegistry)
        {
            this.project = project;
            this.store = store;
            this.builderFactory = builderFactory;
            this.systemManager = systemManager;
            this.systemClassificationCache = systemClassificationCache;
            this.systemClassificationSelector = systemClassificationSelector;
            this.scope = scope;
            this.dataSourceRegistry = dataSourceRegistry;
            SystemClassificationType = systemClassificationType;
            ComponentClassificationType = componentClassificationType;

            // Read once at construction and sorted by label; configurations added later do not
            // appear until a new view model is made.
            Configurations = new TdbImportConfigurationBuilder(project).GetAllItems().OrderBy(conf => conf.Label).ToList();

            // This dialog has no 3D viewer, so the preview's zoom entry is never enabled.
            SystemListViewModel = new SystemsPreviewViewModel(new DelegateCommand(param => { }, param => false), systemManager, systemClassificationSelector);
            SystemListViewModel.PropertyChanged += (sender, args) =>
            {
                // Only a change of the selection collection matters here. Exactly one selected
                // element shows its properties; zero or several pass null, which clears the
                // current panel.
                if (args.PropertyName == nameof(SystemsPreviewViewModel.SelectedPreviewElements))
                {
                    var selected = SystemListViewModel.SelectedPreviewElements;
                    ShowProperties(selected.Count == 1 ? selected[0] : null);
                }
            };

            OpenIfcFileCommand = new DelegateCommand(param => OpenIfcFile());
            SelectImportConfigurationCommand = new DelegateCommand(param => SelectImportConfiguration());
            // The window starts enabled; only OpenIfcFile disables it, and only while the file is
            // being opened.
            IsImportWindowEnabled = true;
        }

        /// <summary>Raised when the import has finished and the window should close.</summary>
        public event System.Action RequestCloseAction;

        public ClassificationType SystemClassificationType { get; }

        public ClassificationType ComponentClassificationType { get; }

        /// <summary>
        /// Can be null, in which case BuildComponentList leaves the preview empty.
        /// </summary>
        public IIfcObjectStore ObjectStore => store();

        public IEnumerable<TdbImportConfiguration> Configurations { get; }

        public SystemsPreviewViewModel SystemListViewModel { get; }

        public PropertiesViewModel PropertiesViewModel { get; private set; }

        public bool IsImportWindowEnabled { get; private set; }

        public bool ShowProgress { get; private set; }

        /// <summary>
        /// Derived from ShowProgress, so SetShowProgress must raise the change for both.
        /// </summary>
        public Cursor Cursor => ShowProgress ? Cursors.Wait : null;

        public int ProgressMax { get; private set; }

        public int ProgressValue { get; private set; }

        public string ProgressText { get; private set; }

        public int Position
        {
            get { return ProgressValue; }
            // Writing Position raises the change for ProgressValue, not for Position, so bindings
            // on ProgressValue follow progress set through this member.
            set { ProgressValue = value; OnPropertyChanged(nameof(ProgressValue)); }
        }

        public TdbImportConfiguration SelectedConfiguration
        {
            get { return selectedConfiguration; }
            set
            {
                // Assigning the same configuration again does nothing, so it neither rebuilds the
                // list nor subscribes twice.
                if (selectedConfiguration == value)
                {
                    return;
                }

                // The old configuration is detached before the new one is attached, so only edits
                // to the current configuration trigger a rebuild.
                if (selectedConfiguration != null)
                {
                    selectedConfiguration.ConfigurationChangedEvent -= HandleConfigurationChangedEvent;
                }

                selectedConfiguration = value;
                if (selectedConfiguration != null)
                {
                    selectedConfiguration.ConfigurationChangedEvent += HandleConfigurationChangedEvent;
                }

                // The system properties view model is not given the configuration; only the
                // instance and component ones are.
                instancePropertiesViewModel.SetCurrentConfiguration(value);
                componentPropertiesViewModel.SetCurrentConfiguration(value);
                // A null value still reaches BuildComponentList, which then just clears the
                // preview.
                BuildComponentList(value);
                OnPropertyChanged(nameof(SelectedConfiguration));
            }
        }

        public DelegateCommand OpenIfcFileCommand { get; }

        public DelegateCommand SelectImportConfigurationCommand { get; }

        /// <summary>
        /// A new command on every read, holding the systems as they are listed at that moment.
        /// The component persister works on the system classification cache this dialog shares
        /// with the systems manager and creates new items classified by this dialog's component
        /// and system classification types; its services come from the client's container.
        /// </summary>
        public System.Windows.Input.ICommand ImportSystemsCommand
        {
            get
            {
                // The persister takes its services from the global container on each read, while
                // the classification cache and types come from this dialog.
                var container = Container.Instance;
                var componentPersister = new ImportComponentPersister(
                    container.Get<Domain.Services.ICreateOccurrenceService>(),
                    container.Get<Domain.Services.IOccurrenceIfcGuidPersister>(),
                    new ImportArticlePersister(ComponentClassificationType, SystemClassificationType),
                    container.Get<Domain.Services.Systems.IPrimarySystemService>(),
                    systemClassificationCache,
                    container.Get<Infrastructure.ORM.Property.Mapper.IItemPropertyMapperFactory>(),
                    container.Get<Infrastructure.ORM.IDbItemBuilderFactory>());
                // The systems are copied into a list now, but the can-execute check queries the
                // live list each time: it is true when at least one system is included and has a
                // classification.
                return new ImportSystemsCommand(this, SystemListViewModel.GetSystems().ToList(), project, systemManager, componentPersister, scope,
                    param => SystemListViewModel.GetSystems().Any(s => s.IsIncluded && s.Classification != null));
            }
        }

        public void HandleImportConfigurationSelected(TdbImportConfiguration configuration)
        {
            SelectedConfiguration = configuration;
        }

        /// <summary>
        /// Builds the preview: one system per IFC system that holds components, then the
        /// components in no system, grouped by the system classification their codes suggest.
        /// </summary>
        public void BuildComponentList(TdbImportConfiguration config)
        {
            SystemListViewModel.ClearImportSystems();
            // With no configuration the store is not even read; either null leaves the cleared,
            // empty preview.
            var objectStore = config == null ? null : ObjectStore;
            if (objectStore == null)
            {
                return;
            }

            var builder = builderFactory();
            var systems = objectStore.GetAllWithSubtypes<IfcSystem>();
            // Components not in a system are the elements with no assignments or with no
            // IfcRelAssignsToGroup among them; the others are reached through their systems.
            var componentsNotInSystem = objectStore.GetAllWithSubtypes<IfcElement>().Where(e => e.HasAssignments == null || !e.HasAssignments.OfType<IfcRelAssignsToGroup>().Any()).Cast<IfcObject>().ToList();
            // The maximum counts both kinds, e.g. 3 systems and 7 loose components give 10; the
            // loop below advances once per system, and passing this view model to the builder lets
            // it report progress for the loose components.
            Initialize(0, systems.Count + componentsNotInSystem.Count, 1);
            SetShowProgress(true);

            var counter = 0;
            foreach (var system in systems)
            {
                AdvanceAndProgress(string.Format(Language.GetLang("LANG_NUMBER_OF_SYSTEMS"), ++counter, systems.Count));
                // Each system view model gets its own clone of the configuration while sharing one
                // builder.
                var systemViewModel = new SystemViewModel(system, config.Clone(), builder, SystemListViewModel, systemManager, systemClassificationSelector);
                // Systems whose build found no components are left out of the preview.
                if (systemViewModel.ImportComponents.Count > 0)
                {
                    SystemListViewModel.AddSystem(systemViewModel);
                }
            }

            var components = builder.BuildComponentsFromIfcObjects(componentsNotInSystem, config, null, this);
            // A null suggestion and an empty one fall into the same group; for example suggestions
            // "A", null and "" give two groups, keyed "A" and "".
            foreach (var group in components.GroupBy(c => c.SystemClassificationSuggestion ?? string.Empty))
            {
                var systemViewModel = new SystemViewModel(config, group, SystemListViewModel, systemManager, systemClassificationSelector);
                // The empty key is never looked up, so those components always land in the unnamed
                // system.
                var entry = string.IsNullOrEmpty(group.Key) ? null : systemClassificationCache.GetClassificationEntryByCode(group.Key);
                if (entry != null)
                {
                    systemViewModel.Classification = new ImportSystemClassification(entry);
                    systemViewModel.Name = entry.Name;
                }
                else
                {
                    // A warning is logged only for a code that was given but has no classification
                    // entry; the empty key is silently named unknown.
                    if (!string.IsNullOrEmpty(group.Key))
                    {
                        builder.LogBuildWarning(string.Format(Language.GetLang("LANG_UNABLE_TO_GET_CLASSIFICATION_FROM_CODE"), group.Key));
                    }

                    systemViewModel.Name = Language.GetLang("LANG_UNKNOWN");
                }

                // Each component is pointed at its new system, and the system is marked included
                // as soon as any of its components is included.
                foreach (var component in group)
                {
                    component.ImportSystem = systemViewModel;
                    if (component.IsIncluded)
                    {
                        systemViewModel.SetIncluded();
                    }
                }

                SystemListViewModel.AddSystem(systemViewModel);
            }

            // Runs after every system is listed, using the current thread's dispatcher; the
            // warnings it and the build collected are then published through Warnings.
            builder.ValidateAndAddExistingSystems(SystemListViewModel, System.Windows.Threading.Dispatcher.CurrentDispatcher);
            SetShowProgress(false);
            Warnings = builder.ClassificationWarnings;
            OnPropertyChanged(nameof(Warnings));
        }

        /// <summary>The classification warnings of the last build, one per line; empty when there were none.</summary>
        public string Warnings { get; private set; }

        public void Initialize(int start, int to, int unitSize)
        {
            // Only the maximum is used; the start and unit size are ignored, and the value always
            // restarts at zero.
            ProgressMax = to;
            ProgressValue = 0;
            OnPropertyChanged(nameof(ProgressMax));
            OnPropertyChanged(nameof(ProgressValue));
        }

        public void AdvanceAndProgress(string text)
        {
            // Each call moves the value on by one and replaces the text.
            ProgressValue++;
            ProgressText = text;
            OnPropertyChanged(nameof(ProgressValue));
            OnPropertyChanged(nameof(ProgressText));
        }

        public void AppendProgress(string text)
        {
            // The text is replaced, the value left as it is.
            ProgressText = text;
            OnPropertyChanged(nameof(ProgressText));
        }

        public void IncrementProgressBy(int diff)
        {
            ProgressValue += diff;
            OnPropertyChanged(nameof(ProgressValue));
        }

        internal void CloseWindow()
        {
            // Does nothing when no window listens.
            RequestCloseAction?.Invoke();
        }

        private void SetShowProgress(bool show)
        {
            ShowProgress = show;
            OnPropertyChanged(nameof(ShowProgress));
            OnPropertyChanged(nameof(Cursor));
        }

        private void ShowProperties(PreviewElementViewModel element)
        {
            PropertiesViewModel properties;
            // Components and systems reuse their cached panel with the element swapped in; any
            // other element, or null, clears the shown panel but keeps it exposed.
            if (element is ComponentViewModel component)
            {
                componentPropertiesViewModel.Component = component;
                properties = componentPropertiesViewModel;
            }
            else if (element is SystemViewModel system)
            {
                systemPropertiesViewModel.System = system;
                properties = systemPropertiesViewModel;
            }
            else
            {
                PropertiesViewModel?.ClearProperties();
                return;
            }

            // Change is raised only when the panel type switches, e.g. from a component to a
            // system; selecting another component updates the same instance.
            if (properties != PropertiesViewModel)
            {
                PropertiesViewModel = properties;
                OnPropertyChanged(nameof(PropertiesViewModel));
            }
        }

        /// <summary>
        /// Opens another model through the IFC data source, as the ribbon's open command does
        /// (the open model is saved first if the user wants), then asks for the configuration
        /// again, so the preview is rebuilt from the new model.
        /// </summary>
        private void OpenIfcFile()
        {
            // Without a registered IFC data source the command does nothing.
            var ifcDataSource = dataSourceRegistry.GetAvailableDataSources().OfType<IIfcDataSource>().FirstOrDefault();
            if (ifcDataSource == null)
            {
                return;
            }

            var result = Container.Instance.Get<Frontend.WPF.Dialogs.IOpenFileDialogService>().OpenFileDialog(new Frontend.WPF.Dialogs.OpenFileDialogArgs
            {
                Filter = "step files (*.ifc)|*.ifc|stp files (*.stp)|*.stp"
            });
            // A cancelled dialog (Result false or null) leaves the open model and the preview
            // untouched.
            if (result.Result != true)
            {
                return;
            }

            // The window stays disabled while the model is closed and opened; the finally block
            // re-enables it even if opening throws.
            IsImportWindowEnabled = false;
            OnPropertyChanged(nameof(IsImportWindowEnabled));
            try
            {
                // Closing comes first, and saving is offered only when a model is connected and
                // its file has changed.
                if (ifcDataSource.IsConnected)
                {
                    if (Container.Instance.Get<IIfcFileStatus>().IfcFileHasChanged
                        && Container.Instance.Get<Frontend.WPF.Services.IMessageBoxService>().Confirm(Language.GetLang("LANG_CONFIRM_SAVING_IFC_MODEL_BEFORE_CLOSING_CONNECTION"), string.Empty))
                    {
                        ifcDataSource.SaveConfirm();
                    }

                    ifcDataSource.Close();
                }

                ifcDataSource.OpenIfcFile(result.FileNames.First());
            }
            finally
            {
                IsImportWindowEnabled = true;
                OnPropertyChanged(nameof(IsImportWindowEnabled));
            }

            // Clearing the configuration detaches its change event and empties the preview built
            // from the old model before the dialog asks for a configuration again; an exception
            // while opening skips both steps.
            SelectedConfiguration = null;
            SelectImportConfiguration();
        }

        private void SelectImportConfiguration()
        {
            // The dialog starts on the current configuration, or on the first one by label when
            // none is chosen yet; with no configurations at all it gets null.
            var config = SelectedConfiguration ?? Configurations.FirstOrDefault();
            var viewModel = new SelectImportConfigurationViewModel(this, config);
            Frontend.WPF.Dialogs.DialogServiceBase.CommonDialogService.ShowDialog<View.SelectImportConfigurationView>(this, viewModel);
        }

        private void HandleConfigurationChangedEvent(object sender, EventArgs e)
        {
            // Every edit to the current configuration rebuilds the whole preview, discarding the
            // system and component view models built before.
            BuildComponentList(selectedConfiguration);
        }
    }
}
