/*
 * Builds the Images toolbar tab. The tab is hidden while the perspective module's images panel is
 * not visible. It holds a single group of image commands: add, delete, download, reorder, rotate,
 * copy and full-size view. Each command comes from the shared command factory and each button is
 * bound to the shared Mediator scope.
 */
using System.Collections.Generic;
using Desktop.Common;
using Desktop.Common.Commands;
using Desktop.Common.Images.Commands;
using Desktop.Common.MainViews;
using Desktop.Common.Toolbar.Controls;
using Frontend.Infrastructure.Notification;
using Languages;

namespace Galtenix.Client.MainViews.Common.Tabs
{
    /// <summary>
    /// Registered as TabType.Images, which the Articles focus rules return for an Image selected in
    /// ImagePaneViewModel.
    /// </summary>
    internal class ImagesTab : ToolbarTabViewModel
    {
        private readonly ICommandFactory cmdFactory;
        private readonly IPerspectiveModule module;
        private readonly Mediator scope;

        /// <summary>
        /// Same construction pattern as DocumentsTab: shared mediator, command factory, KeepCurrent
        /// focus behaviour and a translated header.
        /// </summary>
        public ImagesTab(Mediator scope, ICommandFactory cmdFactory, IPerspectiveModule module) : base(TabType.Images, TabFocusBehavior.KeepCurrent)
        {
            this.scope = scope;
            this.cmdFactory = cmdFactory;
            this.module = module;
            Header = Language.GetLang("LANG_PICTURES");
        }

        #region VulcanRibbonElementViewModel

        /// <summary>
        /// Visibility depends on the images panel of the given module, not on user rights.
        /// </summary>
        protected override IEnumerable<IVisibilityRule> OnBuildRules()
        {
            return new List<IVisibilityRule> { new HideIfImagesPanelNotVisibleRule(module) };
        }

        #endregion

        #region VulcanRibbonTabViewModel

        /// <summary>
        /// The move-up and move-down buttons share the ImageIcon main icon and differ only in their
        /// arrow icon. Full-size view uses ExpandIcon with no second icon.
        /// </summary>
        protected override IEnumerable<IToolbarGroupViewModel> OnBuildGroups()
        {
            var groups = new List<ToolbarGroupViewModel>();

            // The group's second constructor argument is 0 here.
            groups.Add(new ToolbarGroupViewModel(new[]
                {
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<AddImageCommandBase>(), "ImageIcon", "AddIcon")
                    {
                        UseLargeIcon = true,
                        ToolTipConstant = "LANG_TOOLTIP_IMAGE_ADD_IMAGE_TO_ITEM"
                    },
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<DeleteImageCommand>(), "ImageIcon", "RemovePermanentlyIcon")
                    {
                        UseLargeIcon = true,
                        ToolTipConstant = "LANG_TOOLTIP_IMAGE_DELETE_IMAGE"
                    },
					new ToolbarButtonViewModel(scope, cmdFactory.Create<DownloadImageCommand>(), "ImageIcon", "ExportIcon")
					{
						UseLargeIcon = true,
						ToolTipConstant = "LANG_TOOLTIP_IMAGE_DOWNLOAD"
					},
					new ToolbarButtonViewModel(scope, cmdFactory.Create<MoveUpImageCommand>(), "ImageIcon", "UpIcon")
                    {
                        UseLargeIcon = true,
                        ToolTipConstant = "LANG_TOOLTIP_IMAGE_UP"
                    },
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<MoveDownImageCommand>(), "ImageIcon", "DownIcon")
                    {
                        UseLargeIcon = true,
                        ToolTipConstant = "LANG_TOOLTIP_IMAGE_DOWN"
                    },
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<RotateImageCommand>(), "ImageIcon", "RotateClockWiseIcon")
                    {
                        UseLargeIcon = true,
                        ToolTipConstant = "LANG_TOOLTIP_IMAGE_ROTATE"
                    },
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<CopyImageCommand>(), "ImageIcon", "CopyIcon")
                    {
                        UseLargeIcon = true,
                        ToolTipConstant = "LANG_TOOLTIP_IMAGE_COPY"
                    },
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<ShowFullSizeImageCommand>(), "ExpandIcon", "")
                    {
                        UseLargeIcon = true,
                        ToolTipConstant = "LANG_TOOLTIP_IMAGE_VIEW_IMAGE_FULLSCREEN"
                    },
                }, 0)
            {
                // The tab header uses LANG_PICTURES while this group header uses LANG_IMAGES.
                Header = Language.GetLang("LANG_IMAGES"),
                IconName = "ImageIconBw"
            });
            
            // Exactly one group is returned.
            return groups;
        }

        #endregion
    }
}
