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
using Infrastructure.Framework.Configuration;
using Ninject;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
using SYVARO.VisibilityRules;

namespace SYVARO.Toolbar.ViewModels.Configuration.Tabs
{
    /// <summary>
    /// Ribbon tab for item pictures. Its rules show it only while the images view is visible.
    /// </summary>
    public class ImagesTab : ToolbarTabViewModel
    {
        private readonly IUserPermission currentUser;
        private readonly Desktop.Common.Notification.Mediator scope;
        private readonly IMessageBoxService messageBoxService;

        /// <summary>
        /// The constructor takes no ISqlExecuter. Each command that needs one creates its own new
        /// SqlExecuter while the groups are built.
        /// </summary>
        public ImagesTab(Desktop.Common.Notification.Mediator scope,  IMessageBoxService messageBoxService, IUserPermission currentUser)
            : base(TabType.Image)
        {
            this.scope = scope;
            this.messageBoxService = messageBoxService;
            this.currentUser = currentUser;
            Header = Language.GetLang("LANG_PICTURES");
        }

        /// <summary>
        /// Removing this rule would leave the picture tab visible even when no images are shown.
        /// </summary>
        protected override IEnumerable<IVisibilityRule> OnBuildRules()
        {
            return new List<IVisibilityRule>
                    {
                        new HideIfImagesNotVisibleRule(scope)
                    };
        }

        protected override IEnumerable<IToolbarGroupViewModel> OnBuildGroups()
        {
            var result = new List<ToolbarGroupViewModel>();
            // The image commands are the desktop's (raised in their own perspective scope), built as
            // the desktop builds them.
            var commands = Configure.Instance.Container.Get<ICommandFactory>();

            // There is one unnamed group with no header or large image, unlike the groups in the
            // other tabs.
            result.Add(new ToolbarGroupViewModel(new[]
                                                 {
                                                     new ToolbarButtonViewModel(scope, commands.Create<AddImageCommandBase>(), "file", "FileImage60")
                                                     {
                                                         UseLargeIcon = true,
                                                         ToolTipConstant = "LANG_TOOLTIP_IMAGE_ADD_IMAGE_TO_ITEM"
                                                     },
                                                     new ToolbarButtonViewModel(scope, commands.Create<DeleteImageCommand>(), "common", "RemoveCircle")
                                                     {
                                                         UseLargeIcon = true,
                                                         ToolTipConstant = "LANG_TOOLTIP_IMAGE_DELETE_IMAGE"
                                                     },
                                                     new ToolbarButtonViewModel(scope, commands.Create<DownloadImageCommand>(), "common", "CloudDownload")
                                                     {
                                                         UseLargeIcon = true,
                                                         ToolTipConstant = "LANG_TOOLTIP_IMAGE_DOWNLOAD"
                                                     },
                                                     new ToolbarButtonViewModel(scope, commands.Create<MoveUpImageCommand>(), "common", "ArrowUp")
                                                     {
                                                         UseLargeIcon = true,
                                                         ToolTipConstant = "LANG_TOOLTIP_IMAGE_UP"
                                                     },
                                                     new ToolbarButtonViewModel(scope, commands.Create<MoveDownImageCommand>(), "common", "ArrowDown")
                                                     {
                                                         UseLargeIcon = true,
                                                         ToolTipConstant = "LANG_TOOLTIP_IMAGE_DOWN"
                                                     },
                                                     new ToolbarButtonViewModel(scope, commands.Create<RotateImageCommand>(), "common", "Redo")
                                                     {
                                                         UseLargeIcon = true,
                                                         ToolTipConstant = "LANG_TOOLTIP_IMAGE_ROTATE"
                                                     },
                                                     new ToolbarButtonViewModel(scope, new CopyCommand(scope), "common", "Copy32")
                                                     {
                                                         UseLargeIcon = true,
                                                         ToolTipConstant = "LANG_TOOLTIP_IMAGE_COPY"
                                                     },
                                                     new ToolbarButtonViewModel(scope, commands.Create<ShowFullSizeImageCommand>(), "common", "Expand")
                                                     {
                                                         UseLargeIcon = true,
                                                         ToolTipConstant = "LANG_TOOLTIP_IMAGE_VIEW_IMAGE_FULLSCREEN"
                                                     }
                                                 }));

            return result;
        }
    }
}
