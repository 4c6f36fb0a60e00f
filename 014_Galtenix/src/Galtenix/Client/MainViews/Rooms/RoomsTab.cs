/*
 * Builds the rooms tab of the rooms perspective. It covers creating rooms plainly or from
 * templates, switching templates, merging and renaming rooms, showing deleted rooms, adding and
 * linking room level files and filtering by depth, RDS view filters, derived values and integrity
 * checks, and showing the selected room in Revit or ArchiCAD. Only the two CAD buttons carry
 * visibility rules, and those rules are tied to the scope's Room selection.
 */
using Desktop.Common;
using System.Collections.Generic;
using Desktop.Common.Toolbar.Controls;
using Desktop.Rooms.ViewFilter;
using Frontend.Infrastructure.Notification;
using Desktop.Common.Commands;
using Domain;
using Desktop.Common.MainViews;
using Desktop.Rooms.Area.RoomLevels;
using Languages;
using Desktop.Common.Focus;
using Desktop.Common.Wcf;
using Desktop.Common.Rds;
using Desktop.Rooms.Commands;
using Desktop.Rooms.RDS.Commands;

namespace Galtenix.Client.MainViews.Rooms
{
    internal class RoomsTab : ToolbarTabViewModel
    {
        /// <summary>
        /// The Mediator scope shared by every button; the CAD rules also subscribe to its Room
        /// selection.
        /// </summary>
        private readonly Mediator scope;
        private readonly IUser user;
		private readonly IDbToArchiCadWcfClient wcfClientAc;
		private readonly IDbToRevitWcfClient wcfClient;
        private readonly IPerspectiveModule perspectiveModule;
        private readonly ICommandFactory cmdFactory;
        /// <summary>
        /// Feeds the RDS view filter dropdown.
        /// </summary>
        private readonly IRdsViewFilterMenuItemProvider rdsViewFilterMenuItemProvider;
		/// <summary>
		/// Feeds the depth filter dropdown in the room level group.
		/// </summary>
		private readonly DepthFilterMenuItemProvider depthFilterMenuItemProvider;

        /// <summary>
        /// Registered as TabType.Rooms, the tab RoomPerspectiveFocusRules picks for a Room focused
        /// in RoomListViewModel, with the default focus behaviour.
        /// </summary>
        public RoomsTab(Mediator scope,
						IUser user,
                        IDbToArchiCadWcfClient wcfClientAc,
						IDbToRevitWcfClient wcfClient,
						IPerspectiveModule perspectiveModule,
						ICommandFactory cmdFactory,
                        IRdsViewFilterMenuItemProvider rdsViewFilterMenuItemProvider,
						DepthFilterMenuItemProvider depthFilterMenuItemProvider)
            : base(TabType.Rooms, TabFocusBehavior.Default)
        {
            this.scope = scope;
            this.user = user;
			this.wcfClientAc = wcfClientAc;
			this.wcfClient = wcfClient;
            this.perspectiveModule = perspectiveModule;
            this.cmdFactory = cmdFactory;
            this.rdsViewFilterMenuItemProvider = rdsViewFilterMenuItemProvider;
			this.depthFilterMenuItemProvider = depthFilterMenuItemProvider;
            Header = Language.GetLang("LANG_ROOMS");
        }

        /// <summary>
        /// The room, room level, RDS and CAD groups, left to right.
        /// </summary>
        protected override IEnumerable<IToolbarGroupViewModel> OnBuildGroups()
        {
            // Each call makes new groups and buttons and, for the CAD group, new rules and
            // subscriptions.
            return new List<ToolbarGroupViewModel>
            {
                new ToolbarGroupViewModel(new ToolbarButtonViewModel[]
                {
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<CreateRoomSimpleCommand>(), "RoomIcon", "AddIcon")
                    {
                        // Creating a room plainly and creating it from a template are the two
                        // large buttons of the room group.
                        UseLargeIcon = true
                    },
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<CreateRoomFromTemplateCommand>(), "RoomIcon", "FromTemplateIcon")
                    {
                        UseLargeIcon = true
                    },
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<SwitchTemplateCommand>(), "RoomIcon", "SwapIcon"),
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<MergeRoomCommand>(), "RoomIcon", "MoveIcon"),
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<OpenRoomNameEditorDialogCommand>(), "RoomIcon", "EditOverlayIcon"),
                    new ToggleRefreshableIconToolbarButtonViewModel(scope, cmdFactory.Create<ToggleShowHideDeletedRoomsCommand>(), "UndeleteIcon", "UndeleteIcon")
                }, 2)
                {
                    Header = Language.GetLang("LANG_ROOM"),
                    IconName = "RoomIconBw"
                },
                new ToolbarGroupViewModel(new ToolbarButtonViewModel[]
                {
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<AddRoomLevelFileCommand>(), "DocumentIcon", "AddIcon"),
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<LinkFilesToRoomLevelsCommand>(), "DocumentIcon", "LinkIcon"),
                    new ToolbarDropdownButtonViewModel(Language.GetLang("LANG_ROOM_LEVEL"), "RoomIcon", "FilterIcon", scope, depthFilterMenuItemProvider, true)
                })
                {
                    Header = Language.GetLang("LANG_ROOM_LEVEL"),
                    IconName = "RoomIconBw"
                },
                new ToolbarGroupViewModel(new ToolbarButtonViewModel[]
                {
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<OpenRdsForRoomInRoomListCommand>(), "RdsIcon")
                    {
                        // The RDS group opens with this large button, followed by the view filter
                        // dropdown, filter editing, derived values, the over- and under-specified
                        // integrity checks, and the integrity rule dialog.
                        UseLargeIcon = true,
                        ToolTipConstant = "LANG_TOOLTIP_RDS"
                    },
                    new ToolbarDropdownButtonViewModel(Language.GetLang("LANG_VIEW_FILTER"), "RdsIcon", "FilterIcon", scope, rdsViewFilterMenuItemProvider, true),
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<EditRoomGroupTypeRdsViewFilterCommand>(), "RdsIcon", "EditOverlayIcon"),
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<ShowRdsDerivedValuesCommand>(), "RdsIcon", "DerivedIcon"),
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<CheckForOverSpecifiedIntegrityRulesCommand>(), "RdsIcon", "UpIcon"),
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<CheckForUnderSpecifiedIntegrityRulesCommand>(), "RdsIcon", "DownIcon"),
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<OpenRdsIntegrityRuleDialogCommand>(), "RdsIcon", "SettingsIcon")
                }, 2)
                {
                    Header = Language.GetLang("LANG_RFP"),
                    IconName = "RdsIconBw"
                },
                new ToolbarGroupViewModel(new[]
                {
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<ShowRoomInRevitCommand>(), "RevitIcon")
                    {
                        // The Revit button hides through HideIfRevitNotOpenRule on the Revit
                        // client, subscribed to the Room selection Changed.After event; the
                        // ArchiCAD button below does the same with its own client.
                        VisibilityRules = new Desktop.Common.VisibilityRules.VisibilityRules(new IVisibilityRule[] { new HideIfRevitNotOpenRule(wcfClient).SubscribeTo(scope.For<Room>().Selection.Changed.After) })
                    },
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<ShowRoomInArchiCADCommand>(), "ArchicadIcon")
                    {
                        VisibilityRules = new Desktop.Common.VisibilityRules.VisibilityRules(new IVisibilityRule[] { new HideIfArchiCADNotOpenRule(wcfClientAc).SubscribeTo(scope.For<Room>().Selection.Changed.After) })
                    }
                })
                {
                    // The group itself carries no visibility rule; only its buttons hide.
                    Header = Language.GetLang("LANG_MODEL"),
                    IconName = "RoomIconBw"
                }
            };
        }

        /// <summary>
        /// Returns an empty list, so the tab itself adds no rules.
        /// </summary>
        protected override IEnumerable<IVisibilityRule> OnBuildRules()
        {
            IList<IVisibilityRule> rules = new List<IVisibilityRule>();
            return rules;
        }
    }
}
