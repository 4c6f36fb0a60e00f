/*
 * Builds the Documents toolbar tab. The tab is hidden whenever the perspective module's file panel
 * is not visible. It holds a "document" group of file commands and a "layout" group with a
 * view-switch command. Each button is built from a command created by the shared command factory
 * and bound to the shared Mediator scope. Groups are created when the base class calls
 * OnBuildGroups, and rules when it calls OnBuildRules.
 */
using System.Collections.Generic;
using System.Windows.Threading;
using Desktop.Common;
using Desktop.Common.Commands;
using Desktop.Common.Files;
using Desktop.Common.Toolbar.Controls;
using Frontend.Infrastructure.Notification;
using Languages;

namespace Galtenix.Client.MainViews.Common.Tabs
{
    /// <summary>
    /// Registered as TabType.Documents, the value that the Articles focus rules return when a File
    /// is selected in the file panel.
    /// </summary>
    internal class DocumentsTab : ToolbarTabViewModel
    {
        private readonly ICommandFactory cmdFactory;
        private readonly Desktop.Common.MainViews.IPerspectiveModule module;
        /// <summary>
        /// Passed to every button, so all of them raise and receive notifications through the same
        /// mediator.
        /// </summary>
        private readonly Mediator scope;

        /// <summary>
        /// TabFocusBehavior.KeepCurrent is passed to the base class together with the tab type; the
        /// header text comes from the language table at construction time.
        /// </summary>
        public DocumentsTab(Mediator scope, ICommandFactory cmdFactory, Desktop.Common.MainViews.IPerspectiveModule module) : base(TabType.Documents, TabFocusBehavior.KeepCurrent)
        {
            this.scope = scope;
            this.cmdFactory = cmdFactory;
            this.module = module;
            Header = Language.GetLang("LANG_DOCUMENTS");
        }

        #region VulcanRibbonElementViewModel

        /// <summary>
        /// The module is handed to the rule, which ties the tab's visibility to the file panel of
        /// this perspective module.
        /// </summary>
        protected override IEnumerable<IVisibilityRule> OnBuildRules()
        {
            return new List<IVisibilityRule> { new HideIfFilePanelNotVisibleRule(module) };
        }

        #endregion

        #region VulcanRibbonTabViewModel

        /// <summary>
        /// Buttons appear in array order and groups in list order. The first name passed to each
        /// button is its main icon and the second is an overlay-style icon. The open and details
        /// buttons pass an empty second name.
        /// </summary>
        protected override IEnumerable<IToolbarGroupViewModel> OnBuildGroups()
        {
            var groups = new List<ToolbarGroupViewModel>();

			// The tooltip is given as a language constant name, not as translated text, unlike the
			// group Header, which is translated here.
			groups.Add(new ToolbarGroupViewModel(new[]
                {
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<AddGenericFileCommand>(), "DocumentIcon", "AddIcon")
                    {
                        UseLargeIcon = true,
                        ToolTipConstant = "LANG_TOOLTIP_ITEM_ADD_DOCUMENT"
                    },
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<DeleteFileCommand>(), "DocumentIcon", "RemovePermanentlyIcon")
                    {
                        UseLargeIcon = true,
                        ToolTipConstant = "LANG_TOOLTIP_DELETE_DOCUMENT"
                    },
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<LinkFilesToGenericCommand>(), "DocumentIcon", "LinkIcon")
                    {
                        UseLargeIcon = true,
                        ToolTipConstant = "LANG_TOOLTIP_ITEM_LINK_TO_DOCUMENT"
                    },
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<OpenFileCommand>(), "DocumentIcon", "")
                    {
                        UseLargeIcon = true,
                        ToolTipConstant = "LANG_TOOLTIP_OPEN_DOCUMENT"
                    },
					new ToolbarButtonViewModel(scope, cmdFactory.Create<DownloadFileCommand>(), "DocumentIcon", "DownIcon")
					{
						UseLargeIcon = true,
						ToolTipConstant = "LANG_TOOLTIP_DOWNLOAD_DOCUMENTS"
					},
					new ToolbarButtonViewModel(scope, cmdFactory.Create<UnlinkFilesCommand>(), "DocumentIcon", "UnlinkIcon")
                    {
                        UseLargeIcon = true,
                        ToolTipConstant = "LANG_TOOLTIP_UNLINK_FROM_FILE"
                    },
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<ReplaceFileWithContextCommand>(), "DocumentIcon", "SwapIcon")
                    {
                        UseLargeIcon = true,
                        ToolTipConstant = "LANG_TOOLTIP_REPLACE_DOCUMENT"
                    },
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<OpenFileDialogCommand>(), "PropertiesIcon", "")
                    {
                        UseLargeIcon = true,
                        ToolTipConstant = "LANG_TOOLTIP_SHOW_DETAILS"
                    },
                }, 0)
            {
                Header = Language.GetLang("LANG_DOCUMENT"),
                IconName = "DocumentIconBw"
            });

            // A separate group holding only the icons/list switch, headed "layout".
            groups.Add(new ToolbarGroupViewModel(new[]
            {
                new ToolbarButtonViewModel(scope, cmdFactory.Create<SwitchIconsListCommand>(), "ShowIconsIcon", "")
                {
                    UseLargeIcon = true,
                    ToolTipConstant = "LANG_TOOLTIP_DOCUMENT_SWITCH_VIEW"
                }
            }, 0)
            {
                Header = Language.GetLang("LANG_LAYOUT"),
                IconName = "LayoutIconBw"
            });

            // Two groups, the document group first.
            return groups;
        }

        #endregion
    }
}
