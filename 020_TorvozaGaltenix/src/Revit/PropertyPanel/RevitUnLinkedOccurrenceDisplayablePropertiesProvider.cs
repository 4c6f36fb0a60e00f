/*
 * Shows properties for an Article linked to a Revit instance that is not yet linked as an
 * occurrence. It replaces the subtitle with localized text and adds two toolbar buttons to those
 * of the base provider. One button links the instance and the other opens the equipment in the
 * room.
 */
using AddIns.Frontend.WPF.Common;
using AddIns.Frontend.WPF.DisplayablePropertyProviders;
using Autodesk.Revit.UI;
using Desktop.Common.Commands;
using Domain;
using Frontend.Controls.WPF.Property;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Icons;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts;
using Integration.Concepts.Model;
using Torvoza.Galtenix.Revit.PropertyPanel.Commands;
using Desktop.Common.Toolbar.Controls;

namespace Torvoza.Galtenix.Revit.PropertyPanel
{
	internal class RevitUnLinkedOccurrenceDisplayablePropertiesProvider : UnlinkedOccurrenceDisplayablePropertiesProvider
	{
		/// <summary>
		/// The subtitle is looked up by its language key each time the property is read.
		/// </summary>
		public override string SubTitle => Language.Language.GetLang("LANG_OCCURRENCE_LINK_MISSING_TEXT_REVIT");

		public RevitUnLinkedOccurrenceDisplayablePropertiesProvider(
			IItemPropertyMapper<Article> mapper,
			IDbItemMapperBuilder<Article> itemBuilder,
			ILinkedItemAttributeConfigurationProvider configProvider,
			IShowArticlePropertyDialog showArticlePropertyDialog,
			IIconHelper iconHelper,
			Mediator scope,
			ILinkInstanceCommand linkInstanceCommand,
			OpenEquipmentInRoomForInstanceCommand openEquipment,
			IUserPermission userPermission, 
			ISyncDirectionIconFactory syncDirectionIconFactory) 
			: base(mapper, itemBuilder, configProvider, showArticlePropertyDialog, iconHelper, userPermission, syncDirectionIconFactory)
		{
			// The button runs linkInstanceCommand through the mediator scope. It uses the
			// "BigLinkIcon" icon from the "common" set, has empty text and is set to
			// CanExecuteThread.MainThread.
			Buttons.Add(new ToolbarButtonViewModel(scope, linkInstanceCommand, "common", "BigLinkIcon", string.Empty, CanExecuteThread.MainThread));
			// Both buttons are appended after the base constructor has run, so they follow any
			// buttons the base adds.
			Buttons.Add(openEquipment.GetToolbarButton());
		}
	}
}
