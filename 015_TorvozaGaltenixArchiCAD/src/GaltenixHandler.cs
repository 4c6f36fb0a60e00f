/*
 * Serves as the .NET entry point that the ArchiCAD add-on calls. It opens the galteNix dialogs and
 * panels, answers link queries for zones and objects, hosts a named-pipe WCF service, and forwards
 * key presses into WPF. Most public methods run their work inside DotNetDispatcher.ExecuteSafely
 * and return its bool, passing results and an error message back through out parameters; inside
 * those lambdas, failure is signalled by throwing. The static constructor prepares process-wide
 * services before any instance is used. The only mutable instance state is wcfServiceHost:
 * StartWcfService creates and opens it, StopWcfService closes it and clears it, and a login-change
 * handler restarts it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Controls;
using System.ServiceModel;
using System.Windows.Input;
using AddIns.Frontend.WPF;
using AddIns.Frontend.WPF.Panel;
using AddIns.Frontend.WPF.PropertyPanel;
using Desktop.Articles;
using Desktop.Common;
using Desktop.Common.AttributeConfiguration;
using Desktop.Common.ChangeList;
using Desktop.Common.Sync;
using Desktop.Common.Wcf;
using Desktop.Rooms.ImportRooms.View;
using Desktop.Rooms.RDS;
using Domain;
using Domain.Services.ChangeLists;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.DI;
using Frontend.WPF.Dialogs;
using Frontend.WPF.ViewModel;
using Frontend.WPF.Visibility;
using Infrastructure.Extensions;
using Infrastructure.Framework;
using Infrastructure.Framework.Configuration;
using Infrastructure.Framework.Execution;
using Infrastructure.Integration;
using Infrastructure.ORM.Internal;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.ORM;
using Integration.Concepts;
using Integration.Desktop;
using Microsoft.Win32;
using Torvoza.Galtenix.AddOns.ArchiCAD;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Torvoza.Galtenix.ArchiCAD.Commands.Room;
using Torvoza.Galtenix.ArchiCAD.Configuration;
using Torvoza.Galtenix.ArchiCAD.Dialogs;
using Torvoza.Galtenix.ArchiCAD.ModelEquipment;
using Torvoza.Galtenix.ArchiCAD.ViewModel;
using Torvoza.Galtenix.Classes;
using Article = Domain.Article;
using Room = Domain.Room;
using RoomLevel = Domain.RoomLevel;
using Torvoza.Galtenix.ORM;
using Ninject;
using Ninject.Parameters;
using DI = Frontend.Infrastructure.DI.Container;
using IAttributeConfigurationEditViewModelFactory = Torvoza.Galtenix.ViewModel.IAttributeConfigurationEditViewModelFactory;

namespace Torvoza.Galtenix.ArchiCAD
{
	/// <summary>
	/// Exposes IGaltenixHandler over services and providers resolved from the DI container when the
	/// instance is constructed, except the two link-info services, which are resolved lazily.
	/// </summary>
	public class GaltenixHandler : IGaltenixHandler
	{
		/// <summary>
		/// The container lookup is deferred until TryGetLinkedRoomInfo first needs zone link info,
		/// and the resolved instance is then reused.
		/// </summary>
		private readonly Lazy<ICanGetZoneLinkInfo> getZoneLinkInfoMethod
			   = new Lazy<ICanGetZoneLinkInfo>(() => DI.Instance.Get<ICanGetZoneLinkInfo>());

		private readonly Lazy<ICanGetObjectLinkInfo> getObjectLinkInfoMethod
			   = new Lazy<ICanGetObjectLinkInfo>(() => DI.Instance.Get<ICanGetObjectLinkInfo>());

		/// <summary>
		/// Resolved once at construction and shared in several roles: zone and object source for
		/// the dialogs, callback argument for the WCF service, and input to the room import view
		/// model.
		/// </summary>
		private readonly ACCallbackHandler callbackHandler = DI.Instance.Get<ACCallbackHandler>();

		/// <summary>
		/// Stays null until StartWcfService builds it, and is set back to null by StopWcfService,
		/// so a later start builds a fresh host.
		/// </summary>
		private ServiceHost wcfServiceHost;

		/// <summary>
		/// The providers are fixed per instance, but each caller asks for GetCurrentConfig at call
		/// time, so a configuration change is picked up on the next call.
		/// </summary>
		private IRoomConfigProvider RoomConfigProvider { get; } = DI.Instance.Get<IRoomConfigProvider>();

		private IArticleConfigProvider ArticleConfigProvider { get; } = DI.Instance.Get<IArticleConfigProvider>();

		private IInstanceConfigProvider OccurrenceConfigProvider { get; } = DI.Instance.Get<IInstanceConfigProvider>();

		/// <summary>
		/// Runs once, before the first instance is created. The culture settings below affect only
		/// the thread that triggers it.
		/// </summary>
		static GaltenixHandler()
		{
			DialogServiceBase.CommonDialogService = new DialogService();

			// Invariant culture makes numbers and dates format and parse independently of the
			// user's Windows locale, while UI text follows en-US.
			Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
			Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");

			// The delegate is evaluated when a report is built, so the null-conditional chains
			// still yield a report when no project is open or nobody is logged in.
			ReportException.GetReporterInformation = () => new ExceptionReporterInformation
			{
				ServerName = ProjectBase.CurrentInstance?.ServerName,
				DatabaseName = ProjectBase.CurrentInstance?.DatabaseName,
				Email = ProjectBase.CurrentInstance?.CurrentUser?.Email,
				FullName = ProjectBase.CurrentInstance?.CurrentUser?.FullName,
				UserPermissions = ProjectBase.CurrentInstance?.CurrentUser?.PermissionsToString,
				ServerVersion = string.Format("PostgreSQL Version: {0}", ProjectBase.CurrentInstance?.Connection?.ServerInfo?.ServerVersion),
				ExtraEnvironmentInfo = "ArchiCAD " + ArchicadConfiguration.CurrentAcVersion
					+ " Add-On " + AddOnConfiguration.CurrentAddOnVersion
			};

			// The client is initialised with ArchiCAD's window handle before assembly discovery
			// runs below.
			GaltenixClient.InitializeGaltenixClient(new GaltenixArchiCadApplication(ArchicadConfiguration.CurrentAcWindowHandle));

			Configure.DiscoverAndConfigureSafely(
				AddOnConfiguration.AssembliesToLoad,
				new List<ICanProvideAssemblies>
				{
					new AppDomainAssemblyProvider()
				});
		}

		/// <summary>
		/// Opens the room configuration dialog. If login is declined, the action returns without
		/// showing anything and without throwing, so the call still reports success.
		/// </summary>
		public bool OpenAttributeConfiguration(out string errMsg)
		{
			return DotNetDispatcher.ExecuteSafely(
				() =>
				{
					if (!DI.Instance.Get<ILoginProvider>().EnsureLoggedIn())
					{
						return;
					}

					DI.Instance.Get<IAttributeConfigurationDialogService>().Show(RoomConfigProvider.GetCurrentConfig());
				}, out errMsg);
		}

		public bool OpenObjectConfiguration(string objGuid, out string errMsg)
		{
			return DotNetDispatcher.ExecuteSafely(() =>
			{
				if (!DI.Instance.Get<ILoginProvider>().EnsureLoggedIn())
				{
					return;
				}

				// A non-empty, parsable, non-empty GUID gives true and selects YesShowAll. Null,
				// "", "abc" or Guid.Empty give false and select OnlyLinkAttributes.
				var showOnlyLink = !string.IsNullOrEmpty(objGuid)
					&& Guid.TryParse(objGuid, out var objectGuid)
					&& objectGuid != Guid.Empty;

				DI.Instance.Get<IAttributeConfigurationDialogService>().Show(
					ArticleConfigProvider.GetCurrentConfig(),
					showOnlyLink ? CanShowAllExternalAttributes.YesShowAll : CanShowAllExternalAttributes.OnlyLinkAttributes);
			}, out errMsg);
		}

		/// <summary>
		/// Follows the same flow as OpenObjectConfiguration, but uses the occurrence configuration
		/// instead of the article one.
		/// </summary>
		public bool OpenOccurrenceConfiguration(string objGuid, out string errMsg)
		{
			return DotNetDispatcher.ExecuteSafely(() =>
			{
				if (!DI.Instance.Get<ILoginProvider>().EnsureLoggedIn())
				{
					return;
				}

				var showOnlyLink = !string.IsNullOrEmpty(objGuid)
								   && Guid.TryParse(objGuid, out var objectGuid)
								   && objectGuid != Guid.Empty;

				DI.Instance.Get<IAttributeConfigurationDialogService>().Show(
					OccurrenceConfigProvider.GetCurrentConfig(),
					showOnlyLink ? CanShowAllExternalAttributes.YesShowAll : CanShowAllExternalAttributes.OnlyLinkAttributes);
			}, out errMsg);
		}

		public bool OpenLoginDialog(out bool isConnected, out string errMsg)
		{
			// Login(true) shows the login dialog, and its result is returned through isConnected.
			return DotNetDispatcher<bool>.ExecuteSafely(() => ArchicadLoginProvider.Instance.Login(true), out isConnected, out errMsg);
		}

		public bool EnsureLoggedIn(out bool isConnected, out string errMsg)
		{
			// Passes the private EnsureLoggedIn as a method group, so no dialog appears if the
			// user is already logged in.
			return DotNetDispatcher<bool>.ExecuteSafely(EnsureLoggedIn, out isConnected, out errMsg);
		}

		public bool IsLoggedIn()
		{
			// Reads the login state directly, without going through the dispatcher.
			return ArchicadLoginProvider.Instance.IsLoggedIn;
		}

		public bool OpenLinkObjectsDialog(string objGuid, bool newObject, out string errMsg)
		{
			return DotNetDispatcher.ExecuteSafely(() => DI.Instance.Get<ILinkArticleDialogService>().Show(objGuid, newObject), out errMsg);
		}

		public bool OpenLinkRoomDialog(string guid, bool newRoom, out string errMsg)
		{
			return DotNetDispatcher.ExecuteSafely(() => DI.Instance.Get<ILinkRoomDialogService>().ShowLinkRoomDialog(guid, newRoom), out errMsg);
		}

		public bool OpenSyncZonesDialog(out string syncResult, out string errMsg)
		{
			// Only the first value of the sync dialog's pair is returned; null becomes an empty
			// string.
			return DotNetDispatcher<string>.ExecuteSafely(() => ShowSyncRoomDialog().Item1 ?? string.Empty, out syncResult, out errMsg);
		}

		public bool OpenItemToFavoriteDialog(out string errMsg)
		{
			return DotNetDispatcher.ExecuteSafely(() => DI.Instance.Get<IItemToFavoriteDialogService>().ShowItemToFavoriteDialog(), out errMsg);
		}

		public bool OpenSyncObjectsDialog(string objGuid, out string syncResult, out string errMsg)
		{
			// The dialog's first result is passed back, with null mapped to an empty string.
			return DotNetDispatcher<string>.ExecuteSafely(() => DI.Instance.Get<ISyncArticleDialogService>().Show().Item1 ?? string.Empty, out syncResult, out errMsg);
		}

		public bool OpenSyncInstancesDialog(string objGuid, out string syncResult, out string errMsg)
		{
			// This dialog returns nothing, so syncResult is always an empty string when the call
			// succeeds.
			return DotNetDispatcher<string>.ExecuteSafely(() => { DI.Instance.Get<SyncOccurrencesDialogService>().Show(); return string.Empty; }, out syncResult, out errMsg);
		}

		public bool ShowLinkedZonesDialog(out string errMsg)
		{
			// Reads every zone in the project, matches them against galteNix rooms using the
			// current room configuration, and shows the match results modally.
			return DotNetDispatcher.ExecuteSafely(() =>
			{
				if (!EnsureLoggedIn())
				{
					// This throws instead of returning quietly like the configuration dialogs, so
					// a declined login comes back to the caller as an error.
					throw new AddOnException("Please, connect to galteNix database to see linked zones.");
				}

				var externalAttributeManager = DI.Instance.Get<AcExternalRoomAttributeManager>();

				var roomConfig = RoomConfigProvider.GetCurrentConfig();
				// Validation runs before any zones are read, so an invalid configuration stops the
				// method before the callback handler is called.
				ConfigurationValidator.ThrowIfConfigNotValid(roomConfig);
				// The configuration's external key definition tells the callback handler which
				// zone attribute to read as the key.
				var rooms = callbackHandler.GetZones(GetZoneOption.AllInProject, roomConfig.ExternalAttributeKeyDefinition);
				var matcher = new ACSyncManager<AcZoneItem, Room>(roomConfig);

				var itemMapper = new RoomMapper();

				// These are the string ids of the room function number, number and full name
				// properties, used as extra database columns in the result view.
				var additionalRDSColumns = new[]
								 {
									 itemMapper.GetProperty(r => r.RoomFunctionNumber).StringId,
									 itemMapper.GetProperty(r => r.Number).StringId,
									 itemMapper.GetProperty(r => r.FullName).StringId
								 };

				// The zone list is passed together with the matcher and the attribute manager, so
				// the view model can both match and read zone values.
				var syncViewModel = DI.Instance.Get<ISyncFilterResultViewModelFactoryT<AcZoneItem, Room>>().CreateViewModel(
														roomConfig,
														rooms,
														additionalRDSColumns,
														new List<string>
														{
															"ROOM_NUMBER",
															"ROOM_NAME",
														},
														"RoomToAcZone",
														null,
														matcher.ExternalLinkedApplicationName,
														matcher,
														externalAttributeManager);

				DialogHelper.StaticShowModalDialog(new SyncFilterResultWindow(OwnerType.MainWindow), syncViewModel);
			}, out errMsg);
		}

		public bool ShowLinkedObjectsDialog(string objGuid, out string errMsg)
		{
			return DotNetDispatcher.ExecuteSafely(() =>
			{
				if (!EnsureLoggedIn())
				{
					throw new AddOnException("Please, connect to galteNix database to see linked zones.");
				}

				// Rights are compared by enum order; any value above Limited (editing the planned equipment)
				// is refused.
				if (ProjectBase.CurrentInstance.CurrentUser.EquipmentRights > PermissionLevel.Limited)
				{
					throw new GaltenixException("You don't have a necessary permission to use this feature.");
				}

				var articleConfig = ArticleConfigProvider.GetCurrentConfig();

				ConfigurationValidator.ThrowIfConfigNotValid(articleConfig);

				// The cast selects the ACObjectItem implementation of GetModelItems that
				// callbackHandler provides.
				var objectsToExport = ((IModelMethodsProvider<ACObjectItem>)callbackHandler).GetModelItems(GetObjectsOption.AllInProject, articleConfig.ExternalAttributeKeyDefinition);

				var matcher = new ACSyncManager<ACObjectItem, Article>(articleConfig);

				var viewModelFactory = DI.Instance.Get<ISyncFilterResultViewModelFactoryT<ACObjectItem, Article>>();

				// Article columns come from the legacy property mapper, whereas room columns come
				// from a RoomMapper.
				var articleMapper = LegacyItemPropertyMapperFactory.Create<Article>();

				// The final true is passed only for articles; the zone dialog leaves that
				// parameter at its default.
				var syncViewModel = viewModelFactory.CreateViewModel(
					  articleConfig,
					  objectsToExport,
					  new List<string>
					  {
						  articleMapper.GetProperty(x => x.Name).StringId,
						  articleMapper.GetProperty(x => x.Number).StringId
					  },
					  new List<string>
					  {
							"__LIBPART_NAME__",
							"__OBJECT_INFO__"
					  },
					  "EquipmentToAcObject",
					  null,
					  matcher.ExternalLinkedApplicationName,
					  matcher,
					  ArticleConfigProvider.AttributeManager,
					  true);

				DialogHelper.StaticShowModalDialog(new SyncFilterResultWindow(OwnerType.MainWindow), syncViewModel);

			}, out errMsg);
		}

		public bool OpenImportRoomsDialog(out string errMsg)
		{
			return DotNetDispatcher.ExecuteSafely(() =>
			   {
				   // As with the configuration dialogs, a declined login exits without an error.
				   if (!DI.Instance.Get<ILoginProvider>().EnsureLoggedIn())
				   {
					   return;
				   }

				   var project = ProjectBase.CurrentInstance;
				   var configuration = RoomConfigProvider.GetCurrentConfig();
				   var externalAttributeManager = DI.Instance.Get<AcExternalRoomAttributeManager>();
				   var roomBuilder = new DbItemMapperBuilder<Room>();
				   var roomLevelBuilder = new DbItemMapperBuilder<RoomLevel>();
				   var roomFunctionStructureName = new DbItemMapperBuilder<RoomFunctionStructureName>();
				   var currentUser = ProjectBase.CurrentInstance.CurrentUser;

				   var importWindow = new ImportRoomsWindow();
				   var transactionExecutor = DI.Instance.Get<ICanExecuteInTransaction>();
				   var attributeConfigurationEditViewModelFactory = DI.Instance.Get<IAttributeConfigurationEditViewModelFactory>();

				   // The configuration is read once here, and the lambda keeps returning that same
				   // object for as long as the dialog is open.
				   var viewModel = new ACImportRoomsViewModel(
					   () => configuration,
					   project,
					   externalAttributeManager,
					   roomBuilder,
					   roomLevelBuilder,
					   roomFunctionStructureName,
					   currentUser,
					   callbackHandler,
					   transactionExecutor,
					   attributeConfigurationEditViewModelFactory);

				   DialogHelper.StaticShowModalDialog(importWindow, viewModel);
			   }, out errMsg);
		}

		/// <summary>
		/// Reports whether a zone is linked to a galteNix room, and which room. The result is false
		/// when the key value is empty or no room matches, and an error when there is no project or
		/// the key setup is invalid.
		/// </summary>
		public bool TryGetLinkedRoomInfo(string zoneGuid, out bool isLinked, out LinkedRoomInfo roomInfo, out string errMsg)
		{
			return DotNetDispatcher<bool, LinkedRoomInfo>.ExecuteSafely(() =>
			{
				// Only an open project is checked here; no login dialog is shown.
				if (ProjectBase.CurrentInstance == null)
				{
					throw new AddOnException("Please login to galteNix to see if selected zone is linked.");
				}

				var config = RoomConfigProvider.GetCurrentConfig();
				// All three parts of the key definition must be present, because the external one
				// supplies the attribute id and the lookup below uses the configuration.
				if (config.KeyAttributeDefinition == null
					 || config.KeyAttributeDefinition.GaltenixAttributeDefinition == null
					 || config.KeyAttributeDefinition.ExternalAttributeDefinition == null)
				{
					throw new AddOnException("There is no valid key attribute in current Room <-> Zone configuration.");
				}

				var keyAttributeFullId = config.KeyAttributeDefinition.ExternalAttributeDefinition.StringId;

				var zoneLinkInfo = getZoneLinkInfoMethod.Value.GetZoneLinkInfo(zoneGuid, keyAttributeFullId);

				// The key value is read through a separate parameter-reading service, rather than
				// taken from the link info, which contributes only IsEditable and Name.
				var zoneParam = DI.Instance.Get<ReadZoneParameterValues>().GetParameterValues(zoneGuid, new[]{ keyAttributeFullId }).FirstOrDefault();

				zoneLinkInfo = new ACElementInfo
				{
					Guid = zoneGuid,
					IsEditable = zoneLinkInfo.IsEditable,
					IsKeyParamDefined = zoneParam.IsDefined,
					Name = zoneLinkInfo.Name,
					KeyParamValue = zoneParam.Value
				};

				if (!zoneLinkInfo.IsKeyParamDefined)
				{
					throw new AddOnException("A key parameter is not defined in the selected zone.");
				}

				// A zone whose key parameter exists but is empty counts as not linked rather than
				// as an error.
				if (string.IsNullOrEmpty(zoneLinkInfo.KeyParamValue))
				{
					return new DotNetDispatcher<bool, LinkedRoomInfo>.ResultContainer(false);
				}

				// Rooms are looked up with the project's RoomBuilder, using the zone's key value.
				var linkedRoom = new GetLinkedDbItem<AcZoneItem, Room>(config, ProjectBase.CurrentInstance.RoomBuilder)
					  .GetLinkedItem(new AcZoneItem(zoneLinkInfo));

				return linkedRoom != null
					? new DotNetDispatcher<bool, LinkedRoomInfo>.ResultContainer(true, new LinkedRoomInfo(linkedRoom.Id, linkedRoom.Name,
						linkedRoom.RoomFunctionNumber, linkedRoom.Number))
					: new DotNetDispatcher<bool, LinkedRoomInfo>.ResultContainer(false);
			}, out isLinked, out roomInfo, out errMsg);
		}

		/// <summary>
		/// Checks that all selected objects share one key value, and then looks up the article
		/// linked to that value.
		/// </summary>
		public bool TryGetLinkedArticleInfo(IList<string> objGuids, string defaultObjGuid, out bool isLinked, out LinkedObjectInfo articleInfo, out string errMsg)
		{
			return DotNetDispatcher<bool, LinkedObjectInfo>.ExecuteSafely(() =>
			{
				// The list must hold at least one GUID; otherwise the method has nothing to
				// compare.
				if (objGuids.Count < 1)
				{
					throw new ApplicationException("There should be at least one object selected when trying to get link information from galteNix.");
				}

				if (ProjectBase.CurrentInstance == null)
				{
					throw new AddOnException("Please login to galteNix to see if selected objects are linked.");
				}

				// Users above Limited equipment rights get a plain not-linked result instead of an
				// error, unlike ShowLinkedObjectsDialog.
				if (ProjectBase.CurrentInstance.CurrentUser.EquipmentRights > PermissionLevel.Limited)
				{
					return new DotNetDispatcher<bool, LinkedObjectInfo>.ResultContainer(false);
				}

				var config = ArticleConfigProvider.GetCurrentConfig();
				if (config.KeyAttributeDefinition == null
					 || config.KeyAttributeDefinition.GaltenixAttributeDefinition == null
					 || config.KeyAttributeDefinition.ExternalAttributeDefinition == null)
				{
					throw new AddOnException("There is no valid key attribute in current Item <-> Object configuration.");
				}

				var keyAttributeFullId = config.KeyAttributeDefinition.ExternalAttributeDefinition.StringId;

				// Starts at the default value and adopts the first object whose key value is not
				// null; that value becomes the reference for the remaining objects.
				ACElementInfo objectLinkInfo = default(ACElementInfo);
				foreach (string objGuid in objGuids)
				{
					ACElementInfo info = getObjectLinkInfoMethod.Value.GetObjectLinkInfo(objGuid, keyAttributeFullId);
					if (!info.IsKeyParamDefined)
					{
						throw new AddOnException(
							"The key parameter \"{1}\" is missing in {0}.".FormatWith(
								objGuids.Count == 1 ? "selected object" : "selected objects (at least one of them)",
								config.KeyAttributeDefinition.ExternalAttributeDefinition.Label));
					}
					// Example: keys "A","A" pass, while "A","B" throw. A null key seen before a
					// reference exists is replaced by the next object, but a null key after "A"
					// differs from it and throws.
					if (objectLinkInfo.KeyParamValue != null)
					{
						if (info.KeyParamValue != objectLinkInfo.KeyParamValue)
						{
							throw new AddOnException("Selected objects have different values in the key parameter.");
						}
					}
					else
					{
						objectLinkInfo = info;
					}
				}

				// Null or whitespace-only keys mean not linked, which is stricter than the
				// IsNullOrEmpty check used for zones.
				if (string.IsNullOrWhiteSpace(objectLinkInfo.KeyParamValue))
				{
					return new DotNetDispatcher<bool, LinkedObjectInfo>.ResultContainer(false);
				}

				// Articles get a newly created mapper builder, whereas rooms reuse the project's
				// builder.
				var linkedItem = new GetLinkedDbItem<ACObjectItem, Article>(config, DbItemMapperBuilder.Create<Article>())
					.GetLinkedItem(new ACObjectItem(objectLinkInfo));

				return linkedItem != null
					? new DotNetDispatcher<bool, LinkedObjectInfo>.ResultContainer(true, new LinkedObjectInfo(linkedItem.Id, linkedItem.Name, linkedItem.Number))
					: new DotNetDispatcher<bool, LinkedObjectInfo>.ResultContainer(false);
			}, out isLinked, out articleInfo, out errMsg);
		}

		/// <summary>
		/// Runs outside the dispatcher. Any exception, such as one from having no open project,
		/// becomes false with an empty name.
		/// </summary>
		public bool TryGetObjectConfigName(out string configName)
		{
			try
			{
				configName = ArticleConfigProvider.GetCurrentConfig().Name;
				return true;
			}
			catch (Exception)
			{
				configName = string.Empty;
				return false;
			}
		}

		public bool TryGetRoomConfigName(out string configName)
		{
			try
			{
				var config = RoomConfigProvider.GetCurrentConfig();
				configName = config.Name;
				return true;
			}
			catch (Exception)
			{
				configName = string.Empty;
				return false;
			}
		}

		/// <summary>
		/// Runs OpenRdsCommand with a null parameter.
		/// </summary>
		public bool TryOpenRDSForSelectedZone(int roomId, out string errMsg)
		{
			return DotNetDispatcher.ExecuteSafely(() =>
							   {
								   var command = DI.Instance.Get<OpenRdsCommand>();
								   command.Execute(null);
							   }, out errMsg);
		}

		/// <summary>
		/// Builds the host on the first call after construction or after a stop, and opens it only
		/// while it is in the Created state. The error message is discarded, so a failure is not
		/// reported to the caller.
		/// </summary>
		public void StartWcfService()
		{
			string errMsg;
			DotNetDispatcher.ExecuteSafely(() =>
			{
				if (wcfServiceHost == null)
				{
					var selectObjects = callbackHandler;
					var getParameterValues = DI.Instance.Get<ReadZoneParameterValues>();
					var kernel = DI.Instance.Get<ICanSelectZones>();
					var getObjects = new DummyGetObjects();
					// Ninject's ConstructorArgument supplies the DummyGetObjects instance for the
					// constructor parameter named getObjects, and the kernel resolves the other
					// parameters.
					var getObjectParameterValues = DI.NinjectInstance.Kernel.Get<ICanGetCoreObjectParameters>(new ConstructorArgument("getObjects", getObjects));
					var acExternalArticleAttributeManager = new AcExternalArticleAttributeManager(getObjectParameterValues);

					// callbackHandler fills three parameter positions, and a new
					// ArticleConfigProvider built on the attribute manager replaces the instance's
					// own provider.
					var wcfService = WcfService.GetInstance(ArchiCADContext.Proxy, RoomConfigProvider,
						new ArticleConfigProvider(acExternalArticleAttributeManager), callbackHandler, callbackHandler, selectObjects, getParameterValues, kernel);

					wcfServiceHost = new ServiceHost(wcfService, new Uri(@"net.pipe://localhost/galteNix/ArchiCAD"));
					wcfServiceHost.AddServiceEndpoint(typeof(IDbToModelWcfProxy), new NetNamedPipeBinding(), @"SelectingObjects");
				}

				// A host that is already open is left as it is. A closed host cannot be reopened,
				// which is why StopWcfService clears it.
				if (wcfServiceHost.State == CommunicationState.Created)
				{
					try
					{
						wcfServiceHost.Open();
					}
					catch (AddressAlreadyInUseException)
					{
						throw new GaltenixException("Another ArchiCAD instance is running");
					}
				}
			}, out errMsg);
		}

		public void StopWcfService()
		{
			// The call does nothing when no host has been built.
			if (wcfServiceHost == null)
			{
				return;
			}

			// A faulted host cannot be closed, so it is aborted instead; either way it is cleared
			// so the next Start builds a new one.
			if (wcfServiceHost.State != CommunicationState.Faulted)
			{
				wcfServiceHost.Close();
			}
			else
			{
				wcfServiceHost.Abort();
			}
			wcfServiceHost = null;
		}

		public bool StartLoggingToChangeList(out bool loggingStarted, out string errMsg)
		{
			// Returns whether change-list logging is active after the call. It is false when login
			// is declined or when the dialog closes without starting logging.
			return DotNetDispatcher<bool>.ExecuteSafely(
				() =>
				{
					if (!EnsureLoggedIn())
					{
						return false;
					}

					if (!ChangeListState.Instance.IsLoggingStarted)
					{
						// The dialog is shown only when logging is not already running; otherwise
						// the current state is returned at once.
						new ChangeListView(OwnerType.MainWindow).ShowDialog();
					}

					return ChangeListState.Instance.IsLoggingStarted;
				},
				out loggingStarted,
				out errMsg);
		}

		public bool StopLoggingToChangeList(out bool loggingStarted, out string errMsg)
		{
			return DotNetDispatcher<bool>.ExecuteSafely(
				() =>
				{
					DI.Instance.Get<IChangeListService>().Stop(ChangeListState.Instance);
					// On success the out value named loggingStarted is true when logging has
					// ended.
					return !ChangeListState.Instance.IsLoggingStarted;
				},
				out loggingStarted,
				out errMsg);
		}

		public UserControl CreatePropertyPanel()
		{
			// Stays null if resolving the view throws, because the error message is discarded.
			UserControl userControl = null;
			string errMsg;
			DotNetDispatcher.ExecuteSafely(
				() =>
				{
					userControl = DI.Instance.Get<LoginOrContentPaneView>();
				},
				out errMsg);
			return userControl;
		}

		public UserControl CreateEquipmentPanel()
		{
			UserControl userControl = null;
			string errMsg;
			DotNetDispatcher.ExecuteSafely(
				() =>
				{
					userControl = DI.Instance.Get<LoginOrModelEquipmentPaneView>();
				},
				out errMsg);

			return userControl;
		}

		public void SetPropertyPanelVisibility(bool isVisible)
		{
			// The subscription is changed outside the dispatcher. Each call with true adds one
			// handler, so true and false calls need to pair up.
			if (isVisible)
			{
				ArchicadLoginProvider.Instance.LoginChanged += IsLoggedInChanged;
			}
			else
			{
				ArchicadLoginProvider.Instance.LoginChanged -= IsLoggedInChanged;
			}

			string errMsg;
			DotNetDispatcher.ExecuteSafely(
				() =>
				{
					DI.Instance.Get<IPropertyPaneVisibilityNotifier>()
					   .SetVisibility(isVisible ? ObjectVisibility.Shown : ObjectVisibility.Unloaded);
				},
				out errMsg);
		}

		/// <summary>
		/// After a login the service is stopped and started again, so the new host is built from
		/// freshly resolved services.
		/// </summary>
		private void IsLoggedInChanged(object sender, LoggedInChangedEventArgs args)
		{
			if (args.IsLoggedIn)
			{
				StopWcfService();
				StartWcfService();
			}
		}

		public void SetEquipmentPanelVisibility(bool isVisible)
		{
			string errMsg;
			DotNetDispatcher.ExecuteSafely(
				() =>
				{
					// Uses the same Shown/Unloaded mapping as the property panel, but changes no
					// login subscription.
					DI.Instance.Get<IModelEquipmentVisibilityNotifier>().SetVisibility(isVisible
						? ObjectVisibility.Shown
						: ObjectVisibility.Unloaded);
				},
				out errMsg);
		}

		/// <summary>
		/// Returns true when the key was handled here or forwarded into WPF, and false when a Ctrl
		/// combination is left to the host.
		/// </summary>
		public bool PassKeyPressedEventToWPFUserControl(char keyChar, bool isSpecial, Key specialKey)
		{
			if (!isSpecial && (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)))
			{
				// We are in a text box and want to perform copy or cut or paste
				if (Keyboard.FocusedElement is RichTextBox)
				{
					var textBox = Keyboard.FocusedElement as RichTextBox;

					if (keyChar == 0x01) // "CTRL+A"
					{
						textBox.SelectAll();
						return true;
					}
					if (keyChar == 0x03) // "CTRL+C"
					{
						System.Windows.Clipboard.SetText(textBox.Selection.Text);
						return true;
					}
					// If the clipboard holds no text, this branch is skipped and the method
					// returns false.
					if (keyChar == 0x16 && System.Windows.Clipboard.ContainsText()) // "CTRL+V"
					{
						textBox.Selection.Text = System.Windows.Clipboard.GetText();
						return true;
					}
					if (keyChar == 0x18) // "CTRL+X"
					{
						System.Windows.Clipboard.SetText(textBox.Selection.Text);
						textBox.Selection.Text = string.Empty;
						return true;
					}
				}
				else if (Keyboard.FocusedElement is ListViewItem)
				{
					// We are in the listview with items selected and want to perform copy,paste,select all
					var listView = ItemsControl.ItemsControlFromItemContainer(
							 Keyboard.FocusedElement as ListViewItem) as ListView;

					if (keyChar == 0x01) // "CTRL+A"
					{
						listView.SelectAll();
						return true;
					}
				}
				// Any other Ctrl combination, or a focused element that is neither kind, is left
				// to the caller.
				return false;
			}

			if (isSpecial)
			{
				// A special key is injected as a KeyDown event through the input manager with
				// timestamp 0, so it goes through WPF's normal key routing.
				var args = new KeyEventArgs(
							  Keyboard.PrimaryDevice,
							  Keyboard.PrimaryDevice.ActiveSource,
							  0,
							  specialKey);
				args.RoutedEvent = Keyboard.KeyDownEvent;
				InputManager.Current.ProcessInput(args);
			}
			else
			{
				// A plain character is raised as a TextInput event directly on the focused
				// element, just as typing would produce it.
				string text = keyChar.ToString();
				var eventArgs = new TextCompositionEventArgs(
					   InputManager.Current.PrimaryKeyboardDevice,
					   new TextComposition(InputManager.Current, Keyboard.FocusedElement, text));
				eventArgs.RoutedEvent = TextCompositionManager.TextInputEvent;
				Keyboard.FocusedElement.RaiseEvent(eventArgs);
			}

			// Every key that is not a Ctrl combination is reported as handled.
			return true;
		}

		// this is called after IFC export is finished
		public void IFCExported(string ifcFilePath)
		{
		}

		/// <summary>
		/// Packs the sync dialog's two out results into a tuple; OpenSyncZonesDialog uses only the
		/// first one.
		/// </summary>
		private Tuple<string, string> ShowSyncRoomDialog()
		{
			string syncResult;
			string secondResult;
			DI.Instance.Get<ISyncRoomDialogService>().ShowSyncRoomDialog(out syncResult, out secondResult);
			return new Tuple<string, string>(syncResult, secondResult);
		}

		private bool EnsureLoggedIn()
		{
			// Because of short-circuiting, the login dialog is shown only when the user is not
			// already logged in.
			return ArchicadLoginProvider.Instance.IsLoggedIn || ArchicadLoginProvider.Instance.Login(true);
		}
	}
}
