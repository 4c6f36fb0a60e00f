/*
 * Builds the BIM toolbar tab of the rooms perspective from three groups: a file group for IFC
 * models, a 3D viewer group, and a rooms group for synchronizing and matching rooms with the
 * model. The viewer and rooms groups each carry a HideIfNotConnectedToIFCRule on the external data
 * source registry, so they disappear while no model is connected; the file group stays. The file
 * and viewer groups come from internal static builders, so other tabs can build the same groups
 * with their own scope and command factory.
 */
using Desktop.Common;
using System;
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Ifc.AttributeConfigurations;
using Desktop.Common.Toolbar.Controls;
using Galtenix.Client.MainViews.Articles;
using Frontend.Infrastructure.Notification;
using Languages;
using Integration.Concepts.ConnectionStatus;
using Desktop.Common.Events;
using Desktop.Ifc.Commands;

namespace Galtenix.Client.MainViews.Rooms
{
    /// <summary>
    /// Registered as TabType.Bim with MatchModuleAndSet focus behaviour, while the rooms and
    /// equipment tabs use the default behaviour.
    /// </summary>
    public class BimTab : ToolbarTabViewModel
    {
        private readonly Mediator scope;
        /// <summary>
        /// Creates every command on this tab except Open, through Create&lt;T&gt;.
        /// </summary>
        private readonly ICommandFactory cmdFactory;
        private readonly IExternalDataSourceRegistry externalDataSourceRegistry;
        /// <summary>
        /// Lazy, so the recent-files provider is created only when CreateFileGroup reads Value
        /// while the groups are built, not when the tab is constructed.
        /// </summary>
        private readonly Lazy<LastOpenedIfcFilesProvider> lastOpenedIfcFiles;
        private readonly RoomIfcConfigurationsMenuItemProvider roomConfigurationsMenuItemProvider;

        public BimTab(Mediator scope,
                         ICommandFactory cmdFactory,
                         IExternalDataSourceRegistry externalDataSourceRegistry,
                         Lazy<LastOpenedIfcFilesProvider> lastOpenedIfcFiles,
                         RoomIfcConfigurationsMenuItemProvider roomConfigurationsMenuItemProvider)
            : base(TabType.Bim, TabFocusBehavior.MatchModuleAndSet)
        {
            this.scope = scope;
            this.cmdFactory = cmdFactory;
            this.externalDataSourceRegistry = externalDataSourceRegistry;
            this.lastOpenedIfcFiles = lastOpenedIfcFiles;
            this.roomConfigurationsMenuItemProvider = roomConfigurationsMenuItemProvider;
            Header = Language.GetLang("LANG_BIM");
        }

        /// <summary>
        /// The file and viewer groups every BIM tab has, then the rooms' synchronize group, shown
        /// while a model is connected.
        /// </summary>
        protected override IEnumerable<IToolbarGroupViewModel> OnBuildGroups()
        {
            // The viewer group is built first and kept in a variable because the two room-only
            // toggles below are appended to its Buttons. Each CreateViewerGroup call returns a
            // fresh group, so these additions stay on this tab.
            var viewer = CreateViewerGroup(scope, cmdFactory, externalDataSourceRegistry);
            viewer.Buttons.Add(new ToggleRefreshableIconToolbarButtonViewModel(scope, cmdFactory.Create<HighlightRoomsCommand>(), "RoomIcon", "RoomIcon"));
            viewer.Buttons.Add(new ToggleRefreshableIconToolbarButtonViewModel(scope, cmdFactory.Create<ToggleIfcSpaceWireFrameCommand>(), "ModelSpaceIcon", "ModelSpaceIcon"));
            // Group order is file, viewer, rooms. The rooms group needs its own connection rule,
            // because the rule on the viewer group only covers that group.
            return new List<ToolbarGroupViewModel>
            {
                CreateFileGroup(scope, cmdFactory, lastOpenedIfcFiles),
                viewer,
                new ToolbarGroupViewModel(new ToolbarButtonViewModel[]
                {
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<SynchronizeRoomWithIfcCommand>(), "SynchronizeIcon")
                    {
                        // Synchronize is the only large button in the rooms group.
                        UseLargeIcon = true,
                        ToolTipConstant = "LANG_TOOLTIP_SYNCHRONIZE_WITH_MODEL"
                    },
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<RoomMatchResultCommand>(), "ModelRoomIcon", "LinkIcon")
                    {
                        ToolTipConstant = "LANG_TOOLTIP_ROOM_MATCH"
                    },
                    new ToolbarDropdownButtonViewModel(Language.GetLang("LANG_ATTRIBUTE_CONFIGURATIONS"), "AttributeConfigurationIcon", "", scope, roomConfigurationsMenuItemProvider, true)
                }, 0, new Desktop.Common.VisibilityRules.VisibilityRules(new IVisibilityRule[] { new HideIfNotConnectedToIFCRule(externalDataSourceRegistry) }))
                {
                    Header = Language.GetLang("LANG_ROOMS"),
                    IconName = "RoomIconBw"
                }
            };
        }

        /// <summary>
        /// Open (the client's open-IFC-file command, through the event GlobalEventListener handles),
        /// the recently opened files, save, export and close.
        /// </summary>
        internal static ToolbarGroupViewModel CreateFileGroup(Mediator scope, ICommandFactory cmdFactory, Lazy<LastOpenedIfcFilesProvider> lastOpenedIfcFiles)
        {
            // Each call builds new buttons. The Open button wraps a DelegateDesktopCommand with
            // NoPermissionCheck instead of a factory-made command. The group carries no visibility
            // rule, so opening a file is offered even while no model is connected.
            return new ToolbarGroupViewModel(new ToolbarButtonViewModel[]
            {
                new ToolbarButtonViewModel(scope, new DelegateDesktopCommand(scope, Language.GetLang("LANG_OPEN"), () => Messenger.GlobalMessenger.Publish(new OpenIfcFile()), new NoPermissionCheck()), "BimIcon")
                {
                    UseLargeIcon = true
                },
                new ToolbarDropdownButtonViewModel(Language.GetLang("LANG_HISTORY"), "BimIcon", "", scope, lastOpenedIfcFiles.Value, true),
                new ToolbarButtonViewModel(scope, cmdFactory.Create<SaveBimCommand>(), "BimIcon", "DownIcon"),
                new ToolbarButtonViewModel(scope, cmdFactory.Create<ExportIfcCommand>(), "BimIcon", "ExportIcon"),
                new ToolbarButtonViewModel(scope, cmdFactory.Create<CloseIfcFileCommand>(), "BimIcon", "RemoveIcon")
            }, 2)
            {
                Header = Language.GetLang("LANG_FILE"),
                IconName = "BimIconBw"
            };
        }

        /// <summary>
        /// The 3D viewer's buttons, shown while a model is connected; a BIM tab adds its own
        /// highlight buttons.
        /// </summary>
        internal static ToolbarGroupViewModel CreateViewerGroup(Mediator scope, ICommandFactory cmdFactory, IExternalDataSourceRegistry externalDataSourceRegistry)
        {
            // Each call returns a new group with its own HideIfNotConnectedToIFCRule, so a caller
            // can add buttons to it without affecting other tabs.
            return new ToolbarGroupViewModel(new ToolbarButtonViewModel[]
            {
                new ToolbarButtonViewModel(scope, cmdFactory.Create<ZoomInTopCommand>(), "BimIcon", "UpIcon"),
                new ToolbarButtonViewModel(scope, cmdFactory.Create<ZoomInCommand>(), "SearchIcon", "AddIcon"),
                new ToolbarButtonViewModel(scope, cmdFactory.Create<ZoomOutCommand>(), "SearchIcon", "RemoveIcon"),
                new ToolbarButtonViewModel(scope, cmdFactory.Create<ZoomInClipCommand>(), "SearchIcon", "ExpandIcon"),
                new ToggleRefreshableIconToolbarButtonViewModel(scope, cmdFactory.Create<IsolateCommand>(), "BimIcon", "BimIcon"),
                new ToggleRefreshableIconToolbarButtonViewModel(scope, cmdFactory.Create<ToggleIfcSpacesCommand>(), "ModelSpaceIcon", "ModelSpaceIcon"),
                new ToolbarButtonViewModel(scope, cmdFactory.Create<CreateImageFromViewerCommand>(), "ImageIcon", "ExportIcon")
            }, 2, new Desktop.Common.VisibilityRules.VisibilityRules(new IVisibilityRule[] { new HideIfNotConnectedToIFCRule(externalDataSourceRegistry) }))
            {
                Header = Language.GetLang("LANG_VIEWER"),
                IconName = "BimIconBw"
            };
        }

        /// <summary>
        /// Opening a model asks for no permission (as OpenIfcFileCommand).
        /// </summary>
        private sealed class NoPermissionCheck : IStaticPermissionCheck
        {
            /// <summary>
            /// Always true, so the permission check never refuses the Open command.
            /// </summary>
            public bool HasPermission => true;
        }

        /// <summary>
        /// Returns an empty list, so the tab adds no rules of its own; hiding is decided per group.
        /// </summary>
        protected override IEnumerable<IVisibilityRule> OnBuildRules()
        {
            IList<IVisibilityRule> rules = new List<IVisibilityRule>();
            return rules;
        }
    }
}
