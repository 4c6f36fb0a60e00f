/*
 * Defines the main room templates ribbon tab, which is the only one here with default focus
 * behavior. OnBuildGroups combines six groups in a fixed order, each built by its own builder
 * method of this partial class. Every button's command is created through the command factory and
 * runs on the UI thread against the shared mediator scope.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Desktop.Common;
using Desktop.Common.Commands;
using Desktop.Common.Images.Commands;
using Desktop.Common.Logs.Commands;
using Desktop.Common.MainViews;
using Desktop.Common.Toolbar.Controls;
using Desktop.Rooms.Commands;
using Desktop.Rooms.RoomTemplateList;
using Desktop.Rooms.RoomTemplates.Commands;
using Desktop.Rooms.TemplateUsageList;
using Desktop.Rooms.ViewFilter;
using Domain;
using Galtenix.Client.MainViews.Configuration;
using Frontend.Infrastructure.Notification;
using Languages;

namespace Galtenix.Client.MainViews.RoomTemplates
{
    [Export(PerspectiveConfigurationBase.RibbonTab)]
    internal partial class RoomTemplatesTab : ToolbarTabViewModel
    {
        /// <summary>
        /// The scope is passed into every button so that the commands run against it.
        /// </summary>
        private readonly Mediator scope;
        private readonly IUser currentUser;
        private readonly IRdsViewFilterMenuItemProvider rdsViewFilterMenuItemProvider;
        private readonly IPerspectiveModule module;
        private readonly ICommandFactory cmdFactory;

        /// <summary>
        /// The base is given the RoomTemplates tab type, which the focus rules map template and
        /// room entities to.
        /// </summary>
        public RoomTemplatesTab(Mediator scope, IUser currentUser, IRdsViewFilterMenuItemProvider rdsViewFilterMenuItemProvider, IPerspectiveModule module, ICommandFactory cmdFactory)
            : base(TabType.RoomTemplates, TabFocusBehavior.Default)
        {
            this.scope = scope;
            this.currentUser = currentUser;
            this.rdsViewFilterMenuItemProvider = rdsViewFilterMenuItemProvider;
            this.module = module;
            this.cmdFactory = cmdFactory;
            Header = Language.GetLang("LANG_TEMPLATES");
        }

        /// <summary>
        /// The group order is: templates, RDS, search, log, go-to, and copy room data from
        /// template. Changing the order here changes the ribbon layout.
        /// </summary>
        protected override IEnumerable<IToolbarGroupViewModel> OnBuildGroups()
        {
            return new List<ToolbarGroupViewModel>
            {
                BuildRoomTemplateGroup(),
                BuildRdsGroup(),
                BuildSearchGroup(),
                BuildLogGroup(),
                BuildGoToGroup(),
                BuildCopyRoomDataFromTemplate()
            };
        }

        /// <summary>
        /// An empty rule list means this tab adds no visibility rules of its own.
        /// </summary>
        protected override IEnumerable<IVisibilityRule> OnBuildRules()
        {
            return new List<IVisibilityRule>();
        }

        /// <summary>
        /// Builds the room group from the template usage list. Its open command's type arguments
        /// match the Room and usage-list pair in the focus rules.
        /// </summary>
        private ToolbarGroupViewModel BuildGoToGroup()
        {
            return new ToolbarGroupViewModel(new[]
            {
                new ToolbarButtonViewModel(
                    scope, cmdFactory.Create<OpenRoomCommand<Room, TemplateUsageListViewModel>>(),
                    icon: "RoomIcon",
                    canExecuteThread: CanExecuteThread.UiThread)
                {
                    UseLargeIcon = true,
                    ToolTipConstant = "LANG_TOOLTIP_OPEN_ROOM"
                },
                new ToolbarButtonViewModel(
                    scope, cmdFactory.Create<GotoRoomFromRoomTemplateCommand>(),
                    icon: "RoomIcon",
                    overlay: "GotoIcon",
                    canExecuteThread: CanExecuteThread.UiThread)
                {
                    UseLargeIcon = true,
                    ToolTipConstant = "LANG_TOOLTIP_GOTO_ROOM"
                }
            })
            {
                Header = Language.GetLang("LANG_ROOM"),
                IconName = "RoomIconBw"
            };
        }

        /// <summary>
        /// Builds the log group, which holds one large show-log button.
        /// </summary>
        private ToolbarGroupViewModel BuildLogGroup()
        {
            return new ToolbarGroupViewModel(new[]
            {
                new ToolbarButtonViewModel(
                    scope, cmdFactory.Create<ShowLogCommand>(),
                    icon: "LogIcon",
                    canExecuteThread: CanExecuteThread.UiThread)
                {
                    UseLargeIcon = true,
                    ToolTipConstant = "LANG_TOOLTIP_SHOW_LOG"
                }
            })
            {
                Header = Language.GetLang("LANG_LOG"),
                IconName = "LogIconBw"
            };
        }

        /// <summary>
        /// Builds the templates group with eight buttons: open, create, delete, copy, convert, add
        /// image, add file and link files. The first five use large icons and the last three use
        /// small ones.
        /// </summary>
        private ToolbarGroupViewModel BuildRoomTemplateGroup()
        {
            return new ToolbarGroupViewModel(new[]
            {
                new ToolbarButtonViewModel(
                    scope,
                    cmdFactory.Create<OpenRoomCommand<RoomTemplate, RoomTemplateListViewModel>>(),
                    icon: "RoomTemplateIcon",
                    canExecuteThread: CanExecuteThread.UiThread)
                {
                    // This pairs the RoomTemplate entity with the template list view model, the
                    // same pair as the first focus rule.
                    UseLargeIcon = true,
                    ToolTipConstant = "LANG_TOOLTIP_OPEN_ROOM_TEMPLATE"
                },
                new ToolbarButtonViewModel(
                    scope,
                    cmdFactory.Create<CreateRoomTemplateCommand>(),
                    icon: "RoomTemplateIcon",
                    overlay: "AddIcon",
                    canExecuteThread: CanExecuteThread.UiThread)
                {
                    UseLargeIcon = true,
                    ToolTipConstant = "LANG_TOOLTIP_NEW_ROOM_TEMPLATE"
                },
                new ToolbarButtonViewModel(
                    scope, cmdFactory.Create<DeleteRoomTemplateCommand>(),
                    icon: "RoomTemplateIcon",
                    overlay: "RemovePermanentlyIcon", 
                    canExecuteThread: CanExecuteThread.UiThread)
                {
                    UseLargeIcon = true,
                    ToolTipConstant = "LANG_TOOLTIP_DELETE_ROOM_TEMPLATE"
                },
                new ToolbarButtonViewModel(scope, cmdFactory.Create<CopyRoomTemplateCommand>(),
                    icon: "RoomTemplateIcon",
                    overlay: "CopyIcon",
                    canExecuteThread: CanExecuteThread.UiThread)
                {
                    UseLargeIcon = true,
                    ToolTipConstant = "LANG_TOOLTIP_COPY_ROOM_TEMPLATE"
                },
                new ToolbarButtonViewModel(scope, cmdFactory.Create<ConvertRoomTemplateCommand>(),
                    icon: "RoomTemplateIcon",
                    overlay: "SwapIcon",
                    canExecuteThread: CanExecuteThread.UiThread)
                {
                    UseLargeIcon = true
                },
                new ToolbarButtonViewModel(
                    scope,
                    cmdFactory.Create<AddImageForEntityCommand<RoomTemplate>>(),
                    icon: "ImageIcon",
                    overlay: "AddIcon",
                    canExecuteThread: CanExecuteThread.UiThread)
                {
                    UseLargeIcon = false,
                    ToolTipConstant = "LANG_TOOLTIP_IMAGE_ADD_IMAGE_TO_ROOM_TEMPLATE"
                },
                new ToolbarButtonViewModel(
                       scope, cmdFactory.Create<AddRoomTemplateFileCommand>(),
                       icon: "DocumentIcon",
                       overlay: "AddIcon",
                       canExecuteThread: CanExecuteThread.UiThread) 
                    {
                        UseLargeIcon = false
                    },
                new ToolbarButtonViewModel(
                    scope, cmdFactory.Create<LinkFilesToRoomTemplatesCommand>(),
                       icon: "DocumentIcon",
                       overlay: "LinkIcon",
                       canExecuteThread: CanExecuteThread.UiThread)
                {
                    UseLargeIcon = false
                }
            })
            {
                // The convert, add-file and link-files buttons set no tooltip constant.
                Header = Language.GetLang("LANG_STANDARD_ROOM"),
                IconName = "RoomTemplateIconBw"
            };
        }
    }
}
