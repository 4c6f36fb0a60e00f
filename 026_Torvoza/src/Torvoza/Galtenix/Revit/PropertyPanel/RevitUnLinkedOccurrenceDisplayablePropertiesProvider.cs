/*
 * Property provider for an article whose external element is a Revit instance, which is the case
 * the provider selector routes here. It keeps the base unlinked-occurrence behaviour and adds two
 * toolbar buttons and a localized subtitle.
 */
using AddIns.Frontend.WPF.Common;
using AddIns.Frontend.WPF.DisplayablePropertyProviders;
using Desktop.Common.Toolbar.Controls;
using Domain;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Icons;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts;
using Torvoza.Galtenix.Revit.PropertyPanel.Commands;

namespace Torvoza.Galtenix.Revit.PropertyPanel
{
    class RevitUnLinkedOccurrenceDisplayablePropertiesProvider : UnlinkedOccurrenceDisplayablePropertiesProvider
    {
        public RevitUnLinkedOccurrenceDisplayablePropertiesProvider(IItemPropertyMapper<Article> mapper,
            IDbItemBuilder<Article> itemBuilder,
            ILinkedItemAttributeConfigurationProvider configProvider,
            IShowArticlePropertyDialog showArticlePropertyDialog,
            IIconHelper iconHelper, Mediator scope, ILinkInstanceCommand linkInstanceCommand, OpenEquipmentInRoomForInstanceCommand openEquipment,
            IUserPermission userPermission, ISyncDirectionIconFactory syncDirectionIconFactory)
            : base(mapper, itemBuilder, configProvider, showArticlePropertyDialog, iconHelper, userPermission, syncDirectionIconFactory)
        {
            // The link button is added before the open-equipment button, which sets their order in
            // Buttons. The link button has an empty label and runs its can-execute check on a
            // background thread.
            Buttons.Add(new ToolbarButtonViewModel(scope, linkInstanceCommand, "BigLinkIcon", "", CanExecuteThread.Background) as IToolbarButtonViewModel);
            Buttons.Add(openEquipment.GetToolbarButton());
        }

        public override string SubTitle
        {
            get { return Languages.Language.GetLang("LANG_OCCURRENCE_LINK_MISSING_TEXT_REVIT"); }
        }
    }
}
