/*
 * This class supplies the context-menu entries for an occurrence in the property panel. There are
 * two entries that open it in the Galtenix client or on the web, and two that copy a link to it
 * for each target. The four commands are injected through the constructor. On the first
 * GetMenuItems call, each command and its title are wrapped in a ContextMenuItemViewModel, and
 * that list is kept for reuse.
 */
using System.Collections;
using System.Collections.Generic;

using AddIns.Frontend.WPF;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using Desktop.Common;
using Desktop.Common.Commands;
using Desktop.Common.Toolbar.Controls;

using Domain;
using Domain.Services;

using Frontend.Controls.WPF.ContextMenu;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;

using Integration.Concepts.Model;

using Microsoft.Win32;

using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.View;

namespace Torvoza.Galtenix.Revit.PropertyPanel.Commands
{
    public class OccurrencePropertyPanelCommandProvider : Desktop.Common.Toolbar.Controls.MenuItemProviderBase
    {
        // dependencies
        // ##################################################################
        private readonly CopyLinkToOccurrenceInClientCommand copyLinkToOccurrenceInClientCommand;
        private readonly CopyLinkToOccurrenceInWebCommand copyLinkToOccurrenceInWebCommand;
        private readonly OpenOccurrenceInClientCommand openOccurrenceInClientCommand;
        private readonly OpenOccurrenceInWebCommand openOccurrenceInWebCommand;

        /// <summary>
        /// Null until the first GetMenuItems call; afterwards it holds the built list, so later
        /// calls return the same instance.
        /// </summary>
        private IList<object> menuItems;

        #region Constructors
        public OccurrencePropertyPanelCommandProvider(CopyLinkToOccurrenceInClientCommand copyLinkToOccurrenceInClientCommand, CopyLinkToOccurrenceInWebCommand copyLinkToOccurrenceInWebCommand, OpenOccurrenceInClientCommand openOccurrenceInClientCommand, OpenOccurrenceInWebCommand openOccurrenceInWebCommand)
        {
            this.copyLinkToOccurrenceInClientCommand = copyLinkToOccurrenceInClientCommand;
            this.copyLinkToOccurrenceInWebCommand = copyLinkToOccurrenceInWebCommand;
            this.openOccurrenceInClientCommand = openOccurrenceInClientCommand;
            this.openOccurrenceInWebCommand = openOccurrenceInWebCommand;
        }
        #endregion

        #region Interface implementation
        /// <summary>
        /// Both properties return true unconditionally, so the provider's visibility and enablement
        /// do not depend on the selection or on permissions.
        /// </summary>
        public override bool CanBeVisible { get { return true; } }
        public override bool IsEnabled { get { return true; } }
        #endregion

        #region Protected methods
        protected override IList<object> GetMenuItems()
        {
            // The list is built only once, in the order: open in client, open on web, copy client
            // link, copy web link. Titles are read at that moment, so a later title change is not
            // reflected. Client entries use the client icon and web entries the web icon. The two
            // copy entries add a copy overlay.
            return this.menuItems ?? (this.menuItems = new List<object>
            {
                new ContextMenuItemViewModel(this.openOccurrenceInClientCommand.Title, this.openOccurrenceInClientCommand){Icon = "GaltenixClientIcon"},
                new ContextMenuItemViewModel(this.openOccurrenceInWebCommand.Title, this.openOccurrenceInWebCommand){Icon = "GaltenixWebIcon" },
                new ContextMenuItemViewModel(copyLinkToOccurrenceInClientCommand.Title, this.copyLinkToOccurrenceInClientCommand){Icon = "GaltenixClientIcon", Overlay = "CopyIcon"},
                new ContextMenuItemViewModel(copyLinkToOccurrenceInWebCommand.Title, this.copyLinkToOccurrenceInWebCommand){Icon = "GaltenixWebIcon", Overlay = "CopyIcon"},
            });
        }
        #endregion
    }
}
