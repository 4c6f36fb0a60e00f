/*
 * Adapts the shared linked-article property panel to ArchiCAD: it adds an Open dropdown to the
 * toolbar and decides where a save goes once the base save has passed. Save branches on the kind
 * of external item. An ACObjectItem is handed, with the item and Config, to the injected
 * ILinkedArticleSaver, while any other external item has its article written directly through the
 * injected persister. The two collaborators are kept in readonly fields, and every other
 * constructor argument goes unchanged to the base class.
 */
using AddIns.Frontend.WPF;
using AddIns.Frontend.WPF.DisplayablePropertyProviders;
using AddIns.Frontend.WPF.Common;
using Domain;
using Domain.Services;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Icons;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.ORM.Persistence;
using Desktop.Common;
using Desktop.Common.Commands;
using Desktop.Common.Managers;
using Desktop.Common.Toolbar.Controls;
using Desktop.Articles.PropertyPane;
using Infrastructure.Property.Model;
using Integration.Concepts;
using Languages;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Integration.Concepts.Model;

namespace Torvoza.Galtenix.ArchiCAD.PropertyPanel.DisplayablePropertiesProviders;

using Language = Languages.Language;

public class AcLinkedArticleDisplayablePropertiesProvider : LinkedArticleDisplayablePropertiesProvider
{
    /// <summary>
    /// Used only for external items that are ACObjectItem instances.
    /// </summary>
    private readonly ILinkedArticleSaver saver;
    /// <summary>
    /// Writes the article directly when the external item is not an ACObjectItem.
    /// </summary>
    private readonly IDbItemPersister<Article> persister;

    public AcLinkedArticleDisplayablePropertiesProvider(
        Mediator scope,
        IIconHelper iconHelper,
        IItemPropertyMapper<Article> articlePropertyMapper,
        IDbItemBuilder<Article> itemBuilder,
        IArticleDisplayablePropertyMapperSettings articlePropertyMapperSettings,
        IArticleLevelInheritedPropertiesManager articleLevelInheritedPropertiesManager,
        IUserPermission userPermission,
        IItemCache itemCache,
        ILegacyDialog legacyDialog,
        SaveDefaultProduct defaultProduct,
        SetSubAsProperty setSubAsProperty,
        ICommandFactory commandFactory,
        ILinkedItemAttributeConfigurationProvider configProvider,
        ISyncDirectionIconFactory syncDirectionIconFactory,
        ArticlePropertyPanelCommandProvider commandProvider,
        ILinkedArticleSaver saver,
        ILinkInstanceCommand linkInstanceListener,
        IDbItemPersister<Article> persister) : base(
        scope,
        iconHelper,
        articlePropertyMapper,
        itemBuilder,
        articlePropertyMapperSettings,
        articleLevelInheritedPropertiesManager,
        userPermission,
        itemCache,
        legacyDialog,
        defaultProduct,
        setSubAsProperty,
        commandFactory,
        configProvider,
        syncDirectionIconFactory,
        linkInstanceListener)
    {
        this.saver = saver;
        this.persister = persister;

        // The command provider passed here is the one whose menu list holds the open and copy-link
        // commands.
        Buttons.Add(new ToolbarDropdownButtonViewModel(Language.GetLang("LANG_OPEN"), "GaltenixClientIcon", string.Empty, scope, commandProvider));
    }

    /// <summary>
    /// Get-only with no initializer and never assigned in the constructor, so it is always null.
    /// </summary>
    public override string SubTitle { get; }

    /// <summary>
    /// A missing external item is rejected; the base save must succeed before the item is written,
    /// so a failed base save writes nothing further. A favorite takes no attribute values, so its
    /// item is only saved (unless read-only); a model object is synced back through the saver.
    /// </summary>
    public override bool Save()
    {
        if (ExternalItem is null)
        {
            return false;
        }
        if (base.Save() == false)
        {
            return false;
        }
        if (ExternalItem is not ACObjectItem)
        {
            // A read-only provider reports success without calling the persister, because || stops
            // at the first true operand.
            return IsReadOnly || persister.Save(Item);
        }
        return saver.Save(Item, ExternalItem, Config);
    }
}
