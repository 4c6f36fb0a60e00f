/*
 * Registers the Revit add-in's services with Ninject and tracks the Revit command context they
 * read. RevitModule.Load binds interfaces to constants fixed at load time, to methods that read
 * the current project or command data on each resolution, or to types; some bindings are chosen by
 * what is being built. CurrentRevitCommandData keeps a stack of command data and UI documents,
 * which SetCurrent pushes and ClearCurrent pops. RevitExternalFamilyType exposes one family type
 * as an external item, read and written through its document's FamilyManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AddIns.Frontend.WPF;
using AddIns.Frontend.WPF.Common;
using AddIns.Frontend.WPF.DisplayablePropertyProviders;
using AddIns.Frontend.WPF.Panel;
using AddIns.Frontend.WPF.PropertyPanel;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Desktop.Common;
using Desktop.Common.Commands;
using Desktop.Common.Images.Services;
using Desktop.Common.MainViews;
using Desktop.Common.Property.Model;
using Domain;
using Domain.DynGui;
using Domain.Services;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Infrastructure.Preferences;
using Frontend.WPF.Multithreading;
using Infrastructure.ORM;
using Infrastructure.Units;
using Integration.Concepts;
using Integration.Components.Loading;
using Integration.Concepts.Model;
using Torvoza.Galtenix.Addins.OccurrenceSync;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.Classes;
using IProject = Domain.IProject;
using Occurrence = Domain.Occurrence;
using Torvoza.Galtenix.MVVM.Multithreading;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.Classes.CategoryConfiguration;
using Torvoza.Galtenix.Revit.Classes.InstanceImageImport;
using Torvoza.Galtenix.Revit.Linking;
using Torvoza.Galtenix.Revit.PropertyPanel;
using Torvoza.Galtenix.Revit.RevitServices;
using Torvoza.Galtenix.SYVARO;
using Ninject;
using Ninject.Activation;
using Ninject.Modules;
using IAppSettings = Frontend.WPF.ClientConfiguration.IAppSettings;

namespace Torvoza.Galtenix.Revit.Configuration
{
    using IExternalAttributeDefinition = Integration.Concepts.IExternalAttributeDefinition;
    using IExternalItem = Integration.Concepts.Model.IExternalItem;
	public class RevitModule : NinjectModule
	{
		public override void Load()
		{
			// Scope callback for IDocumentCategoryCache. Ninject reuses one instance per distinct
			// object returned here, so the cache is shared while Scenarios.ActiveDocumentScope
			// returns the same object.
			object ActiveDocumentScope(IContext x)
			{
				return Scenarios.ActiveDocumentScope;
			}

			// One Mediator is created per Load call and bound as a constant, so every resolution
			// from this kernel gets that same instance.
			var mediator = new Mediator("Revit");
			// ToConstant bindings capture their value now, while Load runs. ToMethod bindings such
			// as IProject and IItemCache call CurrentProject() on each resolution, so they follow
			// ProjectBase.CurrentInstance when it changes.
			Bind<ICurrentRevitCommandData>().ToConstant(CurrentRevitCommandData.CurrentInterface).InSingletonScope();
			Bind<IMessenger>().ToConstant(Messenger.GlobalMessenger).InSingletonScope();
			Bind<IPropertyPaneVisibilityNotifier>().To<RevitPropertyPaneVisibilityNotifier>().InSingletonScope();
			Bind<GetMainWindow>().ToMethod(x => new GetMainWindow(() => GaltenixClient.Current.MainWindow)).InSingletonScope();
			Bind<Mediator>().ToConstant(mediator).InSingletonScope();
			Bind<GetCurrentRevitCommandData>().ToMethod(x => new GetCurrentRevitCommandData(() => CurrentRevitCommandData.Instance));
			Bind<IAppSettings>().ToMethod(c => new AppSettings(CurrentProject()));
			Bind<IProject>().ToMethod(c => CurrentProject());
			// Binds the method group itself, so consumers get a delegate that reads the project
			// when called, not a project fixed at injection time.
			Bind<Func<IProject>>().ToMethod(c => CurrentProject);
			Bind<IItemCache>().ToMethod(c => CurrentProject().Cache);
			Bind<ProjectBase>().ToMethod(c => CurrentProject());
			Bind(typeof (IAddonOccurrenceSyncer<RevitInstance>)).To(typeof (RevitOccurrenceSyncer<RevitInstance>));
			// The same plugin object is bound here as the default attribute configuration provider
			// and below as the login provider. The room configuration methods at the end of this
			// class resolve it through this binding.
			Bind(typeof (IDefaultAttributeConfigurationProvider)).ToConstant(GaltenixRevitPlugin.Plugin);
			Bind(typeof (IOccurrenceCategoryAttributeConfigurationProvider)).To(typeof (OccurrenceCategoryAttributeConfigurationProvider));
			Bind(typeof (IItemCategoryAttributeConfigurationProvider)).To(typeof (ItemCategoryAttributeConfigurationProvider));
			Bind(typeof (IOccurrenceAttributeConfigurationRepository)).To(typeof (OccurrenceAttributeConfigurationRepository));
			Bind(typeof (IItemAttributeConfigurationRepository)).To(typeof (ItemAttributeConfigurationRepository));
			Bind(typeof (IRevitCommandData)).ToMethod(context => CurrentRevitCommandData.Instance);

			Bind<ICommandFactory>().To<CommandFactory>();
			Bind<IAsyncHelper>().To<AsyncController>();
			Bind<IArticleAttributeConfigurationBuilder>().ToMethod(context => ArticleAttributeConfigurationBuilder.GetBuilderWrite());
			Bind<IPerspectiveModule>().To<RevitPerspectiveModule>();
			Bind<ILinkedItemDisplayablePropertySaver>().To<RevitItemDisplayablePropertySaver>();
			Bind<ILoginProvider>().ToConstant(GaltenixRevitPlugin.Plugin);
			Bind<IWindowCacheProvider>().ToMethod(c => ProjectBase.CurrentInstance.AppData);
			Bind<IUnitTypeInfoLoader>().To<UnitTypeInfoLoader>();
			Bind<IDynElementGroupBuilder>().To<ElementGroupBuilder>();
			Bind<ILegacyDialog>().To<LegacyDialog>();
			Bind<IAttributeConfigurationDialogService>().To<AttributeConfigurationDialogService>();
			Bind<Integration.Concepts.Configurations.IAttributeConfigurationFactory>().To<Integration.Concepts.Configurations.AttributeConfigurationFactory>().InSingletonScope();
			// The explicit cast requires the current project's IItemCache to be an ItemsCache. Any
			// other implementation makes this resolution throw InvalidCastException.
			Bind<INotThreadSafeItemCache>().ToMethod(
					context => (ItemsCache) context.Kernel.Get<IItemCache>());
			Bind<ISelectionBasedContentProvider>().To<SelectionBasedContentProvider>();
			Bind<ILinkInstanceCommand>().To<LinkInstanceCommand>();
			Bind<ILinkedItemAttributeConfigurationProvider>().To<RevitLinkedItemAttributeConfigurationProvider>();
			Bind<IExternalSelectionProvider>().To<RevitSelectionProvider>();
			Bind<IExternalSelectionFactory>().To<ExternalSelectionFactory>();
			Bind<IDocumentCategoryCache>().To<DocumentCategoryCache>().InScope(ActiveDocumentScope);
			Bind<IShowArticlePropertyDialog>().To<ShowArticlePropertyDialog>();

			Bind<ILinkedItemDisplayablePropertiesProviders>().To<LinkedItemDisplayablePropertiesProviders>();
			// A contextual binding: IImageUploadService is supplied only when some request further
			// up the resolution chain is for OccurrenceImageUploader.
			Bind<IImageUploadService>().ToMethod(CreateImageUploadService)
				.WhenAnyAncestorMatches(
					context => context.Request.Service == typeof (OccurrenceImageUploader));
			Bind<IAttributeConfigurationProvider>().To<RevitAttributeConfigurationProvider>();
			// The occurrence configuration is read from a freshly resolved
			// IAttributeConfigurationProvider each time a filter is created.
			// GetCurrentRevitCommandData ignores its context, so null is passed, and it throws
			// when no command data has been pushed.
			Bind<IModelNameFilter>().ToMethod(c => new ModelNameFilterConstructor(
				c.Kernel.Get<IAttributeConfigurationProvider>().OccurrenceConfiguration,
				GetCurrentRevitCommandData(null)));

			// Three bindings of one interface are told apart by the provider being built. The room
			// provider gets the room configuration, the room template provider the standard-room
			// configuration, and the room level provider the area configuration.
			Bind<IAttributeConfiguration>().ToMethod(GetCurrentRoomDefaultAttributeConfiguration)
				.WhenHasAncestorOfType<IAttributeConfiguration, RevitRoomDisplayablePropertiesProvider>();
			Bind<IAttributeConfiguration>().ToMethod(GetCurrentRoomTemplateDefaultAttributeConfiguration)
				.WhenHasAncestorOfType<IAttributeConfiguration, RevitRoomTemplateDisplayablePropertiesProvider>();
			Bind<IAttributeConfiguration>().ToMethod(GetCurrentRoomLevelDefaultAttributeConfiguration)
				.WhenHasAncestorOfType<IAttributeConfiguration, RevitRoomLevelDisplayablePropertiesProvider>();
		}

		private static IImageUploadService CreateImageUploadService(IContext context)
		{
			// Asks the resolver for the Occurrence upload service, passing an item builder factory
			// and user preferences resolved from the same kernel.
			var imageUploadServiceResolver = context.Kernel.Get<IImageUploadServiceResolver>();
			var result = imageUploadServiceResolver.GetUploadServiceFor(typeof (Occurrence), context.Kernel.Get<IDbItemBuilderFactory>(),
				context.Kernel.Get<IUserPreferenceService>());
			return result;
		}

		internal static ProjectBase CurrentProject()
		{
			return ProjectBase.CurrentInstance;
		}

		internal static IRevitCommandData GetCurrentRevitCommandData(IContext context)
		{
			return CurrentRevitCommandData.Instance;
		}

		/// <summary>
		/// Invokes the GetCurrentRevitCommandData delegate at once, so the configuration matches
		/// the command data current when the IAttributeConfiguration is requested.
		/// </summary>
		private static IAttributeConfiguration GetCurrentRoomDefaultAttributeConfiguration(IContext context)
		{
			var defaultAttributeConfigurationProvider = context.Kernel.Get<IDefaultAttributeConfigurationProvider>();
			var commandData = context.Kernel.Get<GetCurrentRevitCommandData>();
			return defaultAttributeConfigurationProvider.GetCurrentRoomAttributeConfiguration(commandData.Invoke());
		}

		/// <summary>
		/// Serves RevitRoomLevelDisplayablePropertiesProvider and asks the provider for the area
		/// configuration of the current command data.
		/// </summary>
		private static IAttributeConfiguration GetCurrentRoomLevelDefaultAttributeConfiguration(IContext context)
		{
			var defaultAttributeConfigurationProvider = context.Kernel.Get<IDefaultAttributeConfigurationProvider>();
			var commandData = context.Kernel.Get<GetCurrentRevitCommandData>();
			return defaultAttributeConfigurationProvider.GetCurrentAreaAttributeConfiguration(commandData.Invoke());
		}

		private static IAttributeConfiguration GetCurrentRoomTemplateDefaultAttributeConfiguration(IContext context)
		{
			var defaultAttributeConfigurationProvider = context.Kernel.Get<IDefaultAttributeConfigurationProvider>();
			var commandData = context.Kernel.Get<GetCurrentRevitCommandData>();
			return defaultAttributeConfigurationProvider.GetCurrentStandardRoomAttributeConfiguration(commandData.Invoke());
		}
	}
}



namespace Torvoza.Galtenix.Revit.Classes
{
	/// <summary>
	/// Keeps the command data and its UI document in one stack entry, so they are pushed and popped
	/// together.
	/// </summary>
	internal struct RevitData
	{
		internal IRevitCommandData CommandData { get; set; }
		internal UIDocument UiDocument { get; set; }
	}

	/// <summary>
	/// A single instance, made by the static constructor, holds a stack. A new SetCurrent hides the
	/// entry below it until ClearCurrent pops back to it.
	/// </summary>
	internal class CurrentRevitCommandData : ICurrentRevitCommandData
	{
		private static readonly CurrentRevitCommandData Current;
		private readonly Stack<RevitData> instances = new Stack<RevitData>();

		static CurrentRevitCommandData()
		{
			Current = new CurrentRevitCommandData();
			CurrentInterface = Current;
		}

		public static ICurrentRevitCommandData CurrentInterface { get; }

		/// <summary>
		/// The static accessors go through CurrentInterface because the interface members are
		/// implemented explicitly and cannot be reached on the class type.
		/// </summary>
		public static IRevitCommandData Instance
		{
			get { return CurrentInterface.Instance; }
		}

		public static UIDocument UIDocument
		{
			get { return CurrentInterface.UIDocument; }
		}

		#region Implementation of ICurrentRevitCommandData

		bool ICurrentRevitCommandData.InCommandScope
		{
			get { return instances.Any(); }
		}

		IRevitCommandData ICurrentRevitCommandData.Instance
		{
			get
			{
				// The guard gives callers outside a command scope an explicit message instead of
				// the stack's own empty-stack exception.
				if (!instances.Any())
				{
					throw new InvalidOperationException("Command data can not be resolved. Make sure you are in API context");
				}
				return instances.Peek().CommandData;
			}
		}

		UIDocument ICurrentRevitCommandData.UIDocument
		{
			// With no entry pushed, Stack.Peek throws InvalidOperationException here.
			get { return instances.Peek().UiDocument; }
		}

		#endregion

		/// <summary>
		/// Pair each call with ClearCurrent. Two pushes need two clears before InCommandScope
		/// becomes false.
		/// </summary>
		public static void SetCurrent(IRevitCommandData instance, UIDocument uiDoc)
		{
			Current.instances.Push(new RevitData {CommandData = instance, UiDocument = uiDoc});
		}

		public static void ClearCurrent()
		{
			Current.Clear();
		}


		/// <summary>
		/// Pops only the top entry and does nothing on an empty stack, so a surplus ClearCurrent
		/// throws nothing.
		/// </summary>
		private void Clear()
		{
			if (instances.Any())
			{
				instances.Pop();
			}
		}
	}
}

namespace Torvoza.Galtenix.Revit.Classes
{
    using IExternalAttributeDefinition = Integration.Concepts.IExternalAttributeDefinition;
    using IExternalItem = Integration.Concepts.Model.IExternalItem;
	/// <summary>
	/// Wraps one FamilyType of a family document. Label and Id both return the type's name, so
	/// types are identified by name alone.
	/// </summary>
	internal class RevitExternalFamilyType : IExternalItem
	{
		#region Fields

		private readonly FamilyType type;

		#endregion

		#region Constructors

		public RevitExternalFamilyType(FamilyType element, Document familyDocument)
		{
			type = element ?? throw new ArgumentNullException("element");
			Document = familyDocument;
		}

		#endregion

		#region Properties

		public Document Document { get; set; }
		public string Label => type.Name;
		public List<IExternalAttributeDefinition> MissingAttributes => null;
		public string Id => type.Name;
		public bool IsKeyParamDefined => true;
		public bool IsEditable => true;
		public FamilyType FamilyType => type;
		public List<IExternalAttributeDefinition> ReadOnlyAttributes => null;

		#endregion

		#region Public Methods

		public ElementValue GetElementValue(IExternalAttributeDefinition fromDefinition)
		{
			// Looks up the parameter by the definition's StringId and reads this type's value with
			// the accessor for its storage type; a Double parameter, for example, yields
			// type.AsDouble(param). A missing parameter, or ElementId or None storage, yields
			// ElementValue.Empty.
			var manager = Document.FamilyManager;
			var param = manager.get_Parameter(fromDefinition.StringId);
			if (param == null)
			{
				return ElementValue.Empty;
			}
			switch (param.StorageType)
			{
				case StorageType.Integer:
					return new ElementValue(type.AsInteger(param));
				case StorageType.Double:
					return new ElementValue(type.AsDouble(param));
				case StorageType.String:
					return new ElementValue(type.AsString(param));
				default:
					return ElementValue.Empty;
			}
		}

		public ElementValue GetElementValue(IExternalAttributeDefinition fromDefinition, IGetElementValueRequestType getValueAsRequestType)
		{
			// The request type is not consulted, so both overloads return the same value.
			return GetElementValue(fromDefinition);
		}

		public bool ElementHasParam(IExternalAttributeDefinition externalAttributeDefinition)
		{
			var manager = Document.FamilyManager;
			var definition = new RevitUtils.SharedParameterInfo
			{
				name = externalAttributeDefinition.StringId,
				type = ParameterType.Text
			};
			// Hands the name to EnsureFamilyParameterIsCreated as a Text parameter before
			// checking. The result therefore reflects the document after that call, not its state
			// on entry.
			RevitUtils.EnsureFamilyParameterIsCreated(definition, Document);

			return manager.get_Parameter(externalAttributeDefinition.StringId) != null;
		}

		public bool SetElementValue(ElementValue value, IExternalAttributeDefinition toDefinition, bool skipMissingParam = true,
			bool skipReadOnlyParam = true)
		{
			var manager = Document.FamilyManager;
			// FamilyManager writes go to the current family type, so the wrapped type is made
			// current first. This changes CurrentType for the whole family document.
			manager.CurrentType = type;
			var param = manager.get_Parameter(toDefinition.StringId);
			if (param == null)
			{
				return false;
			}
			// Text parameters take the string as is; numeric parameters parse it as a value string.
			if (param.StorageType == StorageType.String)
				manager.Set(param, value.StringValue);
			else
				manager.SetValueString(param, value.StringValue);
			return true;
		}

		public bool CommitChanges(bool skipMissingAttributes = true, bool skipReadOnlyAttributes = true)
		{
			return true;
		}

		#endregion
	}
}
