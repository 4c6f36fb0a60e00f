/*
 * Builds the documents ribbon tab from three groups: file classification management, project
 * document actions and a layout switch. Each button pairs the shared Mediator scope with a command
 * created by the command factory, a main icon, an optional overlay icon and a tooltip localisation
 * key. The classification group carries a visibility rule built from the injected user permission,
 * so it hides for users who are not administrators. The other two groups carry no rules of their
 * own. Groups and buttons are rebuilt on each OnBuildGroups call.
 */
using Desktop.Common;
using Desktop.Common.Commands;
using Desktop.Common.FileClassifications.Commands;
using Desktop.Common.Files;
using Desktop.Common.Toolbar.Controls;
using Domain;
using Frontend.Infrastructure.Notification;
using Languages;
using System.Collections.Generic;

namespace Galtenix.Client.MainViews.Documents
{
    class DocumentPerspectiveDocumentsTab : ToolbarTabViewModel
    {
        private readonly ICommandFactory cmdFactory;
        private readonly IUserPermission currentUser;
        private readonly Mediator scope;

        /// <summary>
        /// currentUser is used only to build the administrator visibility rule for the
        /// classification group.
        /// </summary>
        public DocumentPerspectiveDocumentsTab(Mediator scope, IUserPermission currentUser, ICommandFactory cmdFactory) : 
            base(TabType.Documents, TabFocusBehavior.OwnTab)
        { 
            this.scope = scope;
            this.currentUser = currentUser;
            this.cmdFactory = cmdFactory;
            Header = Language.GetLang("LANG_DOCUMENTS");
        }

        /// <summary>
        /// The file classifications (for administrators), the project's documents and the layout.
        /// </summary>
        protected override IEnumerable<IToolbarGroupViewModel> OnBuildGroups()
        {
            // Groups are returned in list order: classifications, then documents, then layout.
            return new List<ToolbarGroupViewModel>
            {
                new ToolbarGroupViewModel(new[]
                {
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<CreateFileClassificationCommand>(), "ClassificationIcon", "AddIcon")
                    {
                        // Only the create button sets UseLargeIcon in this group; delete and the
                        // two move buttons leave it unset.
                        UseLargeIcon = true,
                        ToolTipConstant = "LANG_TOOLTIP_NEW_DOCUMENT_CLASSIFICATION"
                    },
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<DeleteFileClassificationCommand>(), "ClassificationIcon", "RemovePermanentlyIcon")
                    {
                        ToolTipConstant = "LANG_TOOLTIP_DELETE_DOCUMENT_CLASSIFICATION"
                    },
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<MoveFileClassificationPositionUpCommand>(), "ClassificationIcon", "UpIcon")
                    {
                        ToolTipConstant = "LANG_TOOLTIP_MOVE_DOCUMENT_CLASSIFICATION_UP"
                    },
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<MoveFileClassificationPositionDownCommand>(), "ClassificationIcon", "DownIcon")
                    {
                        ToolTipConstant = "LANG_TOOLTIP_MOVE_DOCUMENT_CLASSIFICATION_DOWN"
                    }
                }, 2, new Desktop.Common.VisibilityRules.VisibilityRules(new IVisibilityRule[] { new HideIfNotAdminUserRule(currentUser) }))
                {
                    // The constructor arguments after the buttons are the literal 2 and a rule set
                    // holding HideIfNotAdminUserRule over the current user. The other two groups
                    // pass neither, so they have no group-level visibility rule.
                    Header = Language.GetLang("LANG_FILE_CLASSIFICATIONS"),
                    IconName = "ClassificationIconBw"
                },
                new ToolbarGroupViewModel(new[]
                {
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<AddFileAndLinkToCommand>(), "DocumentIcon", "AddIcon")
                    {
                        // All four document buttons use large icons. The open button is the only
                        // one without an overlay icon.
                        UseLargeIcon = true,
                        ToolTipConstant = "LANG_TOOLTIP_ADD_PROJECT_DOCUMENT"
                    },
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<DeleteFileCommand>(), "DocumentIcon", "RemovePermanentlyIcon")
                    {
                        UseLargeIcon = true,
                        ToolTipConstant = "LANG_TOOLTIP_DELETE_DOCUMENT"
                    },
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<OpenFileCommand>(), "DocumentIcon")
                    {
                        UseLargeIcon = true,
                        ToolTipConstant = "LANG_TOOLTIP_OPEN_DOCUMENT"
                    },
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<DownloadFileCommand>(), "DocumentIcon", "DownIcon")
                    {
                        UseLargeIcon = true,
                        ToolTipConstant = "LANG_TOOLTIP_DOWNLOAD_DOCUMENTS"
                    }
                })
                {
                    Header = Language.GetLang("LANG_DOCUMENTS"),
                    IconName = "DocumentIconBw"
                },
                new ToolbarGroupViewModel(new[]
                {
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<SwitchIconsListCommand>(), "ShowIconsIcon")
                    {
                        // The single layout control in this tab, drawn large with the
                        // ShowIconsIcon and no overlay.
                        UseLargeIcon = true,
                        ToolTipConstant = "LANG_TOOLTIP_DOCUMENT_SWITCH_VIEW"
                    }
                })
                {
                    Header = Language.GetLang("LANG_LAYOUT"),
                    IconName = "LayoutIconBw"
                }
            };
        }

        /// <summary>
        /// No tab-level rules, so hiding for non-administrators affects only the classification
        /// group, not the tab.
        /// </summary>
        protected override IEnumerable<Desktop.Common.IVisibilityRule> OnBuildRules()
        {
            return new List<Desktop.Common.IVisibilityRule>();
        }
    }
}
