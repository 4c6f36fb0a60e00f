/*
 * Registers the ArchiCAD add-in's services in a Ninject kernel. Bindings built with ToMethod run
 * on every resolution, so the project-dependent ones read ProjectBase.CurrentInstance at that
 * moment rather than at load time. One Mediator is created during Load and bound as a constant.
 * ACCallbackHandler is built with lazily resolved readers and parsers and also backs the
 * model-method, objects-in-room and model-selection interfaces. Sync managers are built per
 * Galtenix type through a type map and reflection, and the image upload service is obtained for
 * rooms.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using AddIns.Frontend.WPF;
using AddIns.Frontend.WPF.Common;
using AddIns.Frontend.WPF.DisplayablePropertyProviders;
using AddIns.Frontend.WPF.Panel;
using AddIns.Frontend.WPF.PropertyPanel;
using Desktop.Common;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Images.Services;
using Desktop.Common.MainViews;
using Desktop.Common.Notification;
using Desktop.Common.Perspective;
using Desktop.Common.Perspective.Infrastructure;
using Desktop.Common.Property;
using Domain;
using Domain.DynGui;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Infrastructure.Preferences;
using Integration.Concepts;
using Integration.Concepts.Model;
using Integration.Concepts.Syncing;
using Ninject;
using Ninject.Activation;
using Ninject.Modules;
using Torvoza.Galtenix.ArchiCAD._Services;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Torvoza.Galtenix.ArchiCAD.Commands.Occurrence;
using Torvoza.Galtenix.ArchiCAD.Commands.Room;
using Torvoza.Galtenix.ArchiCAD.Dialogs;
using Torvoza.Galtenix.ArchiCAD.Linking;
using Torvoza.Galtenix.ArchiCAD.PropertyPanel;
using Torvoza.Galtenix.ArchiCAD.ViewModel;
using Torvoza.Galtenix.Classes;
using AbstractRoom = Domain.AbstractRoom;
using Article = Domain.Article;
using IProject = Domain.IProject;
using Occurrence = Domain.Occurrence;
using Room = Domain.Room;
using Torvoza.Galtenix.SYVARO;
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.Units;
using Mediator = Frontend.Infrastructure.Notification.Mediator;
using IAppSettings = Frontend.WPF.ClientConfiguration.IAppSettings;
using IItemCache = Domain.Services.IItemCache;

namespace Torvoza.Galtenix.ArchiCAD.Configuration
{
    public class ArchiCadModule : NinjectModule
    {
        public override void Load()
        {
            Bind<IMessenger>().ToConstant(Messenger.GlobalMessenger).InSingletonScope();
            // Each resolution builds new AppSettings for whichever project is current at that
            // time.
            Bind<IAppSettings>().ToMethod(context => new AppSettings(ProjectBase.CurrentInstance));
            Bind<IProject>().ToMethod(context => ProjectBase.CurrentInstance);
            // Consumers that receive this Func read the current project each time they call it,
            // not once at injection.
            Bind<Func<IProject>>().ToMethod(context => (() => ProjectBase.CurrentInstance));
            // These two bindings dereference CurrentInstance, so resolving them while no project
            // is current throws a NullReferenceException.
            Bind<IItemCache>().ToMethod(context => ProjectBase.CurrentInstance.Cache);
            Bind<IWindowCacheProvider>().ToMethod(c => ProjectBase.CurrentInstance.AppData);
            Bind<IPerspectiveModule>().To<ArchicadPerspectiveModule>();
            Bind<ILoginProvider>().ToConstant(ArchicadLoginProvider.Instance);
            Bind<IArchiCADContextProxy>().ToMethod(c => ArchiCADContext.Proxy);
            // Every Mediator resolved from this kernel is this one instance named ArchiCAD, so all
            // commands taking a Mediator scope receive the same object.
            var mediator = new Mediator("ArchiCAD");
            Bind<Mediator>().ToConstant(mediator);
            // Singleton scope keeps one notifier of each kind per kernel.
            Bind<IPropertyPaneVisibilityNotifier>().To<PropertyPaneVisibilityNotifier>().InSingletonScope();
            Bind<IModelEquipmentVisibilityNotifier>().To<ModelEquipmentVisibilityNotifier>().InSingletonScope();
            Bind<ISelectionBasedContentProvider>().To<ArchicadPanelContentProvider>();
            Bind<IExternalSelectionProvider>().To<ExternalSelectionProvider>();
            Bind<ILinkerProvider>().To<LinkerProvider>();
            // Each factory resolves its view model from the kernel every time it is invoked, so
            // view models are obtained on demand rather than at injection.
            Bind<Func<LinkedItemPropertyTypeViewModel>>().ToMethod(c => () => c.Kernel.Get<LinkedItemPropertyTypeViewModel>());
            Bind<Func<PropertyControlViewModel>>().ToMethod(c => () => c.Kernel.Get<PropertyControlViewModel>());
            Bind<Func<InvalidSelectionViewModel>>().ToMethod(c => () => c.Kernel.Get<InvalidSelectionViewModel>());
            Bind<Func<LinkToArchicadViewModel>>().ToMethod(c => () => c.Kernel.Get<LinkToArchicadViewModel>());
            Bind<ILinkedItemDisplayablePropertySaver>().To<DisplayablePropertySaver>();
            Bind<ILinkedItemDisplayablePropertiesProviders>().To<AcDisplayablePropertiesProviders>();
            Bind<IAttributeConfigurationDialogService>().To<AttributeConfigurationDialogService>();
            Bind<IUnitTypeInfoLoader>().To<UnitTypeInfoLoader>();
            Bind<ILegacyDialog>().To<LegacyDialog>();
            // One GetMainWindow instance is kept. Its delegate reads
            // GaltenixClient.Current.MainWindow only when invoked, so it sees the window that is
            // current at that time.
            Bind<GetMainWindow>().ToMethod(x => new GetMainWindow(() => GaltenixClient.Current.MainWindow)).InSingletonScope();
            Bind<ISyncDirectionIconFactory>().To<SyncDirectionIconFactory>();
            Bind<IInstanceConfigProvider>().To<InstanceConfigProvider>();
            Bind<ILinkedItemAttributeConfigurationProvider>().To<AcLinkedItemAttributeConfigurationProvider>().InSingletonScope();
            // Each dependency is wrapped in Lazy, so the kernel resolves a reader or parser only
            // when the handler first uses its Value. The binding has no scope, so each resolution
            // constructs a new handler.
            Bind<ACCallbackHandler>().ToMethod(context => new ACCallbackHandler(
                    new Lazy<ICanReadElementParameterValues>(() => context.Kernel.Get<ReadZoneParameterValues>()),
                    new Lazy<ICanReadElementParameterValues>(() => context.Kernel.Get<ReadObjectParameterValues>()),
                    new Lazy<ICanParseIFCAttributeDefinition>(() => context.Kernel.Get<ICanParseIFCAttributeDefinition>()),
                    new Lazy<ICanParseIFCPropertyDefinition>(() => context.Kernel.Get<ICanParseIFCPropertyDefinition>()),
                    new Lazy<ICanGetZones>(() => context.Kernel.Get<ICanGetZones>()),
                    new Lazy<ICanGetObjects>(() => context.Kernel.Get<ICanGetObjects>()),
                    new Lazy<ACPropDefSerializer>(() => context.Kernel.Get<ACPropDefSerializer>())
                )
            );

            // Each of these three bindings resolves a separate ACCallbackHandler, because that
            // binding is unscoped.
            Bind(typeof(IModelMethodsProvider<>)).ToMethod(context => context.Kernel.Get<ACCallbackHandler>());
            Bind<ICanGetObjectsInRoom>().ToMethod(context => context.Kernel.Get<ACCallbackHandler>());
            Bind<ICanSelectObjectsInModel>().ToMethod(context => context.Kernel.Get<ACCallbackHandler>());

            Bind<ICommandFactory>().To<CommandFactory>();
            Bind<ILinkInstanceCommand>().To<LinkObjectCommand>();
            Bind<IShowArticlePropertyDialog>().To<ShowArticlePropertyDialog>();

            // Maps each Galtenix domain type to its ArchiCAD element type; Article and Occurrence
            // both map to ACObjectItem.
            var typeMap = new Dictionary<Type, Type>()
            {
                {typeof(Room), typeof(AcZoneItem)},
                {typeof(Article), typeof(ACObjectItem)},
                {typeof(Occurrence), typeof(ACObjectItem)}
            };

            // For ISyncDataManager<Room> the map gives AcZoneItem, so an ACSyncManager<AcZoneItem,
            // Room> is created by reflection, with the current configuration for Room as its
            // constructor argument. A type argument missing from typeMap throws
            // KeyNotFoundException.
            Bind(typeof(ISyncDataManager<>)).ToMethod(context =>
            {
                var galtenixObjectType = context.GenericArguments.First();
                var archicadObjectDuct = typeMap[galtenixObjectType];
                var syncmngType = typeof(ACSyncManager<,>).MakeGenericType(archicadObjectDuct, galtenixObjectType);
                var config = context.Kernel.Get<IConfigurationProviderMap>().GetCurrentConfigurationFor(galtenixObjectType);
                return Activator.CreateInstance(syncmngType, config);
            });

            Bind<IImageUploadService>().ToMethod(CreateImageUploadService);

        }

        /// <summary>
        /// Asks the resolver for the upload service used for AbstractRoom and hands it the item
        /// builder factory and user preference service from the kernel.
        /// </summary>
        private static IImageUploadService CreateImageUploadService(IContext context)
        {
            return context.Kernel.Get<IImageUploadServiceResolver>().GetUploadServiceFor(typeof (AbstractRoom),
                context.Kernel.Get<IDbItemBuilderFactory>(),
                context.Kernel.Get<IUserPreferenceService>()
                );
        }
    }

    /// <summary>
    /// Only ModuleType is fixed, to Rooms. The get-only properties are never assigned here and keep
    /// their type defaults, while IsSelected, LayoutChoices and CurrentLayout hold whatever callers
    /// set.
    /// </summary>
    public class ArchicadPerspectiveModule : IPerspectiveModule
    {
        public string Title { get; }
        public string IconResourceName { get; }
        public bool IsSelected { get; set; }
        public bool HasMainButton { get; }
        public int MainButtonDesiredOrder { get; }
        public SidebarState SidebarState { get; }
        public SidebarOverlapBehavior OverlapBehavior { get; }
        public Type ViewConfigurationType { get; }
        public Key KeybindingKey { get; }
        public ModifierKeys KeybindingModifiers { get; }
        public ModuleType ModuleType => ModuleType.Rooms;
        public List<Layout> LayoutChoices { get; set; }
        public Desktop.Common.Toolbar.IToolbarConfiguration ToolbarConfiguration { get; }
        public Desktop.Common.Focus.IFocusRules FocusRules { get; }
        public Layout CurrentLayout { get; set; }
        public IViewsHandler Views { get; }
    }
}
