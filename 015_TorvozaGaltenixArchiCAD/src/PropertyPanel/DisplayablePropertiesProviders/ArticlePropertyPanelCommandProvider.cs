/*
 * Supplies the ArchiCAD article panel's toolbar with commands. It exposes the sync and link
 * commands as properties and serves the open and copy-link commands as a fixed menu list, always
 * visible and enabled.
 */
using System.Collections.Generic;
using Desktop.Common.Toolbar.Controls;
using Torvoza.Galtenix.ArchiCAD.Commands.Article;
using Languages;
namespace Torvoza.Galtenix.ArchiCAD.PropertyPanel.DisplayablePropertiesProviders;

public class ArticlePropertyPanelCommandProvider : MenuItemProviderBase
{
    private readonly IList<object> menuItems;

    public ArticlePropertyPanelCommandProvider(
        SyncArticleCommand syncArticleCommand,
        LinkArticleCommand linkArticleCommand,
        CopyLinkToArticleInClientCommand copyLinkToClientCommand,
        CopyLinkToArticleInWebCommand copyLinkToWebCommand,
        OpenArticleInClientCommand openLinkInClientCommand,
        OpenArticleInWebCommand openLInkInWebCommand)
    {
        SyncArticleCommand = syncArticleCommand;
        LinkArticleCommand = linkArticleCommand;
        // Menu order is open in client, open in web, copy client link, copy web link; the raw
        // commands are listed, not wrapped in menu item view models.
        menuItems =
        [
            openLinkInClientCommand,
            openLInkInWebCommand,
            copyLinkToClientCommand,
            copyLinkToWebCommand,
        ];
    }

    public SyncArticleCommand SyncArticleCommand { get; }

    public LinkArticleCommand LinkArticleCommand { get; }

    public override bool CanBeVisible => true;

    public override bool IsEnabled => true;

    protected override IList<object> GetMenuItems()
    {
        return menuItems;
    }
}
