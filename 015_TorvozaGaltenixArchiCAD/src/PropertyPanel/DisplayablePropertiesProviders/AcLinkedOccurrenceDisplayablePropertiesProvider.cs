/*
 * Adapts the shared linked-occurrence property panel to ArchiCAD. It adds an Open dropdown and a
 * create-favorite button to the toolbar, hides calculated attributes from the panel, and routes
 * saves through the injected ILinkedOccurrenceSaver. Save accepts only an ACObjectItem as the
 * external item, and the base save must succeed before the saver is called.
 */
using AddIns.Frontend.WPF;
using AddIns.Frontend.WPF.DisplayablePropertyProviders;
using Domain;
using Domain.Services;
using Domain.Services.Products;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Icons;
using Desktop.Common;
using Desktop.Common.Commands;
using Desktop.Common.Managers;
using Desktop.Common.Toolbar.Controls;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.ORM.Attribute;
using Infrastructure.Property.Model;
using Integration.Concepts;
using Integration.Concepts.Model;
using Languages;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Torvoza.Galtenix.ArchiCAD.Resources;

namespace Torvoza.Galtenix.ArchiCAD.PropertyPanel.DisplayablePropertiesProviders;

using Language = Languages.Language;

public class AcLinkedOccurrenceDisplayablePropertiesProvider : LinkedOccurrenceDisplayablePropertiesProvider
{
    /// <summary>
    /// Receives the occurrence, the external item and Config once the base save has passed.
    /// </summary>
    private readonly ILinkedOccurrenceSaver saver;

    public AcLinkedOccurrenceDisplayablePropertiesProvider(
        Mediator scope,
        IItemPropertyMapper<Occurrence> propertyMapper,
        IDbItemBuilder<Occurrence> itemBuilder,
        IArticleLevelInheritedPropertiesManager articleLevelInheritedPropertiesManager,
        IItemCache itemCache,
        IUserPermission user,
        ICommandFactory cmdFactory,
        IShowArticlePropertyDialog showArticlePropertyDialog,
        OccurrencePermissionService permissionService,
        IIconHelper iconHelper,
        IOccurrenceDisplayablePropertyMapperSettings settings,
        ISyncDirectionIconFactory syncDirectionIconFactory,
        OccurrencePropertyPanelCommandProvider commandProvider,
        ILinkedOccurrenceSaver saver,
        IProductService productService,
        ILinkedItemAttributeConfigurationProvider configProvider) : base(
        propertyMapper,
        itemBuilder,
        articleLevelInheritedPropertiesManager,
        itemCache,
        user,
        cmdFactory,
        showArticlePropertyDialog,
        permissionService,
        iconHelper,
        settings,
        syncDirectionIconFactory,
        productService,
        configProvider
    )
    {
        this.saver = saver;
        Buttons.Add(new ToolbarDropdownButtonViewModel(Language.GetLang("LANG_OPEN"), "GaltenixClientIcon", string.Empty, scope, commandProvider));
        // Reuses the create-favorite command held by the command provider; the button has an empty
        // title.
        Buttons.Add(new ToolbarButtonViewModel(scope, commandProvider.CreateFavoriteCommand, ArchicadIcons.NewFavoriteIcon, "", CanExecuteThread.AfterCanExecuteUpdated));
    }

    /// <summary>
    /// Never assigned, so it stays null.
    /// </summary>
    public override string SubTitle { get; }

    public override bool Save()
    {
        // The type check comes first, so for any other external item, including null, the base
        // save is never run.
        if (ExternalItem is not ACObjectItem)
        {
            return false;
        }
        if (base.Save() == false)
        {
            return false;
        }
        return saver.Save(Item, ExternalItem, Config);
    }

    protected override bool ShouldHideInPropertyPanel(AttributeDefinition attributeDefinition)
    {
        // Any attribute whose displayable control type is Calculated is hidden; for example, a
        // Calculated attribute returns true and is left out of the panel.
        return attributeDefinition.AsDisplayableAttributeDefinition().ControlType == ControlType.Calculated;
    }
}
