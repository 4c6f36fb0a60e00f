/*
 * Opens the dialog for linking ArchiCAD objects to galteNix articles, after checking login,
 * equipment rights and the current article configuration. The objects come either from one element
 * named by a GUID or from the current ArchiCAD selection. Only the selection path checks that
 * items exist, are editable and carry the key parameter, and a key that is an IFC attribute or
 * property definition is exempt from the last check. A new window and LinkObjectsViewModel are
 * then shown modally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.AddOns.ArchiCAD;
using Torvoza.Galtenix.ArchiCAD.Views;
using Integration.Concepts;
using Frontend.Infrastructure;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.ArchiCAD.ViewModel;
using AddIns.Frontend.WPF.Panel;
using Frontend.WPF.Dialogs;
using Infrastructure.Extensions;

namespace Torvoza.Galtenix.ArchiCAD.Dialogs
{
	public class LinkArticleDialogService : ILinkArticleDialogService
	{
		/// <summary>
		/// Most dependencies are Lazy, so each is resolved only on its first .Value; for example,
		/// the callback handler is touched only when no GUID is given.
		/// </summary>
		private readonly Lazy<IArticleConfigProvider> articleConfigProvider;
		private readonly Lazy<ICanGetElementLinkInfo> iCanGetElementLinkInfo;
		private readonly Lazy<ACCallbackHandler> callbackHandler;
		private readonly Lazy<IDialogHelper> dialogHelper;
		private readonly IInjectionFactory<LinkArchiCADItemsWindow> viewFactory;
		private readonly IInjectionFactory<LinkObjectsViewModel> viewModelFactory;
		private readonly Lazy<ICanParseIFCAttributeDefinition> canParseIfcAttributeDefinitions;
		private readonly ILoginProvider loginProvider;
		private readonly Lazy<ICanParseIFCPropertyDefinition> canParseIfcPropertyDefinitions;

		public LinkArticleDialogService(
			Lazy<IArticleConfigProvider> articleConfigProvider,
			Lazy<ICanGetElementLinkInfo> iCanGetElementLinkInfo,
			Lazy<ACCallbackHandler> callbackHandler,
			Lazy<IDialogHelper> dialogHelper,
			IInjectionFactory<LinkArchiCADItemsWindow> viewFactory,
			IInjectionFactory<LinkObjectsViewModel> viewModelFactory,
			Lazy<ICanParseIFCAttributeDefinition> canParseIfcAttributeDefinitions,
			ILoginProvider loginProvider,
			Lazy<ICanParseIFCPropertyDefinition> canParseIfcPropertyDefinitions)
		{
			this.articleConfigProvider = articleConfigProvider;
			this.iCanGetElementLinkInfo = iCanGetElementLinkInfo;
			this.callbackHandler = callbackHandler;
			this.dialogHelper = dialogHelper;
			this.viewFactory = viewFactory;
			this.viewModelFactory = viewModelFactory;
			this.canParseIfcAttributeDefinitions = canParseIfcAttributeDefinitions;
			this.loginProvider = loginProvider;
			this.canParseIfcPropertyDefinitions = canParseIfcPropertyDefinitions;
		}

		#region ILinkArticleDialogService implementation

		public void Show(string guid, bool newArticle)
		{
			if (!this.loginProvider.EnsureLoggedIn())
			{
				throw new Torvoza.Galtenix.ArchiCAD.AddOnException("Please login to galteNix in order to be able to link selected object(s).");
			}

			// Any EquipmentRights value ordered above PermissionLevel.Read is refused with
			// GaltenixException.
			if (ProjectBase.CurrentInstance.CurrentUser.EquipmentRights > Domain.PermissionLevel.Read)
			{
				throw new GaltenixException("You don't have a necessary permission to use this feature.");
			}

			var config = this.articleConfigProvider.Value.GetCurrentConfig();

			ConfigurationValidator.ThrowIfConfigNotValid(config);

			List<ACObjectItem> objectItems;

			// Null, empty or Guid.Empty text falls through to the current selection; otherwise
			// exactly one item is built from the element's link info, looked up by the key
			// attribute's StringId.
			if (!string.IsNullOrEmpty(guid) && guid != Guid.Empty.ToString())
			{
				objectItems = new List<ACObjectItem> { new ACObjectItem(this.iCanGetElementLinkInfo.Value.GetElementLinkInfo(guid, config.KeyAttributeDefinition.ExternalAttributeDefinition.StringId)) };
			}
			else
			{
				objectItems = ((IModelMethodsProvider<ACObjectItem>)this.callbackHandler.Value).GetModelItems(GetObjectsOption.Selected, config.KeyAttributeDefinition.ExternalAttributeDefinition).ToList();

				if (!objectItems.Any())
				{
					throw new Torvoza.Galtenix.ArchiCAD.AddOnException("There are no objects selected.");
				}

				// A single read-only object stops the whole operation; the message is singular
				// when exactly one object is selected.
				if (objectItems.Any(o => !o.IsEditable))
				{
					throw new Torvoza.Galtenix.ArchiCAD.AddOnException(objectItems.Count == 1 ? "Selected object can not be linked/unlinked. Make sure that it is not reserved or protected from writing." : "Selected objects can not be linked/unlinked. Make sure that none of them are reserved or protected from writing.");
				}

				var keyExtAttr = config.KeyAttributeDefinition.ExternalAttributeDefinition;

				// A missing key parameter is tolerated only when the key's StringId parses as an
				// IFC attribute or IFC property definition.
				if (objectItems.Any(o => !o.IsKeyParamDefined) && !this.canParseIfcAttributeDefinitions.Value.IsIFCAttributeDefinition(keyExtAttr.StringId) && !this.canParseIfcPropertyDefinitions.Value.IsIFCPropertyDefinition(keyExtAttr.StringId))
				{
					// For several objects, FormatWith fills {0} with "s", {1} with " in some of
					// them" and {2} with the key label; for example, with 3 objects and label "ID"
					// the message reads: Selected objects can not be linked. The key parameter
					// "ID" is missing in some of them. For one object, {0} and {1} are empty.
					throw new Torvoza.Galtenix.ArchiCAD.AddOnException("Selected object{0} can not be linked. The key parameter \"{2}\" is missing{1}.".FormatWith(objectItems.Count == 1 ? string.Empty : "s", objectItems.Count == 1 ? string.Empty : " in some of them", config.KeyAttributeDefinition.ExternalAttributeDefinition.Label));
				}
			}

			var window = this.viewFactory.Create();
			var vm = this.viewModelFactory.Create();

			// Items without the key parameter are dropped here, including any let through by the
			// IFC exemption and the single GUID item if its key is undefined; the dialog's result
			// is not used.
			vm.Populate(objectItems.Where(o => o.IsKeyParamDefined), newArticle);

			this.dialogHelper.Value.ShowModalDialogWithoutFadeBackground(window, vm);
		}

		#endregion ILinkArticleDialogService implementation
	}
}
