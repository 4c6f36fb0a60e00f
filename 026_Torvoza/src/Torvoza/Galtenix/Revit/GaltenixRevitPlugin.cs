/*
 * Runs as the Revit external application that ties Revit to a Galtenix project: on startup it
 * picks a UI culture, builds the ribbon tab, registers three document updaters and subscribes to
 * application and document events. Logging in stores the chosen project in
 * ProjectBase.CurrentInstance, applies the track-changes setting, opens a named-pipe WCF host and
 * resolves a selection handler; logging out and shutdown undo these steps. Work posted by other
 * code runs through two static queues, and each Idling event takes at most one task from each
 * queue while a document is active. Attribute configurations are cached in a configuration manager
 * that is cleared on view activation, on document open and close, and whenever CloseProject fires.
 * OnStartup has to run first, because the button and updater fields it fills are used without null
 * checks by tracking, change-list and shutdown code.
 */
using AddIns.Frontend.WPF.Panel;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Desktop.Common;
using Desktop.Common.Registry;
using Desktop.Common.Wcf;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Frontend.WPF.Services;
using Frontend.WPF.ViewModel;
using Infrastructure;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Languages;
using Torvoza.Galtenix.Classes;
using ElementType = Autodesk.Revit.DB.ElementType;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Commands;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Article;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.ProjectInformation;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Room;
using Torvoza.Galtenix.Revit.Configuration;
using Torvoza.Galtenix.Revit.ExternalCommands;
using Torvoza.Galtenix.Revit.PropertyPanel;
using Torvoza.Galtenix.Revit.Updater;
using Torvoza.Galtenix.Revit.ViewModel;
using Torvoza.Galtenix.Revit.Views;
using Torvoza.Galtenix.Revit.WCF;
using Torvoza.Galtenix.Revit.Wrappers;
using Torvoza.Galtenix.Services;
using Torvoza.Galtenix.View;
using Torvoza.Galtenix.ViewModel;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Torvoza.Galtenix.Revit
{
	using Language = Languages.Language;

	[Regeneration(RegenerationOption.Manual)]
	[Transaction(TransactionMode.Manual)]
	public class GaltenixRevitPlugin : IExternalApplication, IDefaultAttributeConfigurationProvider, ILoginProvider
	{
		#region Fields

		/// <summary>
		/// Watches rooms, spaces and areas. It is created in OnStartup and unregistered in
		/// OnShutdown by its updater id.
		/// </summary>
		private LinkRoomUpdater roomUpdater;
		/// <summary>
		/// Watches family instances, element types and spatial elements for any change. It gets the
		/// Mediator through a delegate, so the DI container is only asked for it when the updater
		/// runs.
		/// </summary>
		private AttributeChangeUpdater attributeUpdater;
		/// <summary>
		/// The ribbon button that toggles change tracking. Its text and icons are swapped between
		/// the start and stop pairs below, so the button shows the action a click would take.
		/// </summary>
		private PushButton trackChangesButton;
		private ImageSource startTrackChangesIcon;
		private ImageSource stopTrackChangesIcon;
		private ImageSource startTrackChangesIconSmall;
		private ImageSource stopTrackChangesIconSmall;
		/// <summary>
		/// Labels for the tracking button. They are read once at startup, because the language
		/// provider is fixed for the whole session.
		/// </summary>
		private string startTrackChangesLabel;
		private string stopTrackChangesLabel;
		/// <summary>
		/// Toggles logging to the change list. StartStopChangeList switches it between the
		/// black-and-white start icon cached here and a colour icon that is built on each call.
		/// </summary>
		private PushButton changeListButton;
		private ImageSource startChangelistIcon;
		private ImageSource startChangelistIconSmall;
		private string startChangelistLabel;
		private string stopChangelistLabel;
		private PushButton propertyPanelButton;

		/// <summary>
		/// Null until the first login starts the host. StopWcfService closes it and sets it back to
		/// null, so a later login can create a new host.
		/// </summary>
		private ServiceHost wcfServiceHost;

		/// <summary>
		/// Static, so tasks survive login changes and can be queued before any instance exists.
		/// Each queue is its own lock object, and every read or write below happens while that lock
		/// is held.
		/// </summary>
		private readonly static Queue<IdleTask> OneTimeTasksQueue = new Queue<IdleTask>();
		/// <summary>
		/// Tasks in this queue are put back after each successful run, so they repeat on every idle
		/// pass until DequeueTask or a cancel method removes them.
		/// </summary>
		private readonly static Queue<IdleTask> RepeatTasksQueue = new Queue<IdleTask>();

		/// <summary>
		/// Readonly and built in the constructor, so the configuration getters work even before
		/// OnStartup has run.
		/// </summary>
		private readonly GaltenixRevitPluginConfigurationManager configurationManager;

		/// <summary>
		/// One handler per login. It is reset when the active document changes and disposed before
		/// a new one is resolved.
		/// </summary>
		private GlobalDocumentSelectionHandler globalNotificationTask;

		/// <summary>
		/// Registered with triggers on element addition only, for instances, spatial elements and
		/// element types.
		/// </summary>
		private ClearKeyUpdater clearKeyUpdater;
		#endregion

		/// <summary>
		/// Raised with true after a login completes (from an idle task, so on the next Idling
		/// event) and with false right away during logout. The sender is the plugin type, not an
		/// instance.
		/// </summary>
		public event EventHandler<LoggedInChangedEventArgs> LoginChanged;

		public GaltenixRevitPlugin()
		{
			this.configurationManager = new GaltenixRevitPluginConfigurationManager();
		}

		#region IExternalApplication implementation
		/// <summary>
		/// Tears down what OnStartup and login set up. It dereferences the three updater fields
		/// without checks, so it depends on OnStartup having completed.
		/// </summary>
		public Result OnShutdown(UIControlledApplication application)
		{
			// Only a logged-in session has application data to close. Without a project this step
			// is skipped.
			if (ProjectBase.CurrentInstance != null)
			{
				ProjectBase.CurrentInstance.AppData.Close();
			}

			UpdaterRegistry.UnregisterUpdater(this.attributeUpdater.GetUpdaterId());
			UpdaterRegistry.UnregisterUpdater(this.roomUpdater.GetUpdaterId());
			UpdaterRegistry.UnregisterUpdater(this.clearKeyUpdater.GetUpdaterId());
			// Detaches the warning filter, so Revit no longer calls it after the plugin shuts
			// down.
			application.ControlledApplication.FailuresProcessing -= FailuresProcessing;

			StopWcfService();
			StopGlobalSelectionChangeTracker();

			return Result.Succeeded;
		}
		#endregion

		#region IExternalApplication implementation
		/// <summary>
		/// Startup order matters: the product info and culture come first, because every ribbon
		/// label below is looked up through Language.GetLang, which needs the localization provider
		/// set at this point. Updaters and event handlers are registered last, after the buttons
		/// they may update exist.
		/// </summary>
		public Result OnStartup(UIControlledApplication application)
		{
			// Kept in static properties so that IsMEP, the exception reporter and other code can
			// read them without the UIControlledApplication.
			LanguageType = application.ControlledApplication.Language;
			FullProductInfo = $"{application.ControlledApplication.VersionName} {application.ControlledApplication.VersionBuild}";
			ProductType = application.ControlledApplication.Product;
			// Called lazily when an exception is reported, so it reflects the project that is
			// current at that moment. Every member is read with a null guard.
			Desktop.Common.ReportException.GetReporterInformation = () => new Infrastructure.Integration.ExceptionReporterInformation
			{
				ServerName = ProjectBase.CurrentInstance?.ServerName,
				DatabaseName = ProjectBase.CurrentInstance?.DatabaseName,
				Email = ProjectBase.CurrentInstance?.CurrentUser?.Email,
				FullName = ProjectBase.CurrentInstance?.CurrentUser?.FullName,
				ServerVersion = string.Format("PostgreSQL Version: {0}", ProjectBase.CurrentInstance?.Connection?.ServerInfo?.ServerVersion),
				UserPermissions = ProjectBase.CurrentInstance?.CurrentUser?.PermissionsToString,
				ExtraEnvironmentInfo = FullProductInfo
			};

			// Published before the client and configuration discovery run, and assigned again at
			// the end of startup.
			Plugin = this;

			GaltenixClient.InitializeGaltenixClient(new GaltenixRevitApplication(GetMainWindowHandle(application)));

			// Assembly discovery and configuration run between Start and Stop.
			// RevitConfiguration.AssembliesToReflect supplies the assemblies to scan, and the
			// providers add those from the app domain and the file system.
			RevitConfiguration.Start();
			Infrastructure.Framework.Configuration.Configure.DiscoverAndConfigureSafely(RevitConfiguration.AssembliesToReflect, new List<Infrastructure.Framework.Execution.ICanProvideAssemblies>
			{
				new Infrastructure.Framework.Execution.AppDomainAssemblyProvider(),
				new Infrastructure.Framework.Execution.FileSystemAssemblyProvider(new Infrastructure.Framework.Execution.FileSystem())
			});
			RevitConfiguration.Stop();

			var map = new Dictionary<LanguageType, CultureInfo>()
			{
				{ LanguageType.English_USA, new CultureInfo("en-US") },
				{ LanguageType.French, new CultureInfo("fr-FR") }
			};

			// Only English (USA) and French have a mapping. Any other Revit language falls back to
			// en-US; a German Revit, for example, gets English labels.
			CultureInfo cultureInfo = map.Keys.Contains(LanguageType) ? map[LanguageType] : map[LanguageType.English_USA];

			// The fixed-culture provider pins every later GetLang call to this culture, whatever
			// the thread culture is.
			Language.SetLocalizationProvider(SingletonLocalizationProviderFactory.CreateFixedCultureProvider(cultureInfo));

			application.CreateRibbonTab(Language.GetLang("LANG_GALTENIX"));
			RibbonPanel roomRibbonPanel = application.CreateRibbonPanel(Language.GetLang("LANG_GALTENIX"), Language.GetLang("LANG_ROOMS_SPACES_AREAS"));
			RibbonPanel occurrenceRibbonPanel = application.CreateRibbonPanel(Language.GetLang("LANG_GALTENIX"), Language.GetLang("LANG_EQUIPMENT"));
			// The systems panel is only created for MEP or full Revit products. Elsewhere the
			// variable stays null, and the systems buttons further down are skipped.
			RibbonPanel systemsRibbonPanel = IsMEP ? application.CreateRibbonPanel(Language.GetLang("LANG_GALTENIX"), Language.GetLang("LANG_SYSTEMS")) : null;
			RibbonPanel miscRibbonPanel = application.CreateRibbonPanel(Language.GetLang("LANG_GALTENIX"), Language.GetLang("LANG_TOOLS"));
			var assemblyPath = this.GetType().Assembly.Location;
			var revitIconHelper = new RevitIconHelper();


			var command = Language.GetLang("LANG_SYNCHRONIZE");
			var synchronizeRoom = roomRibbonPanel.AddItem(new PushButtonData("SynchronizeCommand", command, assemblyPath, typeof(SyncCommand).FullName)) as PushButton;
			synchronizeRoom.ToolTip = Language.GetLang("LANG_SYNCHRONIZE_ROOMS_SPACES_AREAS_IN_REVIT_WITH_GALTENIX");
			synchronizeRoom.LargeImage = revitIconHelper.GetLargeIcon("RoomIcon", "SynchronizeIcon");
			synchronizeRoom.Image = revitIconHelper.GetSmallIcon("RoomIcon", "SynchronizeIcon");
			// The availability class decides whether Revit enables the button. Most commands share
			// GaltenixCommandAvailability, while some use a class tied to a specific permission.
			synchronizeRoom.AvailabilityClassName = typeof(GaltenixCommandAvailability).FullName;

			var trackChangesData = new PushButtonData("Track changes", Language.GetLang("LANG_TRACK_CHANGES_TO_ROOMS_SPACES_AREAS"),
				assemblyPath, typeof(TrackChangesCommand).FullName)
			{ ToolTip = Language.GetLang("LANG_WHEN_STARTED_THE_USER_WILL_BE_PROMPTED_TO_SELECT_A_GALTENIX_ROOM") };

			this.startTrackChangesIcon = revitIconHelper.GetLargeIcon("StartTrackingIcon");
			this.stopTrackChangesIcon = revitIconHelper.GetLargeIcon("StopTrackingIcon");
			this.startTrackChangesIconSmall = revitIconHelper.GetSmallIcon("StartTrackingIcon");
			this.stopTrackChangesIconSmall = revitIconHelper.GetSmallIcon("StopTrackingIcon");
			this.startTrackChangesLabel = Language.GetLang("LANG_START_TRACKING");
			this.stopTrackChangesLabel = Language.GetLang("LANG_STOP_TRACKING");
			this.trackChangesButton = roomRibbonPanel.AddItem(trackChangesData) as PushButton;
			// Shows the start label and icons without writing false to the registry, so the user's
			// saved tracking choice is kept until CheckForceTrackChanges reads it at login.
			StopTrackChanges(false);

			// The localized text is used as the internal button name too, so the name differs
			// between the English and French sessions.
			var linkToGaltenixData = new PushButtonData(Language.GetLang("LANG_LINK_TO_GALTENIX"),
				Language.GetLang("LANG_LINK_TO_GALTENIX"),
				assemblyPath,
				typeof(LinkExistingRoomCommand).FullName)
			{
				Image = revitIconHelper.GetSmallIcon("RoomIcon", "LinkIcon"),
				LargeImage = revitIconHelper.GetLargeIcon("RoomIcon", "LinkIcon"),
				ToolTip = Language.GetLang("LANG_LINK_THE_SELECTED_ROOM_SPACE_OR_AREA_TO_A_ROOM_OR_FUNCTION_IN_GALTENIX"),
				AvailabilityClassName = typeof(GaltenixCommandAvailability).FullName
			};
			roomRibbonPanel.AddItem(linkToGaltenixData);

			var equipmentListCommand = new PushButtonData("EquipmentList",
				Language.GetLang("LANG_EQUIPMENT_IN_ROOM"),
				assemblyPath,
				typeof(EquipmentCommand).FullName)
			{
				ToolTip = Language.GetLang("LANG_SHOW_GALTENIX_ITEM_LIST_FOR_CURRENTLY_SELECTED_ROOM_OR_SPACE"),
				Image = revitIconHelper.GetSmallIcon("OccurrenceInRoomIcon"),
				LargeImage = revitIconHelper.GetLargeIcon("OccurrenceInRoomIcon"),
				AvailabilityClassName = typeof(CanOpenDialogsThatNeedArticlePermissions).FullName
			};

			var spaceEquipmentListCommand = new PushButtonData("Level equipment",
				Language.GetLang("LANG_ITEMS_IN_LEVEL_MODEL"),
				assemblyPath,
				typeof(RoomModelEquipmentCommand).FullName)
			{
				Image = revitIconHelper.GetSmallIcon("OccurrenceInRoomIcon"),
				LargeImage = revitIconHelper.GetLargeIcon("OccurrenceInRoomIcon"),
				AvailabilityClassName = typeof(GaltenixCommandAvailability).FullName
			};

			// The split button groups the equipment list commands. A third entry for spaces is
			// added only on MEP-capable products.
			var ffeSplitButton = new SplitButtonData("FFE", Language.GetLang("LANG_ITEM_OPTIONS"));
			var splitButton = (SplitButton)occurrenceRibbonPanel.AddItem(ffeSplitButton);

			splitButton.AddPushButton(equipmentListCommand);
			splitButton.AddPushButton(spaceEquipmentListCommand);

			if (IsMEP)
			{
				var spaceEquipmentListCommandForSpaces = new PushButtonData("Level equipment spaces",
					Language.GetLang("LANG_ITEMS_IN_LEVEL_MODEL_SPACES"),
					assemblyPath,
					typeof(SpaceModelEquipmentCommand).FullName)
				{
					Image = revitIconHelper.GetSmallIcon("ComponentIcon"),
					LargeImage = revitIconHelper.GetLargeIcon("ComponentIcon"),
					AvailabilityClassName = typeof(GaltenixCommandAvailability).FullName
				};
				splitButton.AddPushButton(spaceEquipmentListCommandForSpaces);
			}

			var articleExchangeCommand = new PushButtonData("ArticleSync",
				Language.GetLang("LANG_ITEMS_FAMILIES"),
				assemblyPath,
				typeof(ArticleSyncCommand).FullName)
			{
				ToolTip = Language.GetLang("LANG_LINK_BETWEEN_GALTENIX_ITEMS_AND_REVIT_FAMILIES"),
				Image = revitIconHelper.GetSmallIcon("ArticleIcon"),
				LargeImage = revitIconHelper.GetLargeIcon("ArticleIcon"),
				AvailabilityClassName = typeof(GaltenixCommandAvailability).FullName
			};
			occurrenceRibbonPanel.AddItem(articleExchangeCommand);

			// IsMEP is checked twice here. The panel is only non-null when IsMEP was true, so both
			// conditions agree within one session.
			if (systemsRibbonPanel != null && IsMEP)
			{
				var systemsCommand = new PushButtonData("SystemsSync",
					Language.GetLang("LANG_SYSTEMS"),
					assemblyPath,
					typeof(SystemsSyncCommand).FullName)
				{
					ToolTip = Language.GetLang("LANG_SYNC_SYSTEMS_DATA_WITH_SYSTEMS_PLANNED_IN_GALTENIX"),
					Image = revitIconHelper.GetSmallIcon("SystemIcon"),
					LargeImage = revitIconHelper.GetLargeIcon("SystemIcon"),
					AvailabilityClassName = typeof(GaltenixCommandAvailability).FullName
				};
				systemsRibbonPanel.AddItem(systemsCommand);

				var importSystemsCommand = new PushButtonData("ImportSystemsAndComponents",
					Language.GetLang("LANG_IMPORT_SELECTED"),
					assemblyPath,
					typeof(ImportSystemsCommand).FullName)
				{
					ToolTip = Language.GetLang("LANG_IMPORT_SELECTED_BASE_EQUIPMENTS_AND_SYSTEMS_WITH_ITS_MEMBERS"),
					Image = revitIconHelper.GetSmallIcon("SystemIcon", "SynchronizeIcon"),
					LargeImage = revitIconHelper.GetLargeIcon("SystemIcon", "SynchronizeIcon"),
					AvailabilityClassName = typeof(GaltenixCommandAvailability).FullName
				};
				systemsRibbonPanel.AddItem(importSystemsCommand);
			}

			var openRds = new PushButtonData("OpenRDS",
				Language.GetLang("LANG_OPEN_RDS_IN_GALTENIX"),
				assemblyPath,
				typeof(OpenRDSCommand).FullName)
			{
				ToolTip = Language.GetLang("LANG_OPEN_RDS_IN_GALTENIX_APPLICATION"),
				Image = revitIconHelper.GetSmallIcon("RdsIcon", "GotoIcon"),
				LargeImage = revitIconHelper.GetLargeIcon("RdsIcon", "GotoIcon"),
				AvailabilityClassName = typeof(CanOpenRDS).FullName
			};

			var openFfe = new PushButtonData("OpenFFE",
				Language.GetLang("LANG_OPEN_ITEM_IN_GALTENIX"),
				assemblyPath,
				typeof(OpenItemCommand).FullName)
			{
				ToolTip = Language.GetLang("LANG_OPEN_ITEM_IN_GALTENIX_APPLICATION"),
				Image = revitIconHelper.GetSmallIcon("ArticleIcon", "GotoIcon"),
				LargeImage = revitIconHelper.GetLargeIcon("ArticleIcon", "GotoIcon"),
				AvailabilityClassName = typeof(CanOpenItem).FullName
			};

			var openOccurrence = new PushButtonData("OpenOccurrence",
				Language.GetLang("LANG_OPEN_OCCURRENCE_IN_GALTENIX"),
				assemblyPath,
				typeof(OpenOccurrenceCommand).FullName)
			{
				ToolTip = Language.GetLang("LANG_OPEN_OCCURRENCE_IN_GALTENIX_APPLICATION"),
				Image = revitIconHelper.GetSmallIcon("OccurrenceIcon", "GotoIcon"),
				LargeImage = revitIconHelper.GetLargeIcon("OccurrenceIcon", "GotoIcon"),
				AvailabilityClassName = typeof(CanOpenOccurrence).FullName
			};

			this.propertyPanelButton = null;

			// The pulldown holds the three open-in-Galtenix commands, each with its own
			// availability class for the kind of object it opens.
			var menuData = new PulldownButtonData("OpenInGaltenix",
				Language.GetLang("LANG_OPEN_IN_GALTENIX"));
			PulldownButton menu = (PulldownButton)miscRibbonPanel.AddItem(menuData);
			menu.AddPushButton(openRds);
			menu.AddPushButton(openFfe);
			menu.AddPushButton(openOccurrence);
			menu.ToolTip = Language.GetLang("LANG_OPEN_VARIOUSE_ITEMS_IN_GALTENIX");
			menu.Image = revitIconHelper.GetSmallIcon("GaltenixClientIcon");
			menu.LargeImage = revitIconHelper.GetLargeIcon("GaltenixClientIcon");

			var optionsData = new PushButtonData("OptionsCommand",
				Language.GetLang("LANG_OPTIONS"),
				assemblyPath,
				typeof(OptionsCommand).FullName)
			{
				Image = revitIconHelper.GetSmallIcon("SettingsIcon"),
				LargeImage = revitIconHelper.GetLargeIcon("SettingsIcon"),
				ToolTip = Language.GetLang("LANG_ADJUST_SETTINGS_ALSO_AVIABLE_FROM_THE_REVIT_MAIN_MENU"),
				AvailabilityClassName = typeof(GaltenixCommandAvailability).FullName
			};
			miscRibbonPanel.AddItem(optionsData);

			var openAttributeConfigurationsCommand = new PushButtonData("AttributeConfigurationSelectionCommand",
				Language.GetLang("LANG_ATTRIBUTE_CONFIGURATIONS"),
				assemblyPath,
				typeof(AttributeConfigurationSelectionCommand).FullName)
			{
				ToolTip = Language.GetLang("LANG_OPEN_SETTINGS_WINDOW_WHERE_YOU_CAN_CONFIGURE_ATTRIBUTES"),
				Image = revitIconHelper.GetSmallIcon("AttributeConfigurationIcon"),
				LargeImage = revitIconHelper.GetLargeIcon("AttributeConfigurationIcon"),
				AvailabilityClassName = typeof(GaltenixCommandAvailability).FullName
			};

			miscRibbonPanel.AddItem(openAttributeConfigurationsCommand);

			// The first argument (the localized text) is the internal name, and the fixed English
			// text is shown as the label.
			var createElementCommandSplitButton = new SplitButtonData(Language.GetLang("LANG_LINKED_MODEL_ELEMENTS"), "Create elements from linked models");
			var createElementSplitButton = (SplitButton)miscRibbonPanel.AddItem(createElementCommandSplitButton);


			var createRoomCommand = new PushButtonData("CreateRoomsFromLinkedModels",
				Language.GetLang("LANG_LINKED_MODEL_ROOMS_ROOMS"),
				assemblyPath,
				typeof(CreateRoomsFromLinkedModelsCommand).FullName)
			{
				ToolTip = Language.GetLang("LANG_CREATES_A_COPY_OF_THE_ROOMS_IN_THE_SELECTED_LINKED_MODELS"),
				AvailabilityClassName = typeof(GaltenixCommandAvailability).FullName,
				Image = revitIconHelper.GetSmallIcon("ModelRoomIcon"),
				LargeImage = revitIconHelper.GetLargeIcon("ModelRoomIcon")
			};
			createElementSplitButton.AddPushButton(createRoomCommand);
			if (IsMEP)
			{
				var createSpaceCommand = new PushButtonData("CreateSpacesFromLinkedModels",
					Language.GetLang("LANG_LINKED_MODEL_ROOMS_SPACES"),
					assemblyPath,
					typeof(CreateSpacesFromLinkedModelsCommand).FullName)
				{
					ToolTip = Language.GetLang("LANG_CREATES_A_SPACE_FOR_ALL_THE_ROOMS_IN_THE_SELECTED_LINKED_MODELS"),
					AvailabilityClassName = typeof(GaltenixCommandAvailability).FullName,
					Image = revitIconHelper.GetSmallIcon("ModelSpaceIcon"),
					LargeImage = revitIconHelper.GetLargeIcon("ModelSpaceIcon")
				};
				createElementSplitButton.AddPushButton(createSpaceCommand);


				var createSpaceFromSpaceCommand = new PushButtonData("CreateSpacesFromSpacesFromLinkedModels",
					Language.GetLang("LANG_LINKED_MODEL_SPACES_SPACES"),
					assemblyPath,
					typeof(CreateSpacesFromSpacesFromLinkedModelsCommand).FullName)
				{
					ToolTip = Language.GetLang("LANG_CREATES_A_SPACE_FOR_ALL_THE_SPACES_IN_THE_SELECTED_LINKED_MODELS"),
					AvailabilityClassName = typeof(GaltenixCommandAvailability).FullName,
					Image = revitIconHelper.GetSmallIcon("ModelSpaceIcon"),
					LargeImage = revitIconHelper.GetLargeIcon("ModelSpaceIcon")
				};
				createElementSplitButton.AddPushButton(createSpaceFromSpaceCommand);

			}


			var startLoggingToChangeListCommand = new PushButtonData("Change list",
				Language.GetLang("LANG_CHANGE_LIST"),
				assemblyPath,
				typeof(StartStopLogginToChangeList).FullName)
			{
				ToolTip = Language.GetLang("LANG_START_STOP_CONNECTING_CHANGES_DONE_TO_ROOMS_ITEMS_SYSTEMS_TO_A_CHANGE_LIST")
			};
			this.startChangelistIcon = revitIconHelper.GetLargeIcon("ChangeListIconBw");
			this.startChangelistIconSmall = revitIconHelper.GetSmallIcon("ChangeListIconBw");
			this.startChangelistLabel = Language.GetLang("LANG_START_LOGGING_TO_CHANGE_LIST");
			this.stopChangelistLabel = Language.GetLang("LANG_STOP_LOGGING_TO_CHANGE_LIST");
			// The change-list button has no availability class, so Revit leaves it enabled with or
			// without a login.
			this.changeListButton = miscRibbonPanel.AddItem(startLoggingToChangeListCommand) as PushButton;
			// Sets the initial not-started look. The stop label and colour icon are applied only
			// when change-list logging is started.
			StartStopChangeList(false);

			var toolsButtonData = new PulldownButtonData("toolsButton", Language.GetLang("LANG_VARIOUS"))
			{
				Image = revitIconHelper.GetSmallIcon("MoreIcon"),
				LargeImage = revitIconHelper.GetLargeIcon("MoreIcon"),
				ToolTip = Language.GetLang("LANG_OTHER_GALTENIX_TOOLS_AND_SETTINGS")
			};
			var toolsButton = (PulldownButton)miscRibbonPanel.AddItem(toolsButtonData);

			// Login and logout buttons have no availability class, so they stay usable while no
			// project is open.
			var loginButtonData = new PushButtonData("Log in",
				Language.GetLang("LANG_LOG_IN"),
				assemblyPath,
				typeof(LoginCommand).FullName)
			{
				ToolTip = Language.GetLang("LANG_LOG_IN_TO_A_PROJECT_OR_RELOG_IN_TO_A_DIFFERENT_ONE"),
				Image = revitIconHelper.GetSmallIcon("LogInIcon"),
				LargeImage = revitIconHelper.GetLargeIcon("LogInIcon"),
			};
			toolsButton.AddPushButton(loginButtonData);


			var LogOutButtonData = new PushButtonData("Log out",
				Language.GetLang("LANG_LOG_OUT"),
				assemblyPath,
				typeof(LogoutCommand).FullName)
			{
				ToolTip = Language.GetLang("LANG_LOG_OUT_OF_THE_GALTENIX_PROJECT"),
				Image = revitIconHelper.GetSmallIcon("LogOutIcon"),
				LargeImage = revitIconHelper.GetLargeIcon("LogOutIcon"),
			};
			toolsButton.AddPushButton(LogOutButtonData);

			toolsButton.AddSeparator();

			var importRooms = new PushButtonData("ImportRooms",
				Language.GetLang("LANG_IMPORT_ROOMS_FROM_EXCEL"),
				assemblyPath,
				typeof(ImportRoomsCommand).FullName)
			{
				ToolTip = Language.GetLang("LANG_YOU_NEED_TO_BE_LOGGED_IN_AND_HAVE_ROOM_WRITE_ACCESS"),
				AvailabilityClassName = typeof(CanImportRoomsCommand).FullName,
				Image = revitIconHelper.GetSmallIcon("RoomIcon", "ImportIcon"),
				LargeImage = revitIconHelper.GetLargeIcon("RoomIcon", "ImportIcon"),
			};
			toolsButton.AddPushButton(importRooms);

			var importSpaces = new PushButtonData("ImportSpaces",
				Language.GetLang("LANG_IMPORT_SPACES"),
				assemblyPath,
				typeof(ImportSpacesCommand).FullName)
			{
				ToolTip = Language.GetLang("LANG_YOU_NEED_TO_BE_LOGGED_IN_AND_HAVE_ROOM_WRITE_ACCESS"),
				AvailabilityClassName = typeof(CanImportRoomsCommand).FullName,
				Image = revitIconHelper.GetSmallIcon("RoomIcon", "ImportIcon"),
				LargeImage = revitIconHelper.GetLargeIcon("RoomIcon", "ImportIcon"),
			};
			toolsButton.AddPushButton(importSpaces);

			// The debug parameter command is added only when GaltenixInfo.DebugBuild reports a
			// debug build.
			if (GaltenixInfo.DebugBuild())
			{
				toolsButton.AddSeparator();
				var debugParameters = new PushButtonData("DebugParametersForSelectedInstance", "Debug Parameters",
					assemblyPath, typeof(DebugParametersForSelectedInstance).FullName)
				{
					ToolTip = "For debugging purpose. Outputs to log parameters debug information for the selected instance"
				};
				toolsButton.AddPushButton(debugParameters);
			}

			var removeUnmatchedOccurrencesCommand = new PushButtonData("RemoveUnmatchedOccurrencesCommand",
				Language.GetLang("LANG_PURGE_OCCURRENCES"),
				assemblyPath,
				typeof(RemoveUnmatchedOccurrencesCommand).FullName)
			{
				ToolTip = Language.GetLang("LANG_PURGE_OCCURRENCES_TOOLTIP"),
				AvailabilityClassName = typeof(CanOpenDialogsThatNeedArticlePermissions).FullName,
				Image = revitIconHelper.GetSmallIcon("OccurrenceIcon", "DeleteOverlayIcon"),
				LargeImage = revitIconHelper.GetLargeIcon("OccurrenceIcon", "DeleteOverlayIcon")
			};
			toolsButton.AddPushButton(removeUnmatchedOccurrencesCommand);


			var uploadInstanceImages = new PushButtonData("UploadInstanceImagesCommand",
				"Upload Images",
				assemblyPath,
				typeof(UploadInstanceImagesCommand).FullName)
			{
				ToolTip = "Uploads instance views.",
				Image = revitIconHelper.GetSmallIcon("ImageIcon", "ImportIcon"),
				LargeImage = revitIconHelper.GetLargeIcon("ImageIcon", "ImportIcon"),
			};
			toolsButton.AddPushButton(uploadInstanceImages);

			// The Mediator and column-builder factories are passed as delegates and Lazy values.
			// The DI container is configured at startup but filled later, so resolving here could
			// fail; the updater resolves them on first use instead.
			this.roomUpdater = new LinkRoomUpdater(application.ActiveAddInId, () => Frontend.Infrastructure.DI.Container.Instance.Get<Mediator>(),
								new MessageBoxService(),
								new Lazy<Frontend.Infrastructure.IInjectionFactory<IColumnBuilder<Domain.Room>>>(() => Frontend.Infrastructure.DI.Container.Instance.Get<Frontend.Infrastructure.IInjectionFactory<IColumnBuilder<Domain.Room>>>()),
								new Lazy<Frontend.Infrastructure.IInjectionFactory<IColumnBuilder<Domain.RoomTemplate>>>(() =>
									Frontend.Infrastructure.DI.Container.Instance.Get<
										Frontend.Infrastructure.IInjectionFactory<
											IColumnBuilder<Domain.RoomTemplate>>>()));
			// The second argument marks the updater as optional, so documents changed by it can
			// still open without the plugin loaded.
			UpdaterRegistry.RegisterUpdater(this.roomUpdater, true);

			// Rooms, spaces and areas all derive from SpatialElement. Two triggers cover both any
			// change and element addition.
			UpdaterRegistry.AddTrigger(this.roomUpdater.GetUpdaterId(), new ElementClassFilter(typeof(SpatialElement)), Element.GetChangeTypeAny());
			UpdaterRegistry.AddTrigger(this.roomUpdater.GetUpdaterId(), new ElementClassFilter(typeof(SpatialElement)), Element.GetChangeTypeElementAddition());

			//occurrences, but also other instances of families such as wells
			this.attributeUpdater = new AttributeChangeUpdater(application.ActiveAddInId, () => Frontend.Infrastructure.DI.Container.Instance.Get<Mediator>());
			// The three triggers send instance, element-type and spatial-element changes to the
			// same updater id.
			UpdaterRegistry.RegisterUpdater(this.attributeUpdater, true);
			UpdaterRegistry.AddTrigger(this.attributeUpdater.GetUpdaterId(), new ElementClassFilter(typeof(Autodesk.Revit.DB.Instance)), Element.GetChangeTypeAny());
			UpdaterRegistry.AddTrigger(this.attributeUpdater.GetUpdaterId(), new ElementClassFilter(typeof(ElementType)), Element.GetChangeTypeAny());
			UpdaterRegistry.AddTrigger(this.attributeUpdater.GetUpdaterId(), new ElementClassFilter(typeof(SpatialElement)), Element.GetChangeTypeAny());


			this.clearKeyUpdater = new ClearKeyUpdater(application.ActiveAddInId);
			// The updater fires only when elements are added: family instances, spatial elements
			// and any element type.
			UpdaterRegistry.RegisterUpdater(this.clearKeyUpdater, true);
			UpdaterRegistry.AddTrigger(this.clearKeyUpdater.GetUpdaterId(), new ElementClassFilter(typeof(Autodesk.Revit.DB.Instance)), Element.GetChangeTypeElementAddition());
			UpdaterRegistry.AddTrigger(this.clearKeyUpdater.GetUpdaterId(), new ElementClassFilter(typeof(SpatialElement)), Element.GetChangeTypeElementAddition());
			UpdaterRegistry.AddTrigger(this.clearKeyUpdater.GetUpdaterId(), new ElementIsElementTypeFilter(), Element.GetChangeTypeElementAddition());



			// OnIdling drains the task queues. Revit raises Idling only when it can take API
			// calls, which is why deferred work waits for it.
			application.Idling += OnIdling;
			application.ControlledApplication.DocumentClosing += OnDocumentClosing;
			application.ViewActivated += OnViewActivated;
			application.ControlledApplication.DocumentOpened += OnDocumentOpened;
			application.DisplayingOptionsDialog += OnDisplayingOptionsDialog;

			// A second handler on the same event clears cached attribute configurations on every
			// view switch, so they are read again for the view's document.
			application.ViewActivated +=
				(sender, args) =>
				{
					this.ClearConfigurations();
				};

			// While a sync with central runs, the suppression flag makes FailuresProcessing keep
			// the unplace warnings. The next handler clears the flag when the sync finishes.
			application.ControlledApplication.DocumentSynchronizingWithCentral +=
				(sender, args) =>
				{
					this.TrackChangesSuppressed = true;
				};

			application.ControlledApplication.DocumentSynchronizedWithCentral +=
				(sender, args) =>
				{
					this.TrackChangesSuppressed = false;
				};

			// CloseProject is raised at login, at logout and when a project document closes, so
			// this drops configurations that belong to the previous project or document.
			this.CloseProject +=
				(sender, args) =>
				{
					this.ClearConfigurations();
				};

			application.ControlledApplication.FailuresProcessing += this.FailuresProcessing;
			DialogServiceBase.CommonDialogService = new DialogService();

			Plugin = this;

			// Raises the tooltip show duration for every WPF element in the Revit process to
			// Int32.MaxValue milliseconds, so tooltips stay open while the cursor rests on them.
			ToolTipService.ShowDurationProperty.OverrideMetadata(typeof(DependencyObject), new FrameworkPropertyMetadata(Int32.MaxValue));
			return Result.Succeeded;
		}

		/// <summary>
		/// Copied from the project at login and set to null at logout, so it follows
		/// ProjectBase.CurrentInstance.
		/// </summary>
		public Domain.User CurrentUser { get; set; }

		public static LanguageType LanguageType { get; private set; }

		public static string FullProductInfo { get; private set; }

		public static ProductType ProductType { get; private set; }

		/// <summary>
		/// True for the MEP product and for full Revit. It gates the systems panel and the
		/// space-related buttons.
		/// </summary>
		public static bool IsMEP => ProductType == ProductType.MEP || ProductType == ProductType.Revit;
		#endregion

		/// <summary>
		/// Raised before project-scoped state is replaced or dropped. Subscribers should clear
		/// caches tied to the old project.
		/// </summary>
		public event EventHandler CloseProject;

		/// <summary>
		/// Static access point for commands and availability classes. It holds the last instance
		/// that ran OnStartup.
		/// </summary>
		public static GaltenixRevitPlugin Plugin { get; private set; }

		#region ILoginProvider implementation

		/// <summary>
		/// The session counts as logged in exactly when a current project exists. No connection
		/// state is checked.
		/// </summary>
		public bool IsLoggedIn => ProjectBase.CurrentInstance != null;

		/// <summary>
		/// Returns true right away when a project is open. Otherwise it shows the blocking login
		/// dialog and returns its outcome.
		/// </summary>
		public bool EnsureLoggedIn() => IsLoggedIn || Login();

		/// <summary>
		/// When the flag is true, the dialog blocks until it closes and the login result is
		/// returned. When it is false, the dialog opens without blocking, this method returns false
		/// at once, and CompleteLogin runs later from LoginCompleteEvent.
		/// </summary>
		public bool Login(bool modeless = true)
		{
			//Check for FIPS mode
			if (FIPSComplianceChecker.IsBlockedByFipsRequirements())
			{
				// A FIPS block skips the dialog and reports failure.
				return false;
			}

			//Immediately show dialog.
			LoginViewModel viewModel = new LoginViewModel("RevitPlugin", new PluginProjectBuilder(), new MessageBoxService());
			LoginWindow window = new LoginWindow();

			if (modeless)
			{
				//Process blocks execution until Window is closed
				DialogHelper.StaticShowModalDialog(window, viewModel);

				return this.CompleteLogin(viewModel);
			}

			//Execuction resumes immeditatly
			DialogHelper.Show(window, viewModel, true);
			// The handler is attached after Show returns, which works because LoginCompleteEvent
			// is raised later by user action. Its return value is discarded.
			viewModel.LoginCompleteEvent += (sender, args) => this.CompleteLogin(viewModel);
			return false;
		}

		/// <summary>
		/// Turns the dialog's selection into the active session. It returns false with no side
		/// effects when nothing is selected or the user has no room access; otherwise it replaces
		/// the current project and starts the per-login services.
		/// </summary>
		public bool CompleteLogin(LoginViewModel viewModel)
		{
			ProjectBase project = viewModel.GetSelectedProject();

			if (project == null)
			{
				return false;
			}

			// Example: a user with write access to items but NoAccess to rooms is turned away
			// here, before ProjectBase.CurrentInstance changes.
			if (project.CurrentUser.RoomRights == Domain.PermissionLevel.NoAccess)
			{
				MessageBox.Show(Language.GetLang("LANG_YOU_NEED_AT_LEAST_READ_PERMISSION_FOR_ROOMS"), Language.GetLang("LANG_UNABLE_TO_LOGIN"), MessageBoxButton.OK,
					MessageBoxImage.Information);
				return false;
			}

			ProjectBase.CurrentInstance = project;

			this.CurrentUser = project.CurrentUser;
			// Raised after the new project is set, so subscribers clear state built for the
			// previous project, such as cached configurations.
			this.CloseProject?.Invoke(this, EventArgs.Empty);

			// Runs after CurrentInstance is set, because the forced-tracking preference is read
			// from the new project.
			this.CheckForceTrackChanges();

			this.StartWcfService();

			this.StartGlobalSelectionChangeTracker();

			RevitWarmUp.PostLogin();

			// LoginChanged is posted to the idle queue instead of raised here, so listeners run on
			// the next Idling event with a valid UIApplication. The empty owner shows no progress.
			EnqueueOneTimeTask(
				uiApplication => LoginChanged?.Invoke(typeof(GaltenixRevitPlugin), new LoggedInChangedEventArgs(true)),
				EmptyTaskOwner.Instance);

			var fullVersion = GaltenixInfo.GetFullVersion();
			// A failed update check counts as no update, so login completes either way.
			if (CheckForUpdate(fullVersion))
			{
				MessageBox.Show(Language.GetLang("LANG_PLUGIN_VERSION_OUTDATED"));
			}

			return true;
		}
		#endregion

		#region ILoginProvider implementation

		/// <summary>
		/// Does nothing unless a project with an open connection exists. Tracking stops without
		/// saving, so the user's registry choice survives the logout.
		/// </summary>
		public void Logout()
		{
			if (ProjectBase.CurrentInstance?.Connection != null)
			{
				this.StopTrackChanges(false);

				// All queued idle work is dropped first, so no task runs against the project being
				// closed.
				CancelAllTasks();
				this.CloseProject?.Invoke(this, EventArgs.Empty);

				// Caches are cleared before the connection closes, so nothing rebuilt from them
				// can reach the old project.
				Frontend.Infrastructure.DI.Container.Instance?.Get<Mediator>()?.Clear();
				Infrastructure.Caching.NamedCache.ClearAll();
				Frontend.Infrastructure.LegacyItemPropertyMapperFactory.ResetCache();
				RevitExternalArticleAttributeManager.ResetCurrentFamilySymbolCategories();

				ProjectBase.CurrentInstance.Connection.Close();
				ProjectBase.CurrentInstance = null;
				this.CurrentUser = null;

				// Raised at once, unlike at login, because no Revit API work is needed to announce
				// a logout.
				LoginChanged?.Invoke(typeof(GaltenixRevitPlugin), new LoggedInChangedEventArgs(false));
				Scenarios.ResetLogout();
			}
		}
		#endregion

		/// <summary>
		/// Requires a current project. Tracking starts when the saved registry flag reads true or
		/// the project preference is "1"; a forced preference also disables the button, so the user
		/// cannot stop tracking. Example: registry false and preference "1" starts tracking and
		/// greys out the button.
		/// </summary>
		public void CheckForceTrackChanges()
		{
			if (Registry.ReadBooleanDefaultTrue(Registry.Key.TrackChanges) ||
				ProjectBase.CurrentInstance.GetPreferenceValue("revit-force-track-changes") == "1")
			{
				// StartTrackingChanges writes true to the registry, so a forced start also becomes
				// the saved choice.
				this.StartTrackingChanges();
			}
			if (this.trackChangesButton != null)
			{
				this.trackChangesButton.Enabled = ProjectBase.CurrentInstance.GetPreferenceValue("revit-force-track-changes") != "1";
			}
		}

		/// <summary>
		/// Clears the running flag and shows the start look. Pass false to keep the saved registry
		/// choice, as startup and logout do.
		/// </summary>
		public void StopTrackChanges(bool saveSetting = true)
		{
			this.TrackChangesRunning = false;
			this.trackChangesButton.ItemText = this.startTrackChangesLabel;
			this.trackChangesButton.LargeImage = this.startTrackChangesIcon;
			this.trackChangesButton.Image = this.startTrackChangesIconSmall;

			if (saveSetting)
				Registry.WriteBoolean(Registry.Key.TrackChanges, false);
		}

		public void StartTrackingChanges()
		{
			this.trackChangesButton.ItemText = this.stopTrackChangesLabel;
			this.trackChangesButton.LargeImage = this.stopTrackChangesIcon;
			this.trackChangesButton.Image = this.stopTrackChangesIconSmall;

			this.TrackChangesRunning = true;
			Registry.WriteBoolean(Registry.Key.TrackChanges, true);
		}

		/// <summary>
		/// Read by FailuresProcessing together with TrackChangesSuppressed. It is set only through
		/// the start and stop methods, so the button and the flag stay in step.
		/// </summary>
		public bool TrackChangesRunning { get; private set; }

		/// <summary>
		/// True only while a sync with central is in progress.
		/// </summary>
		public bool TrackChangesSuppressed { get; set; }

		public GaltenixRevitPluginConfigurationManager ConfigurationManager => this.configurationManager;

		/// <summary>
		/// Handles switching the change list button label and image
		/// depending on whether changes are being logged to the change list.
		/// </summary>
		/// <param name="isChangelistStarted"></param>
		public void StartStopChangeList(bool isChangelistStarted)
		{
			if (isChangelistStarted)
			{
				RevitIconHelper revitIconHelper = new RevitIconHelper();
				this.changeListButton.LargeImage = revitIconHelper.GetLargeIcon("ChangeListIcon");
				this.changeListButton.Image = revitIconHelper.GetSmallIcon("ChangeListIcon");
				this.changeListButton.ItemText = this.stopChangelistLabel;
			}
			else
			{
				this.changeListButton.LargeImage = this.startChangelistIcon;
				this.changeListButton.Image = this.startChangelistIconSmall;
				this.changeListButton.ItemText = this.startChangelistLabel;
			}
		}

		public void SetPropertyPanelButtonTextToClose()
		{
			this.propertyPanelButton.ItemText = Language.GetLang("LANG_CLOSE_ADDON_PROPERTY_PANEL");
		}

		public void SetPropertyPanelButtonTextToOpen()
		{
			this.propertyPanelButton.ItemText = Language.GetLang("LANG_OPEN_ADDON_PROPERTY_PANEL");
		}

		#region Other methods

		/// <summary>
		/// While tracking runs outside a sync with central, unplaced-room, unplaced-space and
		/// unplaced-area warnings are deleted from the transaction before Revit shows them. Other
		/// warnings and errors are left as they are.
		/// </summary>
		private void FailuresProcessing(object sender, FailuresProcessingEventArgs e)
		{
			if (this.TrackChangesRunning && this.TrackChangesSuppressed == false)
			{
				FailuresAccessor failuresAccessor = e.GetFailuresAccessor();
				// Only warning severity is inspected, so errors are never touched here.
				IList<FailureMessageAccessor> warnings = failuresAccessor.GetFailureMessages(FailureSeverity.Warning);

				foreach (FailureMessageAccessor failureMessageAccessor in warnings)
				{
					if (failureMessageAccessor.GetFailureDefinitionId() == BuiltInFailures.RoomFailures.RoomUnplaceWarning
						|| failureMessageAccessor.GetFailureDefinitionId() == BuiltInFailures.RoomFailures.SpaceUnplaceWarning
						|| failureMessageAccessor.GetFailureDefinitionId() == BuiltInFailures.RoomFailures.AreaUnplaceWarning)
					{
						failuresAccessor.DeleteWarning(failureMessageAccessor);
					}
				}
			}
		}

		/// <summary>
		/// Runs idle tasks only when a document is active. The current command data wraps that
		/// document while the tasks run and is cleared afterwards, so the tasks can read it like a
		/// normal command.
		/// </summary>
		private void OnIdling(object sender, IdlingEventArgs e)
		{
			UIApplication uiApp = sender as UIApplication;
			if (uiApp?.ActiveUIDocument == null)
				return;

			CurrentRevitCommandData.SetCurrent(new RevitIdlingCommandData(uiApp.ActiveUIDocument.Document), uiApp.ActiveUIDocument);
			// Each Idling event takes at most one task from each queue, so a backlog of N one-time
			// tasks needs N idle events.
			ProcessTask(uiApp, OneTimeTasksQueue);
			ProcessTask(uiApp, RepeatTasksQueue);

			CurrentRevitCommandData.ClearCurrent();
		}

		/// <summary>
		/// A cancelled activation is ignored. The selection handler is reset only when the new view
		/// belongs to another document; switching views inside one document keeps its state.
		/// </summary>
		private void OnViewActivated(object sender, ViewActivatedEventArgs e)
		{
			if (e.IsCancelled()) return;

			if (!Equals(e.CurrentActiveView?.Document, e.PreviousActiveView?.Document))
			{
				this.globalNotificationTask?.Reset();
			}
		}

		/// <summary>
		/// CloseProject is raised only for project documents that have an active view, so closing a
		/// family document or a document with no active view does not clear project state.
		/// Mediator, selection handler, scenarios and configurations are reset on every close.
		/// </summary>
		private void OnDocumentClosing(object sender, DocumentClosingEventArgs args)
		{
			if (this.CloseProject != null &&
				!args.Document.IsFamilyDocument &&
				args.Document.ActiveView != null)
			{
				this.CloseProject(this, new EventArgs());
			}
			Frontend.Infrastructure.DI.Container.Instance?.Get<Mediator>()?.Clear();
			this.globalNotificationTask?.Reset();
			Scenarios.ResetDocument();

			this.ClearConfigurations();
		}

		/// <summary>
		/// Family documents and a null document are ignored. Login settings are read from the
		/// opened document's project information.
		/// </summary>
		private void OnDocumentOpened(object sender, DocumentOpenedEventArgs args)
		{
			if (args.Document == null)
			{
				return;
			}
			if (args.Document.IsFamilyDocument)
			{
				return;
			}
			var manager = new RevitExternalProjectInformationAttributeManager(new RevitIdlingCommandData(args.Document));
			bool hasAutoLoggedIn = false;
			// Auto login is tried only when no project is open and the document asks for it.
			if (ProjectBase.CurrentInstance == null && manager.AutoLogin)
			{
				hasAutoLoggedIn = this.AutoLogin(manager);
			}

			// Because && binds tighter than ||, the dialog appears when prompting is requested, or
			// when auto login was requested but failed. Example: AutoLogin true with a missing
			// stored password shows the non-blocking login window.
			if (ProjectBase.CurrentInstance == null && (manager.PromptLoginOnDocumentOpen ||

				manager.AutoLogin && !hasAutoLoggedIn))
			{

				this.Login(false);
			}

			this.globalNotificationTask?.Reset();
			this.ClearConfigurations();
		}

		private void InitializePropertyPanelButtonText()
		{
			EnqueueOneTimeTask(ui =>
				{
					DockablePane pane = ui.GetDockablePane(PropertyPanelPaneProvider.Id);

					if (pane.IsShown())
					{
						this.SetPropertyPanelButtonTextToClose();
						return;
					}

					this.SetPropertyPanelButtonTextToOpen();
				},
				null, null, true);
		}

		/// <summary>
		/// Builds a login view model from the stored username and the document's server and
		/// database, then picks the project whose id matches the document. It returns false when no
		/// password is available or the project is not found.
		/// </summary>
		private bool AutoLogin(RevitExternalProjectInformationAttributeManager manager)
		{
			var viewModel = new LoginViewModel("RevitPlugin", new PluginProjectBuilder(), new MessageBoxService())
			{
				Username = Desktop.Common.Registry.Registry.ReadString(Desktop.Common.Registry.Registry.Key.Username),
				SelectedDatabase = manager.Database,
				SelectedServer = manager.Server
			};

			// The view model supplies the password. When it is empty, no connection is attempted
			// and the caller falls back to the dialog.
			if (string.IsNullOrEmpty(viewModel.Password))
			{
				return false;
			}

			List<ProjectBase> projects = viewModel.GetProjects();
			ProjectBase project = projects?.Where(x => x.Id == manager.ProjectId)?.FirstOrDefault();

			if (project == null)
			{
				return false;
			}

			viewModel.SelectedProject = project;

			return this.CompleteLogin(viewModel);
		}

		#endregion

		#region Event Handlers


		private void OnDisplayingOptionsDialog(object sender, DisplayingOptionsDialogEventArgs args)
		{
			UIApplication uiApplication = sender as UIApplication;
			Autodesk.Revit.DB.Document doc = null;
			if (uiApplication != null && uiApplication.ActiveUIDocument != null)
			{
				doc = uiApplication.ActiveUIDocument.Document;
			}

			var vm = new OptionsWindowViewModel(doc);
			var view = new OptionsView { DataContext = vm };
			// The document captured here may be null when no document is active. The same value is
			// passed to Save when the options dialog commits the tab.
			args.AddTab("galteNix plugin", new TabbedDialogExtension(view, () => vm.Save(doc)));
		}


		#endregion

		#region Methods

		/// <summary>
		/// Takes the head task from the queue. A task that needs a login is dropped while none
		/// exists. A task runs only when a document is active, and a repeating task goes back to
		/// the tail only after it runs without throwing. The lock is held while the action runs, so
		/// enqueueing from the action on this thread works because Monitor locks are reentrant,
		/// while other threads wait.
		/// </summary>
		private static void ProcessTask(UIApplication uiapp, Queue<IdleTask> tasks)
		{
			lock (tasks)
			{
				if (tasks.Count <= 0)
					return;
				var peek = tasks.Dequeue();
				try
				{
					if (ProjectBase.CurrentInstance == null && !peek.CanRunWithoutLogin)
					{
						return;
					}
					if (uiapp.ActiveUIDocument != null)
						peek.Action(uiapp);
					// A repeating task whose action threw never gets here, so it leaves the queue.
					if (peek.Type == IdleTask.TaskType.Repeating)
						tasks.Enqueue(peek);

				}
				catch (Exception e)
				{
					CommandErrorHandling.HandleException(e, true);
				}
				finally
				{
					// An owner is told it has finished only when none of its one-time tasks is
					// still queued. Example: owner A queues two tasks; after the first runs A
					// still has one queued, and after the second SetTaskFinished is called.
					if (peek.Type == IdleTask.TaskType.OneTime)
					{
						var nextTask = tasks.Where(t => t.Type == IdleTask.TaskType.OneTime).Any(t => t.Owner == peek.Owner);
						if (!nextTask)
						{
							peek.Owner?.SetTaskFinished();
						}
					}
				}

			}

		}

		/// <summary>
		/// Tasks run on a later Idling event, in enqueue order. The owner is shown the message (a
		/// default asking the user to move the mouse) until its last one-time task completes;
		/// canRunWithoutLogin lets the task run while no project is open.
		/// </summary>
		public static void EnqueueOneTimeTask(Action<UIApplication> task, ITaskOwner owner = null, string message = null,
			bool canRunWithoutLogin = false)
		{
			if (string.IsNullOrEmpty(message))
			{
				message = Language.GetLang("LANG_WAITING_FOR_REVIT_MOVE_THE_MOUSE");
			}


			lock (OneTimeTasksQueue)
			{
				owner?.SetTaskExecuting(message);
				OneTimeTasksQueue.Enqueue(new IdleTask(task, owner, IdleTask.TaskType.OneTime)
				{
					CanRunWithoutLogin = canRunWithoutLogin
				});
			}


		}

		/// <summary>
		/// Cycles through the queue once, putting back each task not owned by the given owner, so
		/// the other tasks keep their order. The snapshot only fixes how many times the loop runs.
		/// </summary>
		public static void CancelAllOneTimeTasks(ITaskOwner owner)
		{
			lock (OneTimeTasksQueue)
			{
				foreach (var onetime in OneTimeTasksQueue.ToList())
				{
					var task = OneTimeTasksQueue.Dequeue();
					if (task.Owner != owner)
						OneTimeTasksQueue.Enqueue(task);
				}
			}
		}

		/// <summary>
		/// Same single-pass rotation as the one-time cancel, applied to the repeating queue.
		/// </summary>
		public static void CancelAllRepeatingTasks(ITaskOwner owner)
		{
			lock (RepeatTasksQueue)
			{
				foreach (var onetime in RepeatTasksQueue.ToList())
				{
					var task = RepeatTasksQueue.Dequeue();
					if (task.Owner != owner)
						RepeatTasksQueue.Enqueue(task);
				}
			}
		}

		public static void CancelAllTasks(ITaskOwner owner)
		{
			CancelAllOneTimeTasks(owner);
			CancelAllRepeatingTasks(owner);
		}

		/// <summary>
		/// Empties both queues under their locks. No owner is told its tasks finished.
		/// </summary>
		public static void CancelAllTasks()
		{
			lock (OneTimeTasksQueue)
			{
				OneTimeTasksQueue.Clear();
			}
			lock (RepeatTasksQueue)
			{
				RepeatTasksQueue.Clear();
			}
		}

		/// <summary>
		/// Each call adds a new entry, so enqueueing the same delegate twice makes it run twice per
		/// cycle.
		/// </summary>
		public static void EnqueueTask(Action<UIApplication> task, ITaskOwner owner)
		{
			lock (RepeatTasksQueue)
			{
				RepeatTasksQueue.Enqueue(new IdleTask(task, owner, IdleTask.TaskType.Repeating));
			}
		}

		/// <summary>
		/// Removes every repeating task whose delegate equals the given one. Delegate equality
		/// compares method and target, so callers should pass the same delegate instance they
		/// enqueued.
		/// </summary>
		public static void DequeueTask(Action<UIApplication> task)
		{
			lock (RepeatTasksQueue)
			{
				int count = RepeatTasksQueue.Count;
				for (int i = 0; i < count; i++)
				{
					var idleTask = RepeatTasksQueue.Dequeue();
					if (idleTask.Action != task)
						RepeatTasksQueue.Enqueue(idleTask);
				}
			}
		}
		#endregion

		#region Configurations
		/// <summary>
		/// Drops every cached configuration, so the next getter call rebuilds it from the active
		/// document.
		/// </summary>
		public void ClearConfigurations()
		{
			this.configurationManager.ClearConfigurations();
		}

		public IAttributeConfigurationExtended GetCurrentRoomAttributeConfiguration(IRevitCommandData data)
		{
			// Only the room getter passes a factory instead of the command data. The room
			// attribute manager is built only if the configuration manager calls it.
			return this.configurationManager.GetCurrentRoomAttributeConfiguration(() => RevitExternalRoomAttributeManager.Create(data));
		}
		public void SetCurrentRoomAttributeConfiguration(IAttributeConfigurationPersisted configuration)
		{
			this.configurationManager.SetCurrentRoomAttributeConfiguration(configuration);
		}

		public IAttributeConfigurationExtended GetCurrentStandardRoomAttributeConfiguration(IRevitCommandData data)
		{
			return this.configurationManager.GetCurrentStandardRoomAttributeConfiguration(data);
		}
		public void SetCurrentStandardRoomAttributeConfiguration(IAttributeConfigurationPersisted configuration)
		{
			this.configurationManager.SetCurrentStandardRoomAttributeConfiguration(configuration);
		}

		public IAttributeConfigurationExtended GetCurrentSpaceAttributeConfiguration(IRevitCommandData data)
		{
			return this.configurationManager.GetCurrentSpaceAttributeConfiguration(data);
		}
		public void SetCurrentSpaceAttributeConfiguration(IAttributeConfigurationPersisted configuration)
		{
			this.configurationManager.SetCurrentSpaceAttributeConfiguration(configuration);
		}

		public IAttributeConfigurationExtended GetCurrentSpaceStandardRoomAttributeConfiguration(IRevitCommandData data)
		{
			return this.configurationManager.GetCurrentSpaceStandardRoomAttributeConfiguration(data);
		}
		public void SetCurrentSpaceStandardRoomAttributeConfiguration(IAttributeConfigurationPersisted configuration)
		{
			this.configurationManager.SetCurrentSpaceStandardRoomAttributeConfiguration(configuration);
		}

		public IAttributeConfigurationExtended GetCurrentAreaAttributeConfiguration(IRevitCommandData data)
		{
			return this.configurationManager.GetCurrentAreaAttributeConfiguration(data);
		}
		public void SetCurrentAreaAttributeConfiguration(IAttributeConfigurationPersisted configuration)
		{
			this.configurationManager.SetCurrentAreaAttributeConfiguration(configuration);
		}

		public IAttributeConfigurationExtended GetCurrentArticleAttributeConfiguration(IRevitCommandDataWrapper data)
		{
			return this.configurationManager.GetCurrentArticleAttributeConfiguration(data);
		}
		public void SetCurrentArticleAttributeConfiguration(IAttributeConfigurationPersisted configuration)
		{
			this.configurationManager.SetCurrentArticleAttributeConfiguration(configuration);
		}

		public IAttributeConfigurationExtended GetCurrentOccurrenceAttributeConfiguration(
			IRevitCommandDataWrapper data)
		{
			return this.configurationManager.GetCurrentOccurrenceAttributeConfiguration(data);
		}
		public void SetCurrentOccurrenceAttributeConfiguration(IAttributeConfigurationPersisted configuration)
		{
			this.configurationManager.SetCurrentOccurrenceAttributeConfiguration(configuration);
		}

		public IAttributeConfigurationExtended GetCurrentMechanicalSystemConfiguration(IRevitCommandData data)
		{
			return this.configurationManager.GetCurrentMechanicalSystemConfiguration(data);
		}
		public void SetCurrentMechanicalSystemConfiguration(IAttributeConfigurationPersisted configuration)
		{
			this.configurationManager.SetCurrentMechanicalSystemConfiguration(configuration);
		}

		public IAttributeConfigurationExtended GetCurrentElectricalSystemConfiguration(IRevitCommandData data)
		{
			return this.configurationManager.GetCurrentElectricalSystemConfiguration(data);
		}
		public void SetCurrentElectricalSystemConfiguration(IAttributeConfigurationPersisted configuration)
		{
			this.configurationManager.SetCurrentElectricalSystemConfiguration(configuration);
		}

		public IAttributeConfigurationExtended GetCurrentPipingSystemConfiguration(IRevitCommandData data)
		{
			return this.configurationManager.GetCurrentPipingSystemConfiguration(data);
		}
		public void SetCurrentPipingSystemConfiguration(IAttributeConfigurationPersisted configuration)
		{
			this.configurationManager.SetCurrentPipingSystemConfiguration(configuration);
		}

		#endregion

		/// <summary>
		/// Creates the host once, on a fixed named-pipe address, with one endpoint for
		/// IDbToModelWcfProxy. If Open fails because another Revit process already owns the
		/// address, the error is swallowed and the field stays set, so later logins do not try to
		/// open it again.
		/// </summary>
		private void StartWcfService()
		{
			if (this.wcfServiceHost == null)
			{
				this.wcfServiceHost = new ServiceHost(WcfService.GetInstance(), new Uri("net.pipe://localhost/galteNix/Revit"));
				this.wcfServiceHost.AddServiceEndpoint(typeof(IDbToModelWcfProxy), new NetNamedPipeBinding(), "SelectingObjects");
				if (this.wcfServiceHost.State == CommunicationState.Created)
				{
					try
					{
						this.wcfServiceHost.Open();
					}
					catch (InvalidOperationException)
					{
					}
					catch (AddressAlreadyInUseException)
					{
						//Second instance of Revit are being run.
					}
				}
			}
		}

		private void StopWcfService()
		{
			// A faulted host is neither closed nor cleared here.
			if (this.wcfServiceHost != null && this.wcfServiceHost.State != CommunicationState.Faulted)
			{
				this.wcfServiceHost.Close();
				this.wcfServiceHost = null;
			}
		}

		/// <summary>
		/// Disposes any previous handler first, so a second login leaves one handler and not two.
		/// </summary>
		private void StartGlobalSelectionChangeTracker()
		{
			StopGlobalSelectionChangeTracker();
			this.globalNotificationTask = Frontend.Infrastructure.DI.Container.Instance.Get<GlobalDocumentSelectionHandler>();
		}

		private void StopGlobalSelectionChangeTracker()
		{
			if (this.globalNotificationTask != null)
			{
				this.globalNotificationTask.Dispose();
				this.globalNotificationTask = null;
			}
		}

		private IntPtr GetMainWindowHandle(UIControlledApplication application)
		{
			// The Process wrapper is disposed at once; the returned handle is a plain value and
			// remains usable.
			using (Process process = Process.GetCurrentProcess())
			{
				return process.MainWindowHandle;
			}
		}

		/// <summary>
		/// Asks the update service whether a newer release than the given version exists. Any
		/// exception, such as a network failure, is read as no update, so login is never blocked by
		/// it.
		/// </summary>
		private bool CheckForUpdate(string version)
		{
			var updateChecker = new AddIns.Updates.UpdateChecker(
				new AddIns.Updates.ReleaseParser(
					new AddIns.Updates.ReleaseClient()),
				new AddIns.Updates.AddinUpdater(new string[0]));

			try
			{
				return updateChecker.NewVersionAvailable(version);
			}
			catch (Exception)
			{
				return false;
			}

		}
	}
}
