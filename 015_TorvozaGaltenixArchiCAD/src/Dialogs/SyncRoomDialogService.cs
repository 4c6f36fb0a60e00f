/*
 * Shows the zone (room) synchronisation dialog and reports its result through out parameters. Both
 * public overloads run the same internal routine. It checks login, loads and validates the current
 * room configuration, builds SyncZonesViewModel from injected services and per-dialog factory
 * products, optionally presets the model-item filter, then shows the window modally. Login and
 * configuration failures leave as exceptions, not through errorMessage.
 */
using AddIns.Frontend.WPF.Panel;
using Desktop.Common;
using Desktop.Common.AttributeConfiguration;
using Desktop.Common.ChangeList;
using Desktop.Common.Images.Services;
using Desktop.Common.Sync;
using Domain;
using Frontend.Infrastructure;
using Frontend.Infrastructure.DI;
using Infrastructure.Preferences;
using Frontend.WPF.Dialogs;
using Infrastructure.Data;
using Infrastructure.ORM;
using Ninject;
using Ninject.Parameters;
using Torvoza.Galtenix.AddOns.ArchiCAD;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Torvoza.Galtenix.ArchiCAD.ViewModel;
using Torvoza.Galtenix.ArchiCAD.Views;
using System;
using System.Linq;
using System.Windows;
using IAttributeConfigurationEditViewModelFactory = Torvoza.Galtenix.ViewModel.IAttributeConfigurationEditViewModelFactory;
using DI = Frontend.Infrastructure.DI;

namespace Torvoza.Galtenix.ArchiCAD.Dialogs
{
	public class SyncRoomDialogService : ISyncRoomDialogService
	{
		private readonly Lazy<AcExternalRoomAttributeManager> externalRoomAttributeManager;
		private readonly Lazy<IRoomConfigProvider> roomConfigProvider;
		private readonly ILoginProvider loginProvider;
		private readonly Lazy<IAttributeConfigurationEditViewModelFactory> configurationEditorViewModelFactory;
		private readonly Lazy<ACCallbackHandler> callbackHandler;
		/// <summary>
		/// The IInjectionFactory fields are turned into instances with Create each time the dialog
		/// is built.
		/// </summary>
		private readonly IInjectionFactory<ICanGenerateThumbnailForRoom>              thumbnailGenerator;
		private readonly IInjectionFactory<ICanGetThumbnailSizeForRoom>               thumbnailSizeCalculator;
		private readonly ISqlExecuter                                                 sqlExecuter;
		private readonly IInjectionFactory<IDbItemBuilderFactory>                     dbItemBuilderFactory;
		private readonly IImageUploadServiceResolver                                  imageServiceResolver;
		private readonly Lazy<IUserPreferenceService>                                 userPreferences;

		public SyncRoomDialogService(Lazy<AcExternalRoomAttributeManager> externalRoomAttributeManager, Lazy<IRoomConfigProvider> roomConfigProvider, ILoginProvider loginProvider, Lazy<IAttributeConfigurationEditViewModelFactory> configurationEditorViewModelFactory, IInjectionFactory<ICanGenerateThumbnailForRoom> thumbnailGenerator,
			IInjectionFactory<ICanGetThumbnailSizeForRoom> thumbnailSizeCalculator, IImageUploadServiceResolver imageServiceResolver, ISqlExecuter sqlExecuter, IInjectionFactory<IDbItemBuilderFactory> dbItemBuilderFactory, Lazy<ACCallbackHandler> callbackHandler, Lazy<IUserPreferenceService> userPreferences)
		{
			this.externalRoomAttributeManager = externalRoomAttributeManager;
			this.roomConfigProvider = roomConfigProvider;
			this.loginProvider = loginProvider;
			this.configurationEditorViewModelFactory = configurationEditorViewModelFactory;
			this.thumbnailGenerator = thumbnailGenerator;
			this.thumbnailSizeCalculator = thumbnailSizeCalculator;
			this.imageServiceResolver = imageServiceResolver;
			this.sqlExecuter = sqlExecuter;
			this.dbItemBuilderFactory = dbItemBuilderFactory;
			this.callbackHandler = callbackHandler;
			this.userPreferences = userPreferences;
		}

		/// <summary>
		/// Passing a null action leaves the view model's filter selection as it was constructed.
		/// </summary>
		public void ShowSyncRoomDialog(out string syncResult, out string errorMessage) { ShowSyncRoomDialogInternal(out syncResult, out errorMessage, setModelFilterAction: null); }
		public void ShowSyncRoomDialog(out string syncResult, out string errorMessage, GetObjectsOption modelFilter)
		{
			// Picks the first filter whose Index, cast to GetObjectsOption, equals modelFilter; an
			// option with underlying value 2 selects the filter whose Index is 2. When none
			// matches, FirstOrDefault yields the default value and that is assigned.
			ShowSyncRoomDialogInternal(out syncResult, out errorMessage, viewModel => 
				viewModel.SelectedModelItemFilter = viewModel.ExternalItemFilters.FirstOrDefault(f => (GetObjectsOption)f.Index == modelFilter));
		}

		private void ShowSyncRoomDialogInternal(out string syncResult, out string errorMessage, Action<SyncZonesViewModel> setModelFilterAction)
		{
			if (!loginProvider.EnsureLoggedIn()) throw new AddOnException("Please, login to galteNix if you want to perform synchronization.");

			var config = roomConfigProvider.Value.GetCurrentConfig();
			// Validation runs before any window or view model exists, so an invalid configuration
			// throws without opening the dialog.
			ConfigurationValidator.ThrowIfConfigNotValid(config);

			// The named ConstructorArgument overrides ChangeListUtil's dialogService parameter
			// with the common dialog service. The name has to match that constructor parameter for
			// the override to apply.
			var changeListUtil = DI.Container.NinjectInstance.Kernel.Get<ChangeListUtil>(new ConstructorArgument("dialogService", DialogServiceBase.CommonDialogService));
			var syncWindow = new SyncWindow();
			var viewModel = new SyncZonesViewModel(config,
				externalRoomAttributeManager.Value,
				callbackHandler.Value,
				DI.Container.Instance.Get<ISyncFilterResultViewModelFactoryT<AcZoneItem, Room>>(),
				configurationEditorViewModelFactory,
				thumbnailGenerator.Create(),
				thumbnailSizeCalculator.Create(),
				imageServiceResolver,
				sqlExecuter,
				dbItemBuilderFactory.Create(),
				changeListUtil,
				userPreferences
				);
			// Applied after construction and before showing, so the window opens with the preset
			// filter.
			setModelFilterAction?.Invoke(viewModel);
			DialogHelper.StaticShowModalDialog(syncWindow, viewModel);
			// A null Result becomes an empty string, and errorMessage is empty on every return.
			syncResult   = viewModel.Result ?? string.Empty;
			errorMessage = string.Empty;
		}
	}
}
