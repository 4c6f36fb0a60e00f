/*
 * Opens the dialog for linking one ArchiCAD zone to a galteNix room, after a login check and
 * validation of the current room configuration. The zone is either looked up by GUID or taken from
 * the current selection. The selection must hold exactly one zone, and its key parameter must be
 * defined unless the key is an IFC attribute or IFC property definition. A new window and
 * LinkZoneViewModel are created on each call and shown modally.
 */
using System;
using System.IO;
using System.Linq;
using Torvoza.Galtenix.AddOns.ArchiCAD;
using Torvoza.Galtenix.ArchiCAD.Views;
using Microsoft.Win32;
using Integration.Concepts;
using Frontend.Infrastructure;
using Torvoza.Galtenix.ArchiCAD.PropertyPanel;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.ArchiCAD.ViewModel;
using AddIns.Frontend.WPF.Panel;
using Frontend.WPF.Dialogs;

namespace Torvoza.Galtenix.ArchiCAD.Dialogs
{
	public class LinkRoomDialogService : ILinkRoomDialogService
	{
		private readonly IRoomConfigProvider roomConfigProvider;
		private readonly Lazy<ICanGetZoneLinkInfo> iCanGetZoneLinkInfo;
		private readonly Lazy<IDialogHelper> dialogHelper;
		private readonly Lazy<ICanParseIFCAttributeDefinition> ifcAttributeDefinitionParser;
		private readonly Lazy<ICanParseIFCPropertyDefinition> ifcPropertyDefinitionParser;
		private readonly IInjectionFactory<LinkArchiCADItemsWindow> viewFactory;
		private readonly IInjectionFactory<LinkZoneViewModel> viewModelFactory;
		private readonly ILoginProvider loginProvider;
		/// <summary>
		/// The config provider and callback handler are held directly rather than through Lazy, so
		/// they already exist when this service is constructed.
		/// </summary>
		private readonly ACCallbackHandler callbackHandler;

		public LinkRoomDialogService(
			IRoomConfigProvider roomConfigProvider,
			Lazy<ICanGetZoneLinkInfo> iCanGetZoneLinkInfo,
			Lazy<IDialogHelper> dialogHelper,
			Lazy<ICanParseIFCAttributeDefinition> ifcAttributeDefinitionParser,
			Lazy<ICanParseIFCPropertyDefinition> ifcPropertyDefinitionParser,
			IInjectionFactory<LinkArchiCADItemsWindow> viewFactory,
			IInjectionFactory<LinkZoneViewModel> viewModelFactory,
			ILoginProvider loginProvider,
			ACCallbackHandler callbackHandler)
		{
			this.roomConfigProvider = roomConfigProvider;
			this.iCanGetZoneLinkInfo = iCanGetZoneLinkInfo;
			this.dialogHelper = dialogHelper;
			this.ifcAttributeDefinitionParser = ifcAttributeDefinitionParser;
			this.ifcPropertyDefinitionParser = ifcPropertyDefinitionParser;
			this.viewFactory = viewFactory;
			this.viewModelFactory = viewModelFactory;
			this.loginProvider = loginProvider;
			this.callbackHandler = callbackHandler;
		}

		#region ILinkRoomDialogService implementation

		public bool ShowLinkRoomDialog(string guid, bool newRoom)
		{
			if (!this.loginProvider.EnsureLoggedIn())
			{
				throw new Torvoza.Galtenix.ArchiCAD.AddOnException("Please, login to galteNix if you want to perform synchronization.");
			}

			var config = this.roomConfigProvider.GetCurrentConfig();
			ConfigurationValidator.ThrowIfConfigNotValid(config);

			AcZoneItem zoneItem;

			// Null, empty or Guid.Empty text selects the branch that reads the current selection;
			// a real GUID skips the count and key checks.
			if (!string.IsNullOrEmpty(guid) && guid != Guid.Empty.ToString())
			{
				zoneItem = new AcZoneItem(this.iCanGetZoneLinkInfo.Value.GetZoneLinkInfo(guid, config.ExternalAttributeKeyDefinition.StringId));
			}
			else
			{
				var zones = this.callbackHandler.GetZones(GetZoneOption.Selected, config.ExternalAttributeKeyDefinition);

				// Zero zones and several zones both fail: with 2 selected the one-to-many message
				// is shown, and with 0 the no-selection message.
				if (zones.Length != 1)
				{
					throw new Torvoza.Galtenix.ArchiCAD.AddOnException(!zones.Any() ? "There is no zone selected." : "There is more than one zone selected. Linking \"one-to-many\" is not allowed for zones.");
				}

				zoneItem = zones.First();

				var keyExtAttr = config.ExternalAttributeKeyDefinition;

				// A missing key parameter passes only when the key's StringId parses as an IFC
				// attribute or IFC property definition.
				if (!zoneItem.IsKeyParamDefined && !this.ifcAttributeDefinitionParser.Value.IsIFCAttributeDefinition(keyExtAttr.StringId) && !this.ifcPropertyDefinitionParser.Value.IsIFCPropertyDefinition(keyExtAttr.StringId))
				{
					throw new Torvoza.Galtenix.ArchiCAD.AddOnException("Selected zone can not be linked/unlinked. The key parameter \"" + keyExtAttr.Label + "\" is missing.");
				}
			}

			var window = this.viewFactory.Create();
			var vm = this.viewModelFactory.Create();

			// The zone is passed as a one-element array, with no filtering on IsKeyParamDefined.
			vm.Populate(new[] { zoneItem }, newRoom);

			this.dialogHelper.Value.ShowModalDialogWithoutFadeBackground(window, vm);

			// Returns true whenever the dialog was shown, whatever the user did in it; failures
			// surface as exceptions instead.
			return true;
		}

		#endregion ILinkRoomDialogService implementation
	}
}
