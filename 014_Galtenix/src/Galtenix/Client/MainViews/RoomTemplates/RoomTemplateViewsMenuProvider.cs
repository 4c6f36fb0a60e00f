/*
 * Supplies the pane toggle buttons for the room templates perspective's views menu, and only for
 * the RoomTemplates module type. All buttons are created once in the constructor, each tied to a
 * pane view model type through the mediator scope and module. The occurrence list button is added
 * only when the user can read equipment, so the menu has six or seven buttons.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Images.ViewModels;
using Desktop.Common.MainViews;
using Desktop.Common.Logs.LogEntries;
using Desktop.Common.Perspective;
using Desktop.Common.Toolbar.Controls;
using Desktop.Common.Property;
using Desktop.Rooms.RDS.Panes;
using Desktop.Rooms.TemplateOccurrences;
using Desktop.Rooms.TemplateUsageList;
using Domain;
using Frontend.Infrastructure.Notification;
using Languages;

namespace Galtenix.Client.MainViews.RoomTemplates
{
    /// <summary>
    /// No export attribute is shown, so instances are created explicitly with the scope, module and
    /// permission to use.
    /// </summary>
    internal class RoomTemplateViewsMenuProvider : IViewsMenuProvider
    {
        /// <summary>
        /// The permission is checked only here, so a later change in equipment rights does not
        /// alter an existing instance's buttons.
        /// </summary>
        public RoomTemplateViewsMenuProvider(Mediator scope, IPerspectiveModule module, IUserPermission permission)
        {
            // The list order is the order in which the buttons appear in the Buttons property.
            var buttons = new List<IToolbarButtonViewModel>();
            // Properties and Log are the only two buttons here that set UseLargeIcon to true.
            buttons.Add(new TogglePaneButtonViewModel<PropertyPanelViewModel>(scope, module, Language.GetLang("LANG_PROPERTIES"))
            {
                Icon = "PropertiesIconBw",
                UseLargeIcon = true,
                ToolTipConstant = "LANG_TOOLTIP_PROPERTIES"
            });

            // This toggles the RDS pane view model shared by rooms and room templates.
            buttons.Add(new TogglePaneButtonViewModel<RoomOrRoomTemplateRdsPaneViewModel>(scope, module, Language.GetLang("LANG_RFP"))
            {
                Icon = "RdsIconBw",
                ToolTipConstant = "LANG_TOOLTIP_RDS",
            });

            // This view model type is written fully qualified rather than imported.
            buttons.Add(new TogglePaneButtonViewModel<Desktop.Common.Files.FilePanelViewModel>(
                scope, module, Language.GetLang("LANG_DOCUMENTS"))
            {
                Icon = "DocumentIconBw",
                UseLargeIcon = false,
                ToolTipConstant = "LANG_TOOLTIP_DOCUMENTS"
            });

            // This button leaves UseLargeIcon unset, so it keeps the button class's default.
            buttons.Add(new TogglePaneButtonViewModel<ImagePaneViewModel>(scope, module,
                Language.GetLang("LANG_PICTURES"))
            {
                Icon = "ImageIconBw",
                ToolTipConstant = "LANG_TOOLTIP_IMAGES"
            });

            // This toggles the pane that lists where the template is used.
            buttons.Add(new TogglePaneButtonViewModel<TemplateUsageListViewModel>(scope, module,
                Language.GetLang("LANG_TEMPLATE_USAGE"))
            {
                Icon = "RoomIconBw",
                UseLargeIcon = false,
                ToolTipConstant = "LANG_TOOLTIP_TEMPLATE_USAGE"
            });

            // Users without equipment read permission get no occurrence list button at all, rather
            // than a disabled one.
            if (permission.EquipmentRights.HasReadPermission())
            {
                // It is placed before the log button, so the log button always comes last.
                buttons.Add(new TogglePaneButtonViewModel<TemplateOccurrenceList>(scope, module,
                    Language.GetLang("LANG_STD_OCCURENCES"))
                {
                    Icon = "OccurrenceInRoomTemplateIconBw",
                    UseLargeIcon = false,
                    ToolTipConstant = "LANG_TOOLTIP_TEMPLATE_OCCURRENCE_LIST"
                });
            }

            // The log button passes the translated LANG_LOG text twice, as two separate arguments.
            buttons.Add(new TogglePaneButtonViewModel<LogWrapperViewModel>(scope, module,
                Language.GetLang("LANG_LOG"), Language.GetLang("LANG_LOG"))
            {
                Icon = "LogIconBw",
                UseLargeIcon = true,
                ToolTipConstant = "LANG_HISTORY"
            });

            // The property is assigned once and is not changed afterwards.
            Buttons = buttons;
        }

        /// <summary>
        /// The property exposes the list built in the constructor.
        /// </summary>
        public IEnumerable<IToolbarButtonViewModel> Buttons { get; }

        /// <summary>
        /// There are no custom groups, and a fresh empty sequence is returned on each read.
        /// </summary>
        public IEnumerable<ICustomButtonGroup> CustomButtonGroups => Enumerable.Empty<ICustomButtonGroup>();

        /// <summary>
        /// This provider is never the default; it is chosen only by module type through
        /// CanProvideFor.
        /// </summary>
        public bool IsDefault => false;


        /// <summary>
        /// The method returns true only for RoomTemplates, so other perspectives fall through to
        /// other providers.
        /// </summary>
        public bool CanProvideFor(ModuleType type)
        {
            return type == ModuleType.RoomTemplates;
        }
    }
}
