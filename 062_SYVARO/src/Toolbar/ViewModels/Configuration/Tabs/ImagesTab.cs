/*
 * Builds the Pictures tab of TabType.Image, with one rule that hides it when images are not
 * visible and a single group of eight large buttons. The buttons add, delete, download, move up,
 * move down, rotate, copy and show an image full size. Seven of the commands come from the command
 * factory; the copy command is built directly from the mediator. The rule and every button share
 * the same mediator. Unlike groups in the other tabs, this group gets neither a header nor a large
 * image.
 */
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.Images.Commands;
using Desktop.Common.Toolbar.Controls;
using Desktop.Common.VisibilityRules;
using IVisibilityRule = Desktop.Common.IVisibilityRule;
using Domain;
using Domain.Services.Images;
using Frontend.WPF.Icons;
using Frontend.WPF.Services;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
using SYVARO.VisibilityRules;

namespace SYVARO.Toolbar.ViewModels.Configuration.Tabs
{
    public class ImagesTab : ToolbarTabViewModel
    {
        private readonly IUserPermission currentUser;
        /// <summary>
        /// Builds the current generation's commands in the perspective of this toolbar.
        /// </summary>
        private readonly ICommandFactory commandFactory;
        /// <summary>
        /// The one mediator given to the visibility rule, to every button and to the copy command.
        /// </summary>
        private readonly Desktop.Common.Notification.Mediator scope;
        private readonly IMessageBoxService messageBoxService;

        /// <summary>
        /// The constructor takes no ISqlExecuter; the image commands come from the command factory
        /// while the groups are built.
        /// </summary>
        public ImagesTab(Desktop.Common.Notification.Mediator scope,  IMessageBoxService messageBoxService, IUserPermission currentUser, ICommandFactory commandFactory)
            : base(TabType.Image)
        {
            this.scope = scope;
            this.commandFactory = commandFactory;
            this.messageBoxService = messageBoxService;
            this.currentUser = currentUser;
            // The header is resolved once, at construction, from LANG_PICTURES.
            Header = Language.GetLang("LANG_PICTURES");
        }

        /// <summary>
        /// Returns a single rule bound to the mediator that hides the whole tab while images are
        /// not visible; each call creates a new list and rule.
        /// </summary>
        protected override IEnumerable<IVisibilityRule> OnBuildRules()
        {
            return new List<IVisibilityRule>
                    {
                        new HideIfImagesNotVisibleRule(scope)
                    };
        }

        /// <summary>
        /// Every call creates new command objects for all eight buttons.
        /// </summary>
        protected override IEnumerable<IToolbarGroupViewModel> OnBuildGroups()
        {
            var result = new List<ToolbarGroupViewModel>();

            // The group is built from the button array alone: no header, large image or numeric
            // argument. The factory is asked for AddImageCommandBase itself, so the object that
            // runs for the add button is whatever the factory yields for that type. The copy
            // button is the only one whose command is constructed here instead.
            result.Add(new ToolbarGroupViewModel(new[]
                                                 {
                                                     new ToolbarButtonViewModel(scope, commandFactory.Create<AddImageCommandBase>(), "file", "FileImage60")
                                                     {
                                                         // The add button takes its icon from the "file"
                                                         // group; the other seven use the "common" group,
                                                         // with move up and move down as separate commands
                                                         // rather than one parameterised command.
                                                         UseLargeIcon = true,
                                                         ToolTipConstant = "LANG_TOOLTIP_IMAGE_ADD_IMAGE_TO_ITEM"
                                                     },
                                                     new ToolbarButtonViewModel(scope, commandFactory.Create<DeleteImageCommand>(), "common", "RemoveCircle")
                                                     {
                                                         UseLargeIcon = true,
                                                         ToolTipConstant = "LANG_TOOLTIP_IMAGE_DELETE_IMAGE"
                                                     },
                                                     new ToolbarButtonViewModel(scope, commandFactory.Create<DownloadImageCommand>(), "common", "CloudDownload")
                                                     {
                                                         UseLargeIcon = true,
                                                         ToolTipConstant = "LANG_TOOLTIP_IMAGE_DOWNLOAD"
                                                     },
                                                     new ToolbarButtonViewModel(scope, commandFactory.Create<MoveUpImageCommand>(), "common", "ArrowUp")
                                                     {
                                                         UseLargeIcon = true,
                                                         ToolTipConstant = "LANG_TOOLTIP_IMAGE_UP"
                                                     },
                                                     new ToolbarButtonViewModel(scope, commandFactory.Create<MoveDownImageCommand>(), "common", "ArrowDown")
                                                     {
                                                         UseLargeIcon = true,
                                                         ToolTipConstant = "LANG_TOOLTIP_IMAGE_DOWN"
                                                     },
                                                     new ToolbarButtonViewModel(scope, commandFactory.Create<RotateImageCommand>(), "common", "Redo")
                                                     {
                                                         UseLargeIcon = true,
                                                         ToolTipConstant = "LANG_TOOLTIP_IMAGE_ROTATE"
                                                     },
                                                     new ToolbarButtonViewModel(scope, new CopyCommand(scope), "common", "Copy32")
                                                     {
                                                         UseLargeIcon = true,
                                                         ToolTipConstant = "LANG_TOOLTIP_IMAGE_COPY"
                                                     },
                                                     new ToolbarButtonViewModel(scope, commandFactory.Create<ShowFullSizeImageCommand>(), "common", "Expand")
                                                     {
                                                         UseLargeIcon = true,
                                                         ToolTipConstant = "LANG_TOOLTIP_IMAGE_VIEW_IMAGE_FULLSCREEN"
                                                     }
                                                 }));

            return result;
        }
    }
}
