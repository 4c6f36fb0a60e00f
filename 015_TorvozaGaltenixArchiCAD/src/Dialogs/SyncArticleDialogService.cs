/*
 * Opens the article synchronization dialog after login, equipment-rights and configuration checks,
 * and returns its outcome. A ChangeListUtil from the Ninject kernel, the current configuration and
 * attribute manager, the callback handler and a filter-result view-model factory are handed to a
 * new SyncObjectsViewModel, which is shown in a SyncWindow.
 */
using System;
using Torvoza.Galtenix.ArchiCAD.Views;
using Desktop.Common.Sync;
using Desktop.Common.ChangeList;
using Frontend.WPF.Dialogs;
using Frontend.Infrastructure.DI;
using Ninject;
using Ninject.Parameters;
using Desktop.Common.AttributeConfiguration;
using Torvoza.Galtenix.ArchiCAD.ViewModel;
using Domain;
using Integration.Concepts;
using Infrastructure.Extensions;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Frontend.Infrastructure;
using Torvoza.Galtenix.Classes;
using Article = Domain.Article;
using AddIns.Frontend.WPF.Panel;
using IAttributeConfigurationEditViewModelFactory = Torvoza.Galtenix.ViewModel.IAttributeConfigurationEditViewModelFactory;
using ConfigurationValidator = Torvoza.Galtenix.AddOns.ArchiCAD.ConfigurationValidator;

namespace Torvoza.Galtenix.ArchiCAD.Dialogs
{
	public class SyncArticleDialogService : ISyncArticleDialogService
	{
		private readonly ILoginProvider loginProvider;
		private readonly Lazy<IDialogHelper> dialogHelper;
		private readonly Lazy<IArticleConfigProvider> articleConfigProvider;
		private readonly Lazy<IAttributeConfigurationEditViewModelFactory> configEditorViewModelFactory;
		private readonly Lazy<ACCallbackHandler> callbackHandler;

		public SyncArticleDialogService(ILoginProvider loginProvider,
			Lazy<IDialogHelper> dialogHelper,
			Lazy<IArticleConfigProvider> articleConfigProvider,
			Lazy<IAttributeConfigurationEditViewModelFactory> configEditorViewModelFactory,
			Lazy<ACCallbackHandler> callbackHandler)
		{
			this.loginProvider = loginProvider;
			this.dialogHelper = dialogHelper;
			this.articleConfigProvider = articleConfigProvider;
			this.configEditorViewModelFactory = configEditorViewModelFactory;
			this.callbackHandler = callbackHandler;
		}

		#region ISyncArticleDialogService implementation

		public Tuple<string, string> Show()
		{
			if (!this.loginProvider.EnsureLoggedIn())
			{
				throw new Torvoza.Galtenix.ArchiCAD.AddOnException("Please, login to galteNix if you want to perform synchronization.");
			}

			// EquipmentRights ordered above PermissionLevel.Read is refused with
			// GaltenixException.
			if (ProjectBase.CurrentInstance.CurrentUser.EquipmentRights > Domain.PermissionLevel.Read)
			{
				throw new GaltenixException("You don't have a necessary permission to use this feature.");
			}

			var config = this.articleConfigProvider.Value.GetCurrentConfig();

			ConfigurationValidator.ThrowIfConfigNotValid(config);

			// Ninject matches ConstructorArgument by parameter name, so "dialogService" must stay
			// equal to the ChangeListUtil constructor parameter it supplies.
			var propertiesSpecializer = Container.NinjectInstance.Kernel.Get<ChangeListUtil>(new ConstructorArgument("dialogService", DialogServiceBase.CommonDialogService));

			var view = new SyncWindow();
			// The config editor factory is passed still wrapped in Lazy, and the filter factory is
			// resolved from the container on every call.
			var viewModel = new SyncObjectsViewModel(config, this.articleConfigProvider.Value.AttributeManager, this.callbackHandler.Value, Container.Instance.Get<ISyncFilterResultViewModelFactoryT<ACObjectItem, Article>>(), this.configEditorViewModelFactory, propertiesSpecializer);

			this.dialogHelper.Value.ShowModalDialogWithoutFadeBackground(view, viewModel);

			// The dialog helper's return value is ignored; Result is read from the view model
			// after the modal dialog closes, and the second tuple item is always empty.
			return new Tuple<string, string>(viewModel.Result, string.Empty);
		}

		#endregion ISyncArticleDialogService implementation
	}
}
