/*
 * Supplies the ArchiCAD occurrence panel with commands. It exposes the create-favorite command as
 * a property for a toolbar button and serves a fixed context menu of open and copy-link entries,
 * always visible and enabled.
 */
using System.Collections.Generic;
using Desktop.Common.Toolbar.Controls;
using Frontend.Controls.WPF.ContextMenu;
using Torvoza.Galtenix.ArchiCAD.Commands.Article;
using Torvoza.Galtenix.ArchiCAD.Commands.Occurrence;
using Languages;

namespace Torvoza.Galtenix.ArchiCAD.PropertyPanel.DisplayablePropertiesProviders;

public class OccurrencePropertyPanelCommandProvider : MenuItemProviderBase
{
    private readonly IList<object> menuItems;

    public OccurrencePropertyPanelCommandProvider(
        CopyLinkToOccurrenceInClientCommand copyLinkToClientCommand,
        CopyLinkToOccurrenceInWebCommand copyLinkToWebCommand,
        OpenOccurrenceInClientCommand openLinkInClientCommand,
        OpenOccurrenceInWebCommand openLInkInWebCommand,
        CreateFavoriteCommand createFavoriteCommand)
    {
        // Kept out of the menu; the linked-occurrence provider builds a separate toolbar button
        // from it.
        CreateFavoriteCommand = createFavoriteCommand;
        // Each command is wrapped in a menu item titled by the command's own Title. Client entries
        // use the client icon and web entries the web icon, and the two copy entries add a copy
        // overlay.
        menuItems =
        [
            new ContextMenuItemViewModel(openLinkInClientCommand.Title, openLinkInClientCommand)
            {
                Icon = "GaltenixClientIcon"
            },
            new ContextMenuItemViewModel(openLInkInWebCommand.Title, openLInkInWebCommand)
            {
                Icon = "GaltenixWebIcon"
            },
            new ContextMenuItemViewModel(copyLinkToClientCommand.Title, copyLinkToClientCommand)
            {
                Icon = "GaltenixClientIcon", Overlay = "CopyIcon"
            },
            new ContextMenuItemViewModel(copyLinkToWebCommand.Title, copyLinkToWebCommand)
            {
                Icon = "GaltenixWebIcon", Overlay = "CopyIcon"
            },
        ];
    }

    public CreateFavoriteCommand CreateFavoriteCommand { get; }

    public override bool CanBeVisible => true;

    public override bool IsEnabled => true;

    protected override IList<object> GetMenuItems()
    {
        return menuItems;
    }
}
