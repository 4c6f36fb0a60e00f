/*
 * Describes an unlinked occurrence in the ArchiCAD property panel. It supplies toolbar buttons for
 * linking to an article, showing model equipment and creating a favorite, along with an occurrence
 * icon and a label built from the item's number and name. Only property-link fields are left
 * editable.
 */
using AddIns.Frontend.WPF;
using AddIns.Frontend.WPF.DisplayablePropertyProviders;
using Domain;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Icons;
using Desktop.Common;
using Desktop.Common.Toolbar.Controls;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Property.Model;
using Integration.Concepts;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Torvoza.Galtenix.ArchiCAD.Resources;

namespace Torvoza.Galtenix.ArchiCAD.PropertyPanel.DisplayablePropertiesProviders;

using Language = Languages.Language;

public class AcUnlinkedOccurrenceDisplayablePropertiesProvider : UnlinkedOccurrenceDisplayablePropertiesProvider
{
    public AcUnlinkedOccurrenceDisplayablePropertiesProvider(
        Mediator scope,
        IItemPropertyMapper<Article> mapper,
        IDbItemBuilder<Article> itemBuilder,
        ILinkedItemAttributeConfigurationProvider configProvider,
        IShowArticlePropertyDialog showArticlePropertyDialog,
        IIconHelper iconHelper,
        IUserPermission userPermission,
        UnlinkedOccurrenceCommandProvider commandProvider,
        ISyncDirectionIconFactory syncDirectionIconFactory) : base(
        mapper,
        itemBuilder,
        configProvider,
        showArticlePropertyDialog,
        iconHelper,
        userPermission,
        syncDirectionIconFactory)
    {
        Buttons.Add(new ToolbarButtonViewModel(scope, commandProvider.LinkToArticleCommand, "BigLinkIcon", "", CanExecuteThread.AfterCanExecuteUpdated));
        Buttons.Add(new ToolbarButtonViewModel(scope, commandProvider.ShowModelEquipmentForInstanceCommand, "OccurrenceInRoomIcon", "", CanExecuteThread.AfterCanExecuteUpdated));
        Buttons.Add(new ToolbarButtonViewModel(scope, commandProvider.CreateFavoriteCommand, ArchicadIcons.NewFavoriteIcon, "", CanExecuteThread.AfterCanExecuteUpdated));
    }

    public override object Icon => IconHelper.GetIcon("OccurrenceIcon");

    /// <summary>
    /// Item is read without a null check, so it must be set before the label is requested; its
    /// NumberAndName fills the localized format.
    /// </summary>
    public override string Label => string.Format(Language.GetLang("LANG_ARTICLE_OCCURRENCE_NO_ROOM"), Item.NumberAndName) ?? "";

    /// <summary>
    /// With no item the panel counts as read-only.
    /// </summary>
    public override bool IsReadOnly => Item?.IsReadOnly(UserPermission) ?? true;

    public override string SubTitle => Language.GetLang("LANG_OCCURRENCE_LINK_MISSING_TEXT_ARCHICAD");

    public override bool IsPropertyReadOnly(IDisplayablePropertyDefinition definition)
    {
        // Only PropertyLink fields can be edited, and only if the base allows it: any other
        // control type gives true at once without asking the base, and a PropertyLink field gives
        // whatever the base returns.
        return definition.ControlType != ControlType.PropertyLink || base.IsPropertyReadOnly(definition);
    }
}
