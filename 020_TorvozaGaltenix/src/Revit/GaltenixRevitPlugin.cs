/*
 * Hosts the Revit add-in. At startup it builds the ribbon tab, registers dynamic updaters and
 * hooks Revit events. It also ties the Revit session to a logged-in project held in
 * ProjectBase.CurrentInstance. Login and logout set up and tear down per-project services in a
 * fixed order: track-changes state, a named-pipe WCF host, a selection tracker and caches. Work
 * that must run in Revit's API context goes into two static queues and runs from the Idling event,
 * one task per queue per call. Attribute configuration lookups are forwarded to a configuration
 * manager, which is cleared whenever the view, document or project changes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Torvoza.Galtenix.Revit.ExternalCommands;
using Frontend.WPF.Services;
using Torvoza.Galtenix.Revit.Configuration;
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Revit.PropertyPanel;
using Torvoza.Galtenix.Revit.Updater;
using Torvoza.Galtenix.Classes.Registry;
using Integration.Concepts.Configurations;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.ViewModel;
using Torvoza.Galtenix.Services;
using Infrastructure.Framework.Execution;
using Integration.Concepts;
using Frontend.WPF.Dialogs;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.ProjectInformation;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Room;
using Torvoza.Galtenix.Revit.ViewModel;
using Torvoza.Galtenix.Revit.Views;
using Torvoza.Galtenix.Revit.Wrappers;
using IFileSystem = Infrastructure.Framework.Execution.IFileSystem;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using System.Reflection;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI.Events;
using AddIns.Frontend.WPF.Panel;
using AddIns.Updates;
using Desktop.Common.Updates;
using Desktop.Common.Wcf;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.ViewModel;
using Infrastructure;
using Infrastructure.Caching;
using Infrastructure.Framework.Configuration;
using Infrastructure.Integration;
using Infrastructure.ORM.Property.Mapper;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Article;
using ComboBox = System.Windows.Controls.ComboBox;
using DockablePane = Autodesk.Revit.UI.DockablePane;
using MessageBoxControl = System.Windows.MessageBox;
using Domain;
using Torvoza.Galtenix.Classes;
using Autodesk.Revit.ApplicationServices;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Revit;
using Torvoza.Galtenix.Revit.Configuration;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.ProjectInformation;
using Torvoza.Galtenix.Revit.ExternalCommands;
using Torvoza.Galtenix.Revit.PropertyPanel;
using Torvoza.Galtenix.Revit.Updater;
using Torvoza.Galtenix.Revit.ViewModel;
using Torvoza.Galtenix.Revit.Views;
using Torvoza.Galtenix.Services;
using Torvoza.Galtenix.View;
using Torvoza.Galtenix.ViewModel;

// ReSharper disable EmptyGeneralCatchClause
// ReSharper disable EmptyNamespace

namespace Torvoza.Galtenix.Revit
{
	/// <summary>
	/// Revit creates this application class and calls OnStartup, which stores the instance in the
	/// static Plugin property so commands can reach it. Many members assume OnStartup has already
	/// run, because the ribbon buttons and updaters they touch are only created there.
	/// </summary>
	[Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
	public class GaltenixRevitPlugin : IExternalApplication, IDefaultAttributeConfigurationProvider, ILoginProvider
	{
		#region Idle actions to execute one time or repeating

		// static since a command cannot be accessed from outside
		private static readonly Queue<IdleTask> OneTimeTasksQueue = new Queue<IdleTask>();
		/// <summary>
		/// Every reader and writer locks each queue on itself. Tasks queued from commands or other
		/// code only execute when ProcessTask runs them during Idling. The one-time queue holds
		/// tasks that are discarded after a run. This queue holds tasks that go back to its end
		/// after each successful run.
		/// </summary>
		private static readonly Queue<IdleTask> RepeatTasksQueue = new Queue<IdleTask>();

		#endregion

		/// <summary>
		/// Raised with true from an idle task after CompleteLogin succeeds, and with false directly
		/// from Logout. In both cases the sender is the plugin type, not this instance.
		/// </summary>
		public event EventHandler<LoggedInChangedEventArgs> LoginChanged;

		#region Properties etc

		/// <summary>
		/// Set from the chosen project in CompleteLogin and reset to null in Logout.
		/// </summary>
		public User CurrentUser { get; set; }

		/// <summary>
		/// Captured from Revit in OnStartup. It picks the UI culture there; only English (USA) and
		/// French have their own culture.
		/// </summary>
		public static Autodesk.Revit.ApplicationServices.LanguageType LanguageType { get; private set; }

		/// <summary>
		/// Revit version name and build joined by a space; it is passed to exception reports as
		/// extra environment info.
		/// </summary>
		public static string FullProductInfo { get; private set; }

		public static ProductType ProductType { get; private set; }

		/// <summary>
		/// True for both the MEP product and the full Revit product. In either case OnStartup adds
		/// the systems panel and the space-related buttons.
		/// </summary>
		public static bool IsMEP
		{
			get { return ProductType == ProductType.MEP || ProductType == ProductType.Revit; }
		}

		/// <summary>
		/// Raised when a login completes (before the new project's services start), on logout, and
		/// when a project document with an active view closes. OnStartup subscribes
		/// ClearConfigurations to it.
		/// </summary>
		public event EventHandler CloseProject;
		/// <summary>
		/// Registered with its triggers in OnStartup and unregistered in OnShutdown. OnShutdown
		/// reads its id, so it must exist by then.
		/// </summary>
		Updater.LinkRoomUpdater _roomUpdater;
		public static GaltenixRevitPlugin Plugin { get; private set; }

		#endregion

		#region ILoginProvider

		/// <summary>
		/// Depends only on the static current project, so it reports the same state for every
		/// caller in the session.
		/// </summary>
		public bool IsLoggedIn
		{
			get
			{
				return ProjectBase.CurrentInstance != null;
			}
		}

		/// <summary>
		/// Shows the login window. With modeless true the login is completed as soon as the dialog
		/// call returns, and that outcome is returned. With false the window is shown through
		/// DialogHelper.Show, completion is wired to LoginCompleteEvent, and the method returns
		/// false at once, whatever the user later does.
		/// </summary>
		public bool Login(bool modeless = true)
		{
			var provider = new PluginProjectBuilder();

			var vm = new LoginViewModel("RevitPlugin", provider, new MessageBoxService());
			var window = new LoginWindow();

			if (modeless)
			{
				DialogHelper.StaticShowModalDialog(window, vm);

				return CompleteLogin(vm);
			}

			// This path is used by OnDocumentOpened. Any login made here is finished later by the
			// event handler below.
			DialogHelper.Show(window, vm, true);

			vm.LoginCompleteEvent += (sender, args) =>
			{
				CompleteLogin(vm);
			};

			return false;
		}

		/// <summary>
		/// Turns the project chosen in the view model into the current session. It returns false
		/// and changes nothing when no project was chosen or the user has NoAccess to rooms.
		/// Otherwise it returns true after setting up the services, even if the update check finds
		/// a newer version.
		/// </summary>
		public bool CompleteLogin(LoginViewModel vm)
		{
			ProjectBase project = vm.GetSelectedProject();

			if (project == null)
			{
				return false;
			}

			if (project.CurrentUser.RoomRights == PermissionLevel.NoAccess)
			{
				MessageBoxControl.Show(Language.Language.GetLang("LANG_YOU_NEED_AT_LEAST_READ_PERMISSION_FOR_ROOMS"), Language.Language.GetLang("LANG_UNABLE_TO_LOGIN"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
				return false;
			}

			// The current instance must be set before CheckForceTrackChanges, which reads a
			// project preference from it. It must also precede the selection tracker and anything
			// that asks IsLoggedIn.
			ProjectBase.CurrentInstance = project;
			CurrentUser = project.CurrentUser;

			// Raised for the newly chosen project as well, so subscribers drop state left from an
			// earlier login, such as cached attribute configurations.
			CloseProject?.Invoke(this, new EventArgs());

			// Order matters here: track-changes state first, then the named-pipe host, then the
			// selection tracker resolved from the DI container, then the warm-up step.
			CheckForceTrackChanges();
			StartWcfService();
			StartGlobalSelectionChangeTracker();
			RevitWarmUp.PostLogin();

			// LoginChanged is raised from a one-time idle task rather than inline, so handlers run
			// inside Revit's API context on a later Idling call. The task is owned by
			// EmptyTaskOwner.Instance and needs the login that was just made.
			EnqueueOneTimeTask(uiApplication =>
			{
				LoginChanged?.Invoke(typeof(GaltenixRevitPlugin), new LoggedInChangedEventArgs(true));
			}, EmptyTaskOwner.Instance);

			var version = GaltenixInfo.GetFullVersion();

			// An outdated version only produces a message; the login still counts as successful.
			// If the check itself throws, it counts as no update.
			if (CheckForUpdate(version))
			{
				MessageBoxControl.Show(Language.Language.GetLang("LANG_PLUGIN_VERSION_OUTDATED"));
			}

			return true;
		}

		/// <summary>
		/// Acts only when a current project has an open connection object; otherwise calling it
		/// does nothing.
		/// </summary>
		public void Logout()
		{
			if (ProjectBase.CurrentInstance?.Connection != null)
			{
				StopTrackChanges(false); // if user logs out from a scenario, we don't want to save it to the registry (so that the next login starts tracking)

				// All queued idle work, one-time and repeating, is discarded before the project is
				// torn down. Owners of those tasks are not told they finished.
				CancelAllTasks();
				CloseProject?.Invoke(this, new EventArgs());

				// clear caches
				Infrastructure.DI.Container.Instance?.Get<Frontend.Infrastructure.Notification.Mediator>()?.Clear();
				// Named caches, the property mapper cache and the stored family symbol categories
				// are reset, so a later login to another project starts without stale data.
				NamedCache.ClearAll();
				ItemPropertyMapperFactory.ResetCache();
				RevitExternalArticleAttributeManager.ResetCurrentFamilySymbolCategories();

				// The connection is closed while CurrentInstance still refers to it, and only then
				// is the instance cleared.
				ProjectBase.CurrentInstance.Connection.Close();
				ProjectBase.CurrentInstance = null;

				CurrentUser = null;

                // Unlike login, the logged-out notification is raised synchronously rather than
                // through an idle task.
                LoginChanged?.Invoke(typeof(GaltenixRevitPlugin), new LoggedInChangedEventArgs(false));
				Scenarios.ResetLogout();
			}
		}

		#endregion

		#region Track Changes

		/// <summary>
		/// The track-changes button and the labels and icons for both of its states, loaded once in
		/// OnStartup. StopTrackChanges and StartTrackingChanges swap between these values.
		/// </summary>
		Autodesk.Revit.UI.PushButton _trackChangesButton;
		private ImageSource _startTrackChangesIcon;
		private ImageSource _stopTrackChangesIcon;
		private ImageSource _startTrackChangesIconSmall;
		private ImageSource _stopTrackChangesIconSmall;
		string _startTrackChangesLabel;
		string _stopTrackChangesLabel;

		#endregion

		#region Change List

		/// <summary>
		/// For the change list button only the stopped-state icons are cached; StartStopChangeList
		/// loads the started-state icons each time it switches to that state.
		/// </summary>
		Autodesk.Revit.UI.PushButton _changeListButton;
		ImageSource _startChangelistIcon;
		ImageSource _startChangelistIconSmall;

		string _startChangelistLabel;
		string _stopChangelistLabel;

		#endregion

		/// <summary>
		/// Its text is switched between the open and close labels by
		/// SetPropertyPanelButtonTextToOpen and SetPropertyPanelButtonTextToClose.
		/// </summary>
		private PushButton _propertyPanelButton;

		#region IExternalCommand Members

		/// <summary>
		/// Null until the first login. StartWcfService creates at most one host, and StopWcfService
		/// resets this field to null after closing it.
		/// </summary>
		private ServiceHost _wcfServiceHost;

		/// <summary>
		/// Created in the constructor. It backs every attribute configuration getter and setter
		/// below and is emptied by ClearConfigurations.
		/// </summary>
		readonly GaltenixRevitPluginConfigurationManager _configurationManager;

		public GaltenixRevitPlugin()
		{
			_configurationManager = new GaltenixRevitPluginConfigurationManager();
		}

		/// <summary>
		/// Resolved from the DI container on each login, replacing and disposing any earlier one.
		/// It is reset on document switches and disposed at shutdown.
		/// </summary>
		private GlobalDocumentSelectionHandler _globalNotificationTask;
		/// <summary>
		/// Registered in OnStartup with triggers for newly added instances, spatial elements and
		/// element types.
		/// </summary>
		private ClearKeyUpdater _clearKeyUpdater;

		/// <summary>
		/// Called on Revit Shutdown
		/// </summary>
		/// <param name="application"></param>
		/// <returns></returns>
		public Result OnShutdown(UIControlledApplication application)
		{
			// Only the current project's AppData is closed here; Logout is not called. The rest of
			// shutdown undoes OnStartup's updater and failure-handler registrations, then stops
			// the WCF host and the selection tracker.
			if (ProjectBase.CurrentInstance != null)
			{
				ProjectBase.CurrentInstance.AppData.Close();
			}

			// Both updater fields are set only in OnStartup, so this assumes startup reached
			// updater registration.
			UpdaterRegistry.UnregisterUpdater(_roomUpdater.GetUpdaterId());
			UpdaterRegistry.UnregisterUpdater(_clearKeyUpdater.GetUpdaterId());

			application.ControlledApplication.FailuresProcessing -= FailuresProcessing;

			StopWcfService();
			StopGlobalSelectionChangeTracker();

			return Result.Succeeded;
		}

		/// <summary>
		/// Called on Revit Start-up (Plug-in is loaded)
		/// </summary>
		/// <param name="application"></param>
		/// <returns></returns>
		public Result OnStartup(UIControlledApplication application)
		{
			// Product data is captured first because IsMEP, which decides below which panels and
			// buttons exist, reads ProductType.
			LanguageType = application.ControlledApplication.Language;
			FullProductInfo = application.ControlledApplication.VersionName + " " + application.ControlledApplication.VersionBuild;
			ProductType = application.ControlledApplication.Product;
			// The lambda is evaluated when an exception is reported, so its values reflect the
			// session at that moment. The null-conditional chains let reports be built while no
			// one is logged in.
			Desktop.Common.ReportException.GetReporterInformation = () => new ExceptionReporterInformation
			{
				ServerName = ProjectBase.CurrentInstance?.ServerName,
				DatabaseName = ProjectBase.CurrentInstance?.DatabaseName,
				Email = ProjectBase.CurrentInstance?.CurrentUser?.Email,
				FullName = ProjectBase.CurrentInstance?.CurrentUser?.FullName,
				ServerVersion = ProjectBase.CurrentInstance?.Connection?.PostgresVersionString,
				UserPermissions = ProjectBase.CurrentInstance?.CurrentUser?.PermissionsToString,
				ExtraEnvironmentInfo = FullProductInfo
			};

			// Plugin is assigned here and again at the end of startup, so it is already available
			// while the rest of OnStartup runs.
			Plugin = this;

			GaltenixClient.InitializeGaltenixClient(new GaltenixRevitApplication(GetMainWindowHandle(application)));

			// Type discovery runs between RevitConfiguration.Start and Stop. It scans
			// RevitConfiguration.AssembliesToReflect using both assemblies loaded in the AppDomain
			// and assemblies found on the file system.
			RevitConfiguration.Start();
			Configure.DiscoverAndConfigureSafely
			(
				RevitConfiguration.AssembliesToReflect,
				new List<ICanProvideAssemblies>
				{
					new AppDomainAssemblyProvider(),
					new FileSystemAssemblyProvider(new FileSystem())
				}
			);
            RevitConfiguration.Stop();

            Dictionary<Autodesk.Revit.ApplicationServices.LanguageType, CultureInfo> languageDict = new Dictionary<Autodesk.Revit.ApplicationServices.LanguageType, CultureInfo>() {
                { Autodesk.Revit.ApplicationServices.LanguageType.English_USA, new CultureInfo("en-US") },
                { Autodesk.Revit.ApplicationServices.LanguageType.French, new CultureInfo("fr-FR") }
            };

            // Only English (USA) and French map to a culture of their own. Any other Revit
            // language, for example German, falls through to the English_USA entry and gives
            // en-US.
            CultureInfo cultureInfo = languageDict.Keys.Contains(LanguageType) ? languageDict[LanguageType] : languageDict[Autodesk.Revit.ApplicationServices.LanguageType.English_USA];

            // The localization provider must be in place before the GetLang calls below, because
            // every ribbon label and tooltip is looked up through it with this fixed culture.
            Language.Language.SetLocalizationProvider(SingletonLocalizationProviderFactory.CreateFixedCultureProvider(cultureInfo));

            // Each panel below is created under this same localized tab name, so the tab text and
            // the panel calls must use the same key.
            application.CreateRibbonTab(Language.Language.GetLang("LANG_GALTENIX"));

			RibbonPanel panel2 = application.CreateRibbonPanel(Language.Language.GetLang("LANG_GALTENIX"), Language.Language.GetLang("LANG_ROOMS_SPACES_AREAS"));
			RibbonPanel panel4 = application.CreateRibbonPanel(Language.Language.GetLang("LANG_GALTENIX"), Language.Language.GetLang("LANG_EQUIPMENT"));
			// The systems panel exists only when IsMEP is true; otherwise this is null and the
			// systems buttons are skipped further down.
			RibbonPanel panelMEP = IsMEP ? application.CreateRibbonPanel(Language.Language.GetLang("LANG_GALTENIX"), Language.Language.GetLang("LANG_SYSTEMS")) : null;
			RibbonPanel panelTools = application.CreateRibbonPanel(Language.Language.GetLang("LANG_GALTENIX"), Language.Language.GetLang("LANG_TOOLS"));

			// Every PushButtonData points Revit at this assembly path plus a command's full type
			// name, which is how Revit finds the class to run.
			string thisAssemblyPath = GetType().Assembly.Location;

			var iconHelper = new RevitIconHelper();

			//root
			{
				string buttonName = Language.Language.GetLang("LANG_SYNCHRONIZE");

				// Most buttons name GaltenixCommandAvailability or a similar class as their
				// AvailabilityClassName, so Revit asks that class whether the button is enabled.
				var pushButton = (PushButton)panel2.AddItem(new PushButtonData("SynchronizeCommand", buttonName, thisAssemblyPath, typeof(SyncCommand).FullName));
				pushButton.ToolTip = Language.Language.GetLang("LANG_SYNCHRONIZE_ROOMS_SPACES_AREAS_IN_REVIT_WITH_GALTENIX");
				pushButton.LargeImage = iconHelper.GetLargeIcon("RoomIcon", "SynchronizeIcon");
				pushButton.Image = iconHelper.GetSmallIcon("RoomIcon", "SynchronizeIcon");
				// The availability class makes Revit ask GaltenixCommandAvailability whether the
				// button is enabled, instead of enabling it always.
				pushButton.AvailabilityClassName = typeof(GaltenixCommandAvailability).FullName;
			}

			// No icons are set here; StopTrackChanges gives the button its label and images right
			// after it is added.
			PushButtonData btn = new PushButtonData("Track changes", Language.Language.GetLang("LANG_TRACK_CHANGES_TO_ROOMS_SPACES_AREAS"), thisAssemblyPath, typeof(TrackChangesCommand).FullName)
			{
				ToolTip = Language.Language.GetLang("LANG_WHEN_STARTED_THE_USER_WILL_BE_PROMPTED_TO_SELECT_A_GALTENIX_ROOM")
			};

			// Both states' icons and labels are loaded before the button is added, because
			// StopTrackChanges, called immediately after AddItem, reads them.
			this._startTrackChangesIcon = iconHelper.GetLargeIcon("StartTrackingIcon");
			this._stopTrackChangesIcon = iconHelper.GetLargeIcon("StopTrackingIcon");
			this._startTrackChangesIconSmall = iconHelper.GetSmallIcon("StartTrackingIcon");
			this._stopTrackChangesIconSmall = iconHelper.GetSmallIcon("StopTrackingIcon");
			this._startTrackChangesLabel = Language.Language.GetLang("LANG_START_TRACKING");
			this._stopTrackChangesLabel = Language.Language.GetLang("LANG_STOP_TRACKING");

			_trackChangesButton = panel2.AddItem(btn) as PushButton;
			// Gives the button its initial start state. Passing false leaves the stored registry
			// setting alone, so the earlier choice is still there when CheckForceTrackChanges
			// reads it at login.
			StopTrackChanges(false);

			{
				string buttonName = Language.Language.GetLang("LANG_LINK_TO_GALTENIX");

				// The localized label doubles as the internal button name here, unlike the other
				// buttons, which use fixed English names.
				PushButtonData btn2 = new PushButtonData(buttonName, buttonName, thisAssemblyPath, typeof(LinkExistingRoomCommand).FullName)
				{
					Image = iconHelper.GetSmallIcon("RoomIcon", "LinkIcon"), 
					LargeImage = iconHelper.GetLargeIcon("RoomIcon", "LinkIcon"),
					ToolTip = Language.Language.GetLang("LANG_LINK_THE_SELECTED_ROOM_SPACE_OR_AREA_TO_A_ROOM_OR_FUNCTION_IN_GALTENIX"),
					AvailabilityClassName = typeof(GaltenixCommandAvailability).FullName
				};

				panel2.AddItem(btn2);
			}

			{
				string buttonName = Language.Language.GetLang("LANG_EQUIPMENT_IN_ROOM");

				// The item list button uses an availability class tied to article permissions,
				// while the other entries in this split button use the general Galtenix
				// availability.
				PushButtonData equipmentButton = new PushButtonData("EquipmentList", buttonName, thisAssemblyPath, typeof(EquipmentCommand).FullName)
				{
					ToolTip = Language.Language.GetLang("LANG_SHOW_GALTENIX_ITEM_LIST_FOR_CURRENTLY_SELECTED_ROOM_OR_SPACE"),
					Image = iconHelper.GetSmallIcon("OccurrenceInRoomIcon"),
					LargeImage = iconHelper.GetLargeIcon("OccurrenceInRoomIcon"),
					AvailabilityClassName = typeof(CanOpenDialogsThatNeedArticlePermissions).FullName
				};

				PushButtonData button1 = new PushButtonData("Level equipment", Language.Language.GetLang("LANG_ITEMS_IN_LEVEL_MODEL"), thisAssemblyPath, typeof(RoomModelEquipmentCommand).FullName)
				{
					Image = iconHelper.GetSmallIcon("OccurrenceInRoomIcon"),
					LargeImage = iconHelper.GetLargeIcon("OccurrenceInRoomIcon"),
					AvailabilityClassName = typeof(GaltenixCommandAvailability).FullName
				};

				// The split button groups the item list commands. The spaces variant is appended
				// only for MEP products.
				SplitButtonData splitButonData = new SplitButtonData("FFE", Torvoza.Galtenix.Language.Language.GetLang("LANG_ITEM_OPTIONS"));

				var splitButton = (SplitButton)panel4.AddItem(splitButonData);
				splitButton.AddPushButton(equipmentButton);
				splitButton.AddPushButton(button1);

				if (IsMEP)
				{
					var button2 = new PushButtonData("Level equipment spaces", Language.Language.GetLang("LANG_ITEMS_IN_LEVEL_MODEL_SPACES"), thisAssemblyPath, typeof(SpaceModelEquipmentCommand).FullName)
					{
						Image = iconHelper.GetSmallIcon("ComponentIcon"),
						LargeImage = iconHelper.GetLargeIcon("ComponentIcon"),
						AvailabilityClassName = typeof(GaltenixCommandAvailability).FullName
					};

					splitButton.AddPushButton(button2);
				}
			}

			
			{
				PushButtonData btn1 = new PushButtonData("ArticleSync", Language.Language.GetLang("LANG_ITEMS_FAMILIES"), thisAssemblyPath, typeof(ArticleSyncCommand).FullName)
				{
					ToolTip = Language.Language.GetLang("LANG_LINK_BETWEEN_GALTENIX_ITEMS_AND_REVIT_FAMILIES"),
					Image = iconHelper.GetSmallIcon("ArticleIcon"),
					LargeImage = iconHelper.GetLargeIcon("ArticleIcon"),
					AvailabilityClassName = typeof(GaltenixCommandAvailability).FullName
				};

				panel4.AddItem(btn1);
			}
			

			// IsMEP and a non-null panelMEP are the same condition, since panelMEP is created only
			// when IsMEP holds.
			if (panelMEP != null && IsMEP)
			{
				{
					PushButtonData btn1 = new PushButtonData("SystemsSync", Language.Language.GetLang("LANG_SYSTEMS"), thisAssemblyPath, typeof(SystemsSyncCommand).FullName)
					{
						ToolTip = Language.Language.GetLang("LANG_SYNC_SYSTEMS_DATA_WITH_SYSTEMS_PLANNED_IN_GALTENIX"),
						Image = iconHelper.GetSmallIcon("SystemIcon"),
						LargeImage = iconHelper.GetLargeIcon("SystemIcon"),
						AvailabilityClassName = typeof(GaltenixCommandAvailability).FullName
					};

					panelMEP.AddItem(btn1);
				}
				
				{
					PushButtonData btn2 = new PushButtonData("ImportSystemsAndComponents", Language.Language.GetLang("LANG_IMPORT_SELECTED"), thisAssemblyPath, typeof(ImportSystemsCommand).FullName)
					{
						ToolTip = Language.Language.GetLang("LANG_IMPORT_SELECTED_BASE_EQUIPMENTS_AND_SYSTEMS_WITH_ITS_MEMBERS"),
						Image = iconHelper.GetSmallIcon("SystemIcon", "SynchronizeIcon"),
						LargeImage = iconHelper.GetLargeIcon("SystemIcon", "SynchronizeIcon"),
						AvailabilityClassName = typeof(GaltenixCommandAvailability).FullName
					};

					panelMEP.AddItem(btn2);
				}
					
			}

			// These three open-in buttons are not added here; they go into the open-in pulldown
			// created further down.
			PushButtonData btnOpenRDS = new PushButtonData("OpenRDS", Language.Language.GetLang("LANG_OPEN_RDS_IN_GALTENIX"), thisAssemblyPath, typeof(OpenRDSCommand).FullName)
			{
				ToolTip = Language.Language.GetLang("LANG_OPEN_RDS_IN_GALTENIX_APPLICATION"),
				Image = iconHelper.GetSmallIcon("RdsIcon", "GotoIcon"),
				LargeImage = iconHelper.GetLargeIcon("RdsIcon", "GotoIcon"),
				AvailabilityClassName = typeof(CanOpenRDS).FullName
			};
		
			PushButtonData btnOpenFFE = new PushButtonData("OpenFFE", Language.Language.GetLang("LANG_OPEN_ITEM_IN_GALTENIX"), thisAssemblyPath, typeof(OpenItemCommand).FullName)
			{
				ToolTip = Language.Language.GetLang("LANG_OPEN_ITEM_IN_GALTENIX_APPLICATION"),
				Image = iconHelper.GetSmallIcon("ArticleIcon", "GotoIcon"),
				LargeImage = iconHelper.GetLargeIcon("ArticleIcon", "GotoIcon"),
				AvailabilityClassName = typeof(CanOpenItem).FullName
			};
		
			PushButtonData btnOpenOccurrence = new PushButtonData("OpenOccurrence", Language.Language.GetLang("LANG_OPEN_OCCURRENCE_IN_GALTENIX"), thisAssemblyPath, typeof(OpenOccurrenceCommand).FullName)
			{
				ToolTip = Language.Language.GetLang("LANG_OPEN_OCCURRENCE_IN_GALTENIX_APPLICATION"),
				Image = iconHelper.GetSmallIcon("OccurrenceIcon", "GotoIcon"),
				LargeImage = iconHelper.GetLargeIcon("OccurrenceIcon", "GotoIcon"),
				AvailabilityClassName = typeof(CanOpenOccurrence).FullName
			};

			{
				// Open Property Panel button
				_propertyPanelButton = null;

				var propertyPanelPaneProvider = new PropertyPanelPaneProvider();
				// The dockable pane is registered during startup under
				// PropertyPanelPaneProvider.Id. InitializePropertyPanelButtonText later looks it
				// up by the same id to decide the button text.
				application.RegisterDockablePane(PropertyPanelPaneProvider.Id, "galteNix", propertyPanelPaneProvider);

				PushButtonData btn1 = new PushButtonData("Properties", Language.Language.GetLang("LANG_OPEN_ADDON_PROPERTY_PANEL"), thisAssemblyPath, typeof(OpenPropertyPanelCommand).FullName)
				{
					ToolTip = Language.Language.GetLang("LANG_TOOLTIP_OPEN_ADDON_PROPERTY_PANEL"),
					Image = iconHelper.GetSmallIcon("PropertiesIcon"),
					LargeImage = iconHelper.GetLargeIcon("PropertiesIcon")
				};

				// The availability class is set on the created button rather than on its data.
				_propertyPanelButton = panelTools.AddItem(btn1) as PushButton;
				_propertyPanelButton.AvailabilityClassName = typeof(GaltenixCommandAvailability).FullName;
			}

			{
				PulldownButtonData openInGaltenixButtonData = new PulldownButtonData("OpenInGaltenix", Language.Language.GetLang("LANG_OPEN_IN_GALTENIX"));
				var openInGaltenixButton = (PulldownButton)panelTools.AddItem(openInGaltenixButtonData);

				openInGaltenixButton.AddPushButton(btnOpenRDS);
				openInGaltenixButton.AddPushButton(btnOpenFFE);
				openInGaltenixButton.AddPushButton(btnOpenOccurrence);

				openInGaltenixButton.ToolTip = Language.Language.GetLang("LANG_OPEN_VARIOUSE_ITEMS_IN_GALTENIX");
				openInGaltenixButton.Image = iconHelper.GetSmallIcon("GaltenixClientIcon");
				openInGaltenixButton.LargeImage = iconHelper.GetLargeIcon("GaltenixClientIcon");
			}

			{
				PushButtonData button1 = new PushButtonData("OptionsCommand", Language.Language.GetLang("LANG_OPTIONS"), thisAssemblyPath, typeof(OptionsCommand).FullName)
				{
					Image = iconHelper.GetSmallIcon("SettingsIcon"),
					LargeImage = iconHelper.GetLargeIcon("SettingsIcon"),
					ToolTip = Language.Language.GetLang("LANG_ADJUST_SETTINGS_ALSO_AVIABLE_FROM_THE_REVIT_MAIN_MENU"),
					AvailabilityClassName = typeof(GaltenixCommandAvailability).FullName
				};

				panelTools.AddItem(button1);
			}
			
			{
				PushButtonData button1 = new PushButtonData("AttributeConfigurationSelectionCommand", Language.Language.GetLang("LANG_ATTRIBUTE_CONFIGURATIONS"), thisAssemblyPath, typeof(AttributeConfigurationSelectionCommand).FullName)
				{
					ToolTip = Language.Language.GetLang("LANG_OPEN_SETTINGS_WINDOW_WHERE_YOU_CAN_CONFIGURE_ATTRIBUTES"),
					Image = iconHelper.GetSmallIcon("AttributeConfigurationIcon"),
					LargeImage = iconHelper.GetLargeIcon("AttributeConfigurationIcon"),
					AvailabilityClassName = typeof(GaltenixCommandAvailability).FullName
				};

				panelTools.AddItem(button1);
			}
			
			{
				SplitButtonData createRoomsFromLinkedModelsSplit = new SplitButtonData(Language.Language.GetLang("LANG_LINKED_MODEL_ELEMENTS"), "Create elements from linked models");
				var createRoomsFromLinkedModelsButton = (SplitButton)panelTools.AddItem(createRoomsFromLinkedModelsSplit);

				PushButtonData button1 = new PushButtonData("CreateRoomsFromLinkedModels", Language.Language.GetLang("LANG_LINKED_MODEL_ROOMS_ROOMS"), thisAssemblyPath, typeof(CreateRoomsFromLinkedModelsCommand).FullName)
				{
					ToolTip = Language.Language.GetLang("LANG_CREATES_A_COPY_OF_THE_ROOMS_IN_THE_SELECTED_LINKED_MODELS"),
					AvailabilityClassName = typeof(GaltenixCommandAvailability).FullName,
					Image = iconHelper.GetSmallIcon("ModelRoomIcon"),
					LargeImage = iconHelper.GetLargeIcon("ModelRoomIcon")
				};

				createRoomsFromLinkedModelsButton.AddPushButton(button1);

				if (IsMEP)
				{
					var button2 = new PushButtonData("CreateSpacesFromLinkedModels", Language.Language.GetLang("LANG_LINKED_MODEL_ROOMS_SPACES"), thisAssemblyPath, typeof(CreateSpacesFromLinkedModelsCommand).FullName)
					{
						ToolTip = Language.Language.GetLang("LANG_CREATES_A_SPACE_FOR_ALL_THE_ROOMS_IN_THE_SELECTED_LINKED_MODELS"),
						AvailabilityClassName = typeof(GaltenixCommandAvailability).FullName,
						Image = iconHelper.GetSmallIcon("ModelSpaceIcon"),
						LargeImage = iconHelper.GetLargeIcon("ModelSpaceIcon")
					};

					createRoomsFromLinkedModelsButton.AddPushButton(button2);

					var button3 = new PushButtonData("CreateSpacesFromSpacesFromLinkedModels", Language.Language.GetLang("LANG_LINKED_MODEL_SPACES_SPACES"), thisAssemblyPath, typeof(CreateSpacesFromSpacesFromLinkedModelsCommand).FullName)
					{
						ToolTip = Language.Language.GetLang("LANG_CREATES_A_SPACE_FOR_ALL_THE_SPACES_IN_THE_SELECTED_LINKED_MODELS"),
						AvailabilityClassName = typeof(GaltenixCommandAvailability).FullName,
						Image = iconHelper.GetSmallIcon("ModelSpaceIcon"),
						LargeImage = iconHelper.GetLargeIcon("ModelSpaceIcon")
					};

					createRoomsFromLinkedModelsButton.AddPushButton(button3);
				}
			}

            // The btn variable is reused for the change list button. Its label and icons are
            // applied by StartStopChangeList after it is added.
            btn = new PushButtonData("Change list", Language.Language.GetLang("LANG_CHANGE_LIST"), thisAssemblyPath, typeof(StartStopLogginToChangeList).FullName)
			{
				ToolTip = Language.Language.GetLang("LANG_START_STOP_CONNECTING_CHANGES_DONE_TO_ROOMS_ITEMS_SYSTEMS_TO_A_CHANGE_LIST"),
			};


			this._startChangelistIcon = iconHelper.GetLargeIcon("ChangeListIconBw");
			this._startChangelistIconSmall = iconHelper.GetSmallIcon("ChangeListIconBw");

			this._startChangelistLabel = Language.Language.GetLang("LANG_START_LOGGING_TO_CHANGE_LIST");
			this._stopChangelistLabel = Language.Language.GetLang("LANG_STOP_LOGGING_TO_CHANGE_LIST");

			_changeListButton = panelTools.AddItem(btn) as PushButton;
			// Puts the change list button into its stopped state, using the icons and labels
			// cached just above.
			StartStopChangeList(false);

			{
				var btnPulldownButtonData = new PulldownButtonData("toolsButton", Language.Language.GetLang("LANG_VARIOUS"))
				{
					Image = iconHelper.GetSmallIcon("MoreIcon"),
					LargeImage = iconHelper.GetLargeIcon("MoreIcon"),
					ToolTip = Language.Language.GetLang("LANG_OTHER_GALTENIX_TOOLS_AND_SETTINGS")
				};

				// The pulldown collects login, logout and import commands and, in debug builds
				// only, a parameter debugging command.
				var btnPulldownButton = (PulldownButton)panelTools.AddItem(btnPulldownButtonData);

				// login
				{
					var loginBtn = new PushButtonData("Log in", Language.Language.GetLang("LANG_LOG_IN"), thisAssemblyPath, typeof(LoginCommand).FullName)
					{
						ToolTip = Language.Language.GetLang("LANG_LOG_IN_TO_A_PROJECT_OR_RELOG_IN_TO_A_DIFFERENT_ONE"),
						Image = iconHelper.GetSmallIcon("LogInIcon"),
						LargeImage = iconHelper.GetLargeIcon("LogInIcon")
					};

					btnPulldownButton.AddPushButton(loginBtn);
				}

				// logout
				{
					var logoutBtn = new PushButtonData("Log out", Language.Language.GetLang("LANG_LOG_OUT"), thisAssemblyPath, typeof(LogoutCommand).FullName)
					{
						ToolTip = Language.Language.GetLang("LANG_LOG_OUT_OF_THE_GALTENIX_PROJECT"),
						Image = iconHelper.GetSmallIcon("LogOutIcon"),
						LargeImage = iconHelper.GetLargeIcon("LogOutIcon")
					};

					btnPulldownButton.AddPushButton(logoutBtn);
				}

				btnPulldownButton.AddSeparator();

				// import rooms
				{
					var importRoomsBtn = new PushButtonData("ImportRooms", Language.Language.GetLang("LANG_IMPORT_ROOMS_FROM_EXCEL"), thisAssemblyPath, typeof(ImportRoomsCommand).FullName)
					{
						ToolTip = Language.Language.GetLang("LANG_YOU_NEED_TO_BE_LOGGED_IN_AND_HAVE_ROOM_WRITE_ACCESS"),
						AvailabilityClassName = typeof(CanImportRoomsCommand).FullName,
						Image = iconHelper.GetSmallIcon("RoomIcon", "ImportIcon"),
						LargeImage = iconHelper.GetLargeIcon("RoomIcon", "ImportIcon")
					};

					btnPulldownButton.AddPushButton(importRoomsBtn);
				}

				// import spaces
				{
					var importSpacesBtn = new PushButtonData("ImportSpaces", Language.Language.GetLang("LANG_IMPORT_SPACES"), thisAssemblyPath, typeof(ImportSpacesCommand).FullName)
					{
						ToolTip = Language.Language.GetLang("LANG_YOU_NEED_TO_BE_LOGGED_IN_AND_HAVE_ROOM_WRITE_ACCESS"),
						AvailabilityClassName = typeof(CanImportRoomsCommand).FullName,
						Image = iconHelper.GetSmallIcon("RoomIcon", "ImportIcon"),
						LargeImage = iconHelper.GetLargeIcon("RoomIcon", "ImportIcon")
					};

					btnPulldownButton.AddPushButton(importSpacesBtn);
				}

				// debug only
				if (GaltenixInfo.DebugBuild())
				{
					btnPulldownButton.AddSeparator();

					// debug parameters selected instances
					{
						var dbgParametersSelectedInstanceBtn = new PushButtonData("DebugParametersForSelectedInstance", "Debug Parameters", thisAssemblyPath, typeof(DebugParametersForSelectedInstance).FullName)
						{
							ToolTip = "For debugging purpose. Outputs to log parameters debug information for the selected instance"
						};

						btnPulldownButton.AddPushButton(dbgParametersSelectedInstanceBtn);
					}
				}

				{
					var uploadImagesCommandBtn = new PushButtonData("UploadInstanceImagesCommand", "Upload Images", thisAssemblyPath, typeof(UploadInstanceImagesCommand).FullName)
					{
						ToolTip = "Uploads instance views.",
						Image = iconHelper.GetSmallIcon("ImageIcon", "ImportIcon"),
						LargeImage = iconHelper.GetLargeIcon("ImageIcon", "ImportIcon"),
					};

					btnPulldownButton.AddPushButton(uploadImagesCommandBtn);
				}
			}

			// The room updater receives a function for the mediator and Lazy wrappers for two
			// column builder factories. The DI container is therefore queried for these only when
			// the updater uses them, not during startup.
			_roomUpdater = new LinkRoomUpdater(application.ActiveAddInId, () => Infrastructure.DI.Container.Instance.Get<Mediator>(), new Lazy<IInjectionFactory<Frontend.Controls.WPF.GridListView.Builders.IColumnBuilder<Domain.Room>>>(() => Infrastructure.DI.Container.Instance.Get<IInjectionFactory<Frontend.Controls.WPF.GridListView.Builders.IColumnBuilder<Domain.Room>>>()), new Lazy<IInjectionFactory<Frontend.Controls.WPF.GridListView.Builders.IColumnBuilder<RoomTemplate>>>(() => Infrastructure.DI.Container.Instance.Get<IInjectionFactory<Frontend.Controls.WPF.GridListView.Builders.IColumnBuilder<RoomTemplate>>>()));
			UpdaterRegistry.RegisterUpdater(_roomUpdater, true);
			// It fires for any change to spatial elements (rooms, spaces and areas) and, through
			// the second trigger, for their addition.
			UpdaterRegistry.AddTrigger(_roomUpdater.GetUpdaterId(), new ElementClassFilter(typeof(SpatialElement)), Element.GetChangeTypeAny());
			UpdaterRegistry.AddTrigger(_roomUpdater.GetUpdaterId(), new ElementClassFilter(typeof(SpatialElement)), Element.GetChangeTypeElementAddition());

			_clearKeyUpdater = new ClearKeyUpdater(application.ActiveAddInId);
			UpdaterRegistry.RegisterUpdater(_clearKeyUpdater, true);
			// The clear key updater fires only on additions: of instances, of spatial elements,
			// and of any element type.
			UpdaterRegistry.AddTrigger(_clearKeyUpdater.GetUpdaterId(), new ElementClassFilter(typeof(Instance)), Element.GetChangeTypeElementAddition());
			UpdaterRegistry.AddTrigger(_clearKeyUpdater.GetUpdaterId(), new ElementClassFilter(typeof(SpatialElement)), Element.GetChangeTypeElementAddition());
			UpdaterRegistry.AddTrigger(_clearKeyUpdater.GetUpdaterId(), new ElementIsElementTypeFilter(), Element.GetChangeTypeElementAddition());

			// The Idling handler is what drains both task queues; without it, queued tasks would
			// never run.
			application.Idling += OnIdling;

			application.ControlledApplication.DocumentClosing += OnDocumentClosing;
		    application.ViewActivated += OnViewActivated;
			application.ControlledApplication.DocumentOpened += OnDocumentOpened;
			application.DisplayingOptionsDialog += OnDisplayingOptionsDialog;

			// This second ViewActivated handler clears cached configurations on every activation,
			// even within the same document, while OnViewActivated only resets the selection
			// handler on document switches.
			application.ViewActivated += (sender, args) =>
			{
				ClearConfigurations();
			};

			// TrackChangesSuppressed is true while synchronizing with central. The reload-latest
			// progress handler sets it true until the reload reports finished, so
			// FailuresProcessing keeps warnings during those operations.
			application.ControlledApplication.DocumentSynchronizingWithCentral += (sender, args) => TrackChangesSuppressed = true;
			application.ControlledApplication.DocumentSynchronizedWithCentral += (sender, args) => TrackChangesSuppressed = false;
			application.ControlledApplication.WorksharedOperationProgressChanged += (sender, args) =>
			{
				if (args is DocumentReloadLatestProgressChangedEventArgs eventArgs)
				{
					TrackChangesSuppressed = !eventArgs.ReloadLatestFinished;
				}
			};

			CloseProject += (sender, args) =>
			{
				ClearConfigurations();
			};

			application.ControlledApplication.FailuresProcessing += FailuresProcessing;
			DialogServiceBase.CommonDialogService = new DialogService();
			
			Plugin = this;
			
			// Raises the default WPF tooltip display time to Int32.MaxValue milliseconds for the
			// whole process, so tooltips effectively stay until the mouse moves away.
			ToolTipService.ShowDurationProperty.OverrideMetadata(typeof(DependencyObject), new FrameworkPropertyMetadata(Int32.MaxValue));
			
		    return Result.Succeeded;
		}

		/// <summary>
		/// While tracking runs and is not suppressed, it deletes Revit's unplace warnings for
		/// rooms, spaces and areas from each failure-processing pass. Other warnings and all errors
		/// are left for Revit to handle.
		/// </summary>
		private void FailuresProcessing(object sender, FailuresProcessingEventArgs e)
		{
			if (TrackChangesRunning && !TrackChangesSuppressed)
			{
				FailuresAccessor fa = e.GetFailuresAccessor();

				IList<FailureMessageAccessor> warnings = fa.GetFailureMessages(FailureSeverity.Warning);
				foreach (FailureMessageAccessor a in warnings)
				{
					if (a.GetFailureDefinitionId() == BuiltInFailures.RoomFailures.RoomUnplaceWarning ||
					    a.GetFailureDefinitionId() == BuiltInFailures.RoomFailures.SpaceUnplaceWarning ||
					    a.GetFailureDefinitionId() == BuiltInFailures.RoomFailures.AreaUnplaceWarning)
					{
						fa.DeleteWarning(a);
					}
				}
			}
		}

		/// <summary>
		/// Runs at most one task from each queue per Idling call, one-time queue first. The current
		/// command data is set around them so tasks can reach the active document, and cleared
		/// afterwards.
		/// </summary>
		private void OnIdling(object sender, IdlingEventArgs e)
		{
			UIApplication uiapp = sender as UIApplication;

			// With no active document nothing is taken from either queue, so queued tasks wait for
			// a later Idling call.
			if (uiapp?.ActiveUIDocument == null)
			{
				return;
			}

			CurrentRevitCommandData.SetCurrent(new RevitIdlingCommandData(uiapp.ActiveUIDocument.Document), uiapp.ActiveUIDocument);

			ProcessTask(uiapp, OneTimeTasksQueue);
			ProcessTask(uiapp, RepeatTasksQueue);

			CurrentRevitCommandData.ClearCurrent();
		}

        private void OnViewActivated(object sender, ViewActivatedEventArgs e)
        {
            if (!e.IsCancelled())
            {
                Document currentDocument = e.CurrentActiveView?.Document;
                Document previousDocument = e.PreviousActiveView?.Document;

                // The selection handler is reset only when activation moves between different
                // documents, including to or from a view with no document.
                if (!Equals(currentDocument, previousDocument))
                {
                    _globalNotificationTask?.Reset();
                }
            }
        }

        private void OnDocumentClosing(object sender, DocumentClosingEventArgs args)
		{
			// CloseProject is raised only for project documents that still have an active view.
			// Family documents and documents without a view skip it, but still get the resets
			// below.
			if (CloseProject != null && !args.Document.IsFamilyDocument && args.Document.ActiveView != null)
			{
				CloseProject.Invoke(this, new EventArgs());
			}

			// The mediator and document-scoped state are cleared on every close, whether or not
			// CloseProject was raised.
			Infrastructure.DI.Container.Instance?.Get<Mediator>()?.Clear();

			_globalNotificationTask?.Reset();
			Scenarios.ResetDocument();
			ClearConfigurations();
		}

		private void OnDocumentOpened(object sender, DocumentOpenedEventArgs args)
		{
			// Family documents carry no project information, so no login is attempted and no state
			// is reset for them.
			if (args.Document == null || args.Document.IsFamilyDocument)
			{
				return;
			}

			// The manager reads the login settings stored in the document's project information:
			// auto-login flag, prompt flag, server, database and project id.
			var manager = new RevitExternalProjectInformationAttributeManager(new RevitIdlingCommandData(args.Document));

			var autoLogin = false;
			if (ProjectBase.CurrentInstance == null && manager.AutoLogin)
			{
				autoLogin = AutoLogin(manager);
			}

			if (ProjectBase.CurrentInstance == null)
			{
				// For example, if AutoLogin is set but AutoLogin(manager) returned false, the
				// login window is shown. The same happens when PromptLoginOnDocumentOpen is set
				// and no one is logged in.
				if (manager.PromptLoginOnDocumentOpen || manager.AutoLogin && !autoLogin)
				{
					Login(false);
				}
			}

			_globalNotificationTask?.Reset();
			ClearConfigurations();
			// The button text is fixed up on a later idle call, because whether the pane is shown
			// is read through the UIApplication.
			InitializePropertyPanelButtonText();
		}

		private void InitializePropertyPanelButtonText()
		{
			// The task has no owner and may run without a login, because the pane state matters
			// whether or not anyone is logged in.
			EnqueueOneTimeTask(ui =>
			{
				DockablePane pane = ui.GetDockablePane(PropertyPanelPaneProvider.Id);

				if (pane.IsShown())
				{
					SetPropertyPanelButtonTextToClose();
				}
				else
				{
					SetPropertyPanelButtonTextToOpen();
				}
			}, null, null, true);
		}

		/// <summary>
		/// Tries a silent login using the registry username and the server, database and project id
		/// stored in the document. It returns false, so the caller can fall back to the dialog,
		/// when no password is available or the project is not found.
		/// </summary>
		private bool AutoLogin(RevitExternalProjectInformationAttributeManager manager)
		{
			var vm = new LoginViewModel("RevitPlugin", new PluginProjectBuilder(), new MessageBoxService())
			{
				Username = Registry.ReadString(Registry.Key.Username),
				SelectedDatabase = manager.Database,
				SelectedServer = manager.Server
			};

			// The view model's Password is never assigned in this method, so this succeeds only
			// when the view model supplies it itself.
			if (String.IsNullOrEmpty(vm.Password))
			{
				return false;
			}

			List<ProjectBase> projectList = vm.GetProjects();

			// The stored project id must match one of the projects returned. A null list or no
			// match makes the login fail.
			var selectedProject = projectList?.Where(x => x.Id == manager.ProjectId).FirstOrDefault();

			if (selectedProject == null)
			{
				return false;
			}

			vm.SelectedProject = selectedProject;

			return CompleteLogin(vm);
		}

		/// <summary>
		/// Adds a plugin tab to Revit's Options dialog. The tab is built for the active document,
		/// or for null when none is open.
		/// </summary>
		private void OnDisplayingOptionsDialog(object sender, DisplayingOptionsDialogEventArgs args)
		{
			UIApplication uiApplication = sender as UIApplication;

			Document doc = null;
			if (uiApplication?.ActiveUIDocument != null)
			{
				doc = uiApplication.ActiveUIDocument.Document;
			}

			var optionsWindowModel = new OptionsWindowViewModel(doc);
			var optionsView = new OptionsView
			{
				DataContext = optionsWindowModel
			};

			// The Save callback captures the document found when the dialog opened, not the one
			// active when the user confirms.
			args.AddTab("galteNix plugin", new TabbedDialogExtension(optionsView, () => optionsWindowModel.Save(doc)));
		}

		/// <summary>
		/// Dequeues exactly one task under the queue's lock and runs it. Because the action also
		/// runs under that lock, enqueue and cancel calls from other threads wait until it
		/// finishes.
		/// </summary>
		private static void ProcessTask(UIApplication uiapp, Queue<IdleTask> tasks)
		{
			lock (tasks)
			{
				if (tasks.Count <= 0)
				{
					return;
				}

				var task = tasks.Dequeue();

				try
				{
					// A task that needs a login while no one is logged in is dropped, even a
					// repeating one, because this return skips the re-enqueue. The finally block
					// still runs.
					if (ProjectBase.CurrentInstance == null && !task.CanRunWithoutLogin)
					{
						return;
					}

					// Without an active document the action is skipped, but a repeating task is
					// still put back.
					if (uiapp.ActiveUIDocument != null)
					{
						task.Action(uiapp);
					}

					if (task.Type == IdleTask.TaskType.Repeating)
					{
						tasks.Enqueue(task);
					}
				}
				catch (Exception ex)
				{
					// Exceptions are passed to the command error handler. A repeating task that
					// throws is not re-enqueued, since the re-enqueue comes after the action.
					CommandErrorHandling.HandleException(ex, true);
				}
				finally
				{
					// An owner is told it has finished only when no other one-time task of that
					// owner is still queued. For example, if owner A queued two tasks, finishing
					// the first leaves A busy and finishing the second marks A finished.
					if (task.Type == IdleTask.TaskType.OneTime)
					{
						if (tasks.Where(t => t.Type == IdleTask.TaskType.OneTime).All(t => t.Owner != task.Owner))
						{
							task.Owner?.SetTaskFinished();
						}
					}
				}
			}
		}

		/// <summary>
		/// Queues work to run once on a later Idling call. An empty message is replaced with the
		/// localized prompt asking the user to move the mouse. By default the task needs a login.
		/// </summary>
		public static void EnqueueOneTimeTask(Action<UIApplication> task, ITaskOwner owner = null, string message = null, bool canRunWithoutLogin = false)
		{
			if (string.IsNullOrEmpty(message))
			{
				message = Language.Language.GetLang("LANG_WAITING_FOR_REVIT_MOVE_THE_MOUSE");
			}

			lock (OneTimeTasksQueue)
			{
				// The owner is marked as executing before the task is queued, so it shows the
				// message while waiting for Revit.
				owner?.SetTaskExecuting(message);
				OneTimeTasksQueue.Enqueue(new IdleTask(task, owner, IdleTask.TaskType.OneTime)
				{
					CanRunWithoutLogin = canRunWithoutLogin
				});
			}
		}

		/// <summary>
		/// Removes an owner's one-time tasks by rotating the queue once over a snapshot, keeping
		/// the others in their order. For example, [A1, B1, A2] cancelled for A leaves [B1]. The
		/// owner is not notified.
		/// </summary>
		public static void CancelAllOneTimeTasks(ITaskOwner owner)
		{
			lock (OneTimeTasksQueue)
			{
				foreach (var task in OneTimeTasksQueue.ToList())
				{
					var item = OneTimeTasksQueue.Dequeue();
					if (item.Owner != owner)
					{
						OneTimeTasksQueue.Enqueue(item);
					}
				}
			}
		}

		/// <summary>
		/// Same rotation as for one-time tasks, applied to the repeating queue.
		/// </summary>
		public static void CancelAllRepeatingTasks(ITaskOwner owner)
		{
			lock (RepeatTasksQueue)
			{
				foreach (var task in RepeatTasksQueue.ToList())
				{
					var item = RepeatTasksQueue.Dequeue();
					if (item.Owner != owner)
					{
						RepeatTasksQueue.Enqueue(item);
					}
				}
			}
		}

		public static void CancelAllTasks(ITaskOwner owner)
		{
			CancelAllOneTimeTasks(owner);
			CancelAllRepeatingTasks(owner);
		}

		/// <summary>
		/// Empties both queues regardless of owner, without telling any owner its tasks were
		/// dropped.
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
		/// Repeating tasks run once per Idling call until cancelled, or until they throw or are
		/// dropped for lack of a login. The owner is not told here that it is executing.
		/// </summary>
		public static void EnqueueTask(Action<UIApplication> task, ITaskOwner owner)
		{
			lock (RepeatTasksQueue)
			{
				RepeatTasksQueue.Enqueue(new IdleTask(task, owner, IdleTask.TaskType.Repeating));
			}
		}

		/// <summary>
		/// Rotates the repeating queue, dropping entries whose Action equals the given delegate.
		/// Delegate equality matches the same method and target, not an equivalent lambda.
		/// </summary>
		public static void DequeueTask(Action<UIApplication> task)
		{
			lock (RepeatTasksQueue)
			{
				for (var i = 0; i < RepeatTasksQueue.Count; i++)
				{
					var item = RepeatTasksQueue.Dequeue();
					if (item.Action != task)
					{
						RepeatTasksQueue.Enqueue(item);
					}
				}
			}
		}

		#endregion

		/// <summary>
		/// Called on view activation, document open and close, and CloseProject, so configurations
		/// are rebuilt for whatever document is current.
		/// </summary>
		public void ClearConfigurations()
		{
			_configurationManager.ClearConfigurations();
		}

		#region IConfigurationProvider

		/// <summary>
		/// A factory is passed instead of a manager, so the room attribute manager is built for the
		/// given command data only when the configuration manager invokes it.
		/// </summary>
		public IAttributeConfigurationExtended GetCurrentRoomAttributeConfiguration(IRevitCommandData data)
		{
			return _configurationManager.GetCurrentRoomAttributeConfiguration(() => RevitExternalRoomAttributeManager.Create(data));
		}

		public void SetCurrentRoomAttributeConfiguration(IAttributeConfigurationPersisted configuration)
		{
			_configurationManager.SetCurrentRoomAttributeConfiguration(configuration);
		}

		public IAttributeConfigurationExtended GetCurrentStandardRoomAttributeConfiguration(IRevitCommandData data)
		{
			// This and the remaining getters and setters forward unchanged to the configuration
			// manager.
			return _configurationManager.GetCurrentStandardRoomAttributeConfiguration(data);
		}

		public void SetCurrentStandardRoomAttributeConfiguration(IAttributeConfigurationPersisted configuration)
		{
			_configurationManager.SetCurrentStandardRoomAttributeConfiguration(configuration);

		}

		public IAttributeConfigurationExtended GetCurrentSpaceAttributeConfiguration(IRevitCommandData data)
		{
			return _configurationManager.GetCurrentSpaceAttributeConfiguration(data);
		}

		public void SetCurrentSpaceAttributeConfiguration(IAttributeConfigurationPersisted configuration)
		{
			_configurationManager.SetCurrentSpaceAttributeConfiguration(configuration);
		}

		public IAttributeConfigurationExtended GetCurrentSpaceStandardRoomAttributeConfiguration(IRevitCommandData data)
		{
			return _configurationManager.GetCurrentSpaceStandardRoomAttributeConfiguration(data);
		}

		public void SetCurrentSpaceStandardRoomAttributeConfiguration(IAttributeConfigurationPersisted configuration)
		{
			_configurationManager.SetCurrentSpaceStandardRoomAttributeConfiguration(configuration);

		}

		public IAttributeConfigurationExtended GetCurrentAreaAttributeConfiguration(IRevitCommandData data)
		{
			return _configurationManager.GetCurrentAreaAttributeConfiguration(data);
		}

		public void SetCurrentAreaAttributeConfiguration(IAttributeConfigurationPersisted configuration)
		{
			_configurationManager.SetCurrentAreaAttributeConfiguration(configuration);
		}

		public IAttributeConfigurationExtended GetCurrentArticleAttributeConfiguration(IRevitCommandDataWrapper data)
		{
			// Article and occurrence configurations take the wrapper type rather than plain
			// command data.
			return _configurationManager.GetCurrentArticleAttributeConfiguration(data);
		}

		public void SetCurrentArticleAttributeConfiguration(IAttributeConfigurationPersisted configuration)
		{
			_configurationManager.SetCurrentArticleAttributeConfiguration(configuration);
		}

		public IAttributeConfigurationExtended GetCurrentOccurrenceAttributeConfiguration(IRevitCommandDataWrapper data)
		{
			return _configurationManager.GetCurrentOccurrenceAttributeConfiguration(data);
		}

		public void SetCurrentOccurrenceAttributeConfiguration(IAttributeConfigurationPersisted configuration)
		{
			_configurationManager.SetCurrentOccurrenceAttributeConfiguration(configuration);
		}

		public IAttributeConfigurationExtended GetCurrentMechanicalSystemConfiguration(IRevitCommandData data)
		{
			return _configurationManager.GetCurrentMechanicalSystemConfiguration(data);
		}

		public void SetCurrentMechanicalSystemConfiguration(IAttributeConfigurationPersisted configuration)
		{
			_configurationManager.SetCurrentMechanicalSystemConfiguration(configuration);
		}

		public IAttributeConfigurationExtended GetCurrentElectricalSystemConfiguration(IRevitCommandData data)
		{
			return _configurationManager.GetCurrentElectricalSystemConfiguration(data);
		}

		public void SetCurrentElectricalSystemConfiguration(IAttributeConfigurationPersisted configuration)
		{
			_configurationManager.SetCurrentElectricalSystemConfiguration(configuration);
		}

		public IAttributeConfigurationExtended GetCurrentPipingSystemConfiguration(IRevitCommandData data)
		{
			return _configurationManager.GetCurrentPipingSystemConfiguration(data);
		}

		public void SetCurrentPipingSystemConfiguration(IAttributeConfigurationPersisted configuration)
		{
			_configurationManager.SetCurrentPipingSystemConfiguration(configuration);
		}

		#endregion

		#region Start/Stop external services

		/// <summary>
		/// Creates and opens the named-pipe host only once per session; later logins find it
		/// already set.
		/// </summary>
		private void StartWcfService()
		{
			if (_wcfServiceHost == null)
			{
				Uri[] baseAddresses = { new Uri("net.pipe://localhost/galteNix/Revit") };

				_wcfServiceHost = new ServiceHost(WCF.WcfService.GetInstance(), baseAddresses);
				_wcfServiceHost.AddServiceEndpoint(typeof(IDbToModelWcfProxy), new NetNamedPipeBinding(), "SelectingObjects");

				// Open is attempted only while the host is freshly created.
				if (_wcfServiceHost.State == CommunicationState.Created)
				{
					try
					{
						_wcfServiceHost.Open();
					}
					catch (InvalidOperationException)
					{
						// The service host is being closed or moving to the Faulted state. A time-out occurred or some other exception.
					}
					catch (AddressAlreadyInUseException)
					{
						// client already running and it is already bound to this address => ignore 
					}
				}
			}
		}

		private void StopWcfService()
		{
			// A faulted host is neither closed nor cleared, so the field keeps referring to it and
			// StartWcfService will not create a new one.
			if (_wcfServiceHost != null && _wcfServiceHost.State != CommunicationState.Faulted)
			{
				_wcfServiceHost.Close();
				_wcfServiceHost = null;
			}
		}

		private void StartGlobalSelectionChangeTracker()
		{
			// Any earlier tracker is disposed first, so a re-login never leaves two selection
			// handlers alive.
			StopGlobalSelectionChangeTracker();
			_globalNotificationTask = Infrastructure.DI.Container.Instance.Get<GlobalDocumentSelectionHandler>();
		}

		private void StopGlobalSelectionChangeTracker()
		{
			if (_globalNotificationTask != null)
			{
				_globalNotificationTask.Dispose();
				_globalNotificationTask = null;
			}
		}

		private IntPtr GetMainWindowHandle(UIControlledApplication application)
		{
			return application.MainWindowHandle;
		}

		#endregion

		#region TrackChanges

		/// <summary>
		/// Read by FailuresProcessing. It changes only through StartTrackingChanges and
		/// StopTrackChanges.
		/// </summary>
		public bool TrackChangesRunning { get; private set; }

		/// <summary>
		/// Set by the worksharing event handlers in OnStartup. While true, warning removal in
		/// FailuresProcessing is skipped even when tracking runs.
		/// </summary>
		public bool TrackChangesSuppressed { get; set; }

		/// <summary>
		/// Shows the start label and icons because tracking is now off. The registry setting is
		/// written only when saveSetting is true, which keeps the user's choice across startup and
		/// logout resets.
		/// </summary>
		public void StopTrackChanges(bool saveSetting = true)
		{
			TrackChangesRunning = false;
			_trackChangesButton.ItemText = _startTrackChangesLabel;
			_trackChangesButton.LargeImage = _startTrackChangesIcon;
			_trackChangesButton.Image = _startTrackChangesIconSmall;

			if (saveSetting)
			{
				Registry.WriteBoolean(Registry.Key.TrackChanges, false);
			}
		}

		/// <summary>
		/// Always stores true in the registry, so tracking resumes at the next login through
		/// CheckForceTrackChanges.
		/// </summary>
		public void StartTrackingChanges()
		{
			_trackChangesButton.ItemText = _stopTrackChangesLabel;
			_trackChangesButton.LargeImage = _stopTrackChangesIcon;
			_trackChangesButton.Image = _stopTrackChangesIconSmall;
			TrackChangesRunning = true;

			Registry.WriteBoolean(Registry.Key.TrackChanges, true);
		}

		/// <summary>
		/// Tracking starts when the registry setting (true if never written) is set, or when the
		/// project preference forces it. For example, with the registry at false and the preference
		/// "1", tracking starts and the button is disabled.
		/// </summary>
		public void CheckForceTrackChanges()
		{
			if (Torvoza.Galtenix.Classes.Registry.Registry.ReadBooleanDefaultTrue(Torvoza.Galtenix.Classes.Registry.Registry.Key.TrackChanges)
				 || ProjectBase.CurrentInstance.GetPreferenceValue("revit-force-track-changes") == "1")
			{
				StartTrackingChanges();
			}

			if (_trackChangesButton != null)
			{
				// The button is disabled while the project forces tracking, so the user cannot
				// turn it off.
				_trackChangesButton.Enabled =
					ProjectBase.CurrentInstance.GetPreferenceValue("revit-force-track-changes") != "1";
			}
		}

		#endregion

		public GaltenixRevitPluginConfigurationManager ConfigurationManager => _configurationManager;

		#region Change list
		/// <summary>
		/// True shows the started icons, loaded fresh, with the stop label. False restores the
		/// cached stopped icons and the start label.
		/// </summary>
		public void StartStopChangeList(bool isChangelistStarted)
		{
			if (isChangelistStarted)
			{
				var iconHelper = new RevitIconHelper();

				_changeListButton.LargeImage = iconHelper.GetLargeIcon("ChangeListIcon");
				_changeListButton.Image = iconHelper.GetSmallIcon("ChangeListIcon");
				_changeListButton.ItemText = _stopChangelistLabel;
			}
			else
			{
				_changeListButton.LargeImage = _startChangelistIcon;
				_changeListButton.Image = _startChangelistIconSmall;
				_changeListButton.ItemText = _startChangelistLabel;
			}
		}
		#endregion

		/// <summary>
		/// Both text setters need the button created in OnStartup; the pane's actual visibility is
		/// not checked here.
		/// </summary>
		public void SetPropertyPanelButtonTextToClose()
		{
			_propertyPanelButton.ItemText = Language.Language.GetLang("LANG_CLOSE_ADDON_PROPERTY_PANEL");
		}

		public void SetPropertyPanelButtonTextToOpen()
		{
			_propertyPanelButton.ItemText = Language.Language.GetLang("LANG_OPEN_ADDON_PROPERTY_PANEL");
		}

        // Version check
        private bool CheckForUpdate(string version)
        {
            // Any exception from fetching or parsing release data counts as no update being
            // available, so the update check never blocks a login.
            var checker = new UpdateChecker(new ReleaseParser(new ReleaseClient()), new AddinUpdater(new string[0]));
            try {
                return checker.NewVersionAvailable(version);
            } catch (Exception e)
            {
                //It's not this methods responsibility to show error messages.
                return false;
            }
        }
	}
}
