/*
 * Builds the permanent Documents ribbon tab. It has a header taken from the language table, one
 * rule that hides the tab when the file panel is not visible, and two button groups. Each button
 * pairs the shared mediator with a command made by the command factory and an icon looked up by
 * group and name. The commands that run are whatever the factory yields for this toolbar's
 * perspective. The constructor only stores its dependencies. The rule list and group list come
 * from the two overrides, which build new lists, rules and commands each time they are called.
 */
using System.Collections.Generic;
using Desktop.Common.Toolbar.Controls;
using Desktop.Common.VisibilityRules;
using IVisibilityRule = Desktop.Common.IVisibilityRule;
using Domain;
using Domain.Services.Files;
using Frontend.WPF.Icons;
using Infrastructure.Data;
using Infrastructure.FileService;
using Torvoza.Galtenix.Language;
using Desktop.Common.Commands;
using Desktop.Common.Files;
using SYVARO.VisibilityRules;

namespace SYVARO.Toolbar.ViewModels.Configuration.Tabs
{
    public class DocumentsTab : ToolbarTabViewModel
    {
        private readonly IFileClassificationService classificationService;
        private readonly IUser currentUser;
        private readonly ISqlExecuter executer;
        private readonly IFileServicePreferences preferences;
        private readonly IProject projectBase;
        /// <summary>
        /// Builds the current generation's commands in the perspective of this toolbar.
        /// </summary>
        private readonly ICommandFactory commandFactory;
        /// <summary>
        /// The one mediator passed both to the visibility rule and to every button constructor in
        /// this tab.
        /// </summary>
        private readonly Desktop.Common.Notification.Mediator scope;

        /// <summary>
        /// Passes only TabType.Permanent to the base, with no focus-behavior argument, unlike
        /// ExportTab and FirmsTab, which also pass TabFocusBehavior.Activate.
        /// </summary>
        public DocumentsTab(Desktop.Common.Notification.Mediator scope,
                            IProject projectBase,
                            IUser currentUser,
                            IFileServicePreferences preferences,
                            ISqlExecuter executer,
                            IFileClassificationService classificationService,
                            ICommandFactory commandFactory)
            : base(TabType.Permanent)
        {
            this.scope = scope;
            this.commandFactory = commandFactory;
            this.projectBase = projectBase;
            this.currentUser = currentUser;
            this.preferences = preferences;
            this.executer = executer;
            this.classificationService = classificationService;

            // The header text is looked up once, here, from the LANG_DOCUMENT key, rather than
            // each time groups are built.
            Header = Language.GetLang("LANG_DOCUMENT");
        }

        /// <summary>
        /// Returns a single tab-level rule bound to the mediator, so the whole tab hides while the
        /// file panel is hidden; every call creates a new list and a new rule object.
        /// </summary>
        protected override IEnumerable<IVisibilityRule> OnBuildRules()
        {
            return new List<IVisibilityRule>
                    {
                        new HideIfFilePanelNotVisibleRule(scope)
                    };
        }

        /// <summary>
        /// Each call creates a new command through the factory for every button, so anything that
        /// keeps the returned groups keeps the commands made at that call.
        /// </summary>
        protected override IEnumerable<IToolbarGroupViewModel> OnBuildGroups()
        {
            // The list is typed to the concrete group class yet returned as IEnumerable of the
            // interface, which the covariance of IEnumerable<T> allows.
            var result = new List<ToolbarGroupViewModel>();

            // The first group holds seven large file buttons from the "file" icon group. Only the
            // link command is customised, through the lambda given to Create, which sets its
            // TitleConstant to LANG_LINK_TO_TYPE. The open and show-details buttons share the
            // FileOpen32 icon and differ only by tooltip and command.
            result.Add(new ToolbarGroupViewModel(new[]
                                                 {
                                                     new ToolbarButtonViewModel(scope, commandFactory.Create<AddArticleFileCommand>(), "file", "FileAdd32")
                                                     {
                                                         // Tooltips are given as LANG_ keys of the kind
                                                         // passed to Language.GetLang, not as resolved text,
                                                         // whereas group headers below are resolved text.
                                                         UseLargeIcon = true,
                                                         ToolTipConstant = "LANG_TOOLTIP_ITEM_ADD_DOCUMENT"
                                                     },
                                                     new ToolbarButtonViewModel(scope, commandFactory.Create<DeleteFileCommand>(), "file", "FileDelete32")
                                                     {
                                                         UseLargeIcon = true,
                                                         ToolTipConstant = "LANG_TOOLTIP_DELETE_DOCUMENT"
                                                     },
                                                     new ToolbarButtonViewModel(scope, commandFactory.Create<LinkFilesToArticlesCommand>(link => link.TitleConstant = "LANG_LINK_TO_TYPE"), "file", "FileLink60")
                                                     {
                                                         UseLargeIcon = true,
                                                         ToolTipConstant = "LANG_TOOLTIP_ITEM_LINK_TO_DOCUMENT"
                                                     },
                                                     new ToolbarButtonViewModel(scope, commandFactory.Create<OpenFileCommand>(), "file", "FileOpen32")
                                                     {
                                                         UseLargeIcon = true,
                                                         ToolTipConstant = "LANG_TOOLTIP_OPEN_DOCUMENT"
                                                     },
                                                     new ToolbarButtonViewModel(scope, commandFactory.Create<DownloadFileCommand>(), "file", "FileDownload32")
                                                     {
                                                         UseLargeIcon = true,
                                                         ToolTipConstant = "LANG_TOOLTIP_DOWNLOAD_DOCUMENTS"
                                                     },
                                                     new ToolbarButtonViewModel(scope, commandFactory.Create<UnlinkFilesCommand>(), "file", "FileUnlink")
                                                     {
                                                         UseLargeIcon = true,
                                                         ToolTipConstant = "LANG_TOOLTIP_UNLINK_FROM_FILE"
                                                     },
                                                     new ToolbarButtonViewModel(scope, commandFactory.Create<OpenFileDialogCommand>(), "file", "FileOpen32")
                                                     {
                                                         UseLargeIcon = true,
                                                         ToolTipConstant = "LANG_TOOLTIP_SHOW_DETAILS"
                                                     }
                                                 },
                                                 0)
                          {
                              // Reuses the LANG_DOCUMENT key of the tab header as this group's
                              // header.
                              Header = Language.GetLang("LANG_DOCUMENT"),
                              LargeImageSource = IconManager.GetFileImage("File32")
                          });

            // The second group holds only the command that switches between icon and list views,
            // drawn from the "common" icon group, under a layout header with a settings image.
            result.Add(new ToolbarGroupViewModel(new[]
                                                 {
                                                     new ToolbarButtonViewModel(scope, commandFactory.Create<SwitchIconsListCommand>(), "common", "WindowList260")
                                                     {
                                                         UseLargeIcon = true,
                                                         ToolTipConstant = "LANG_TOOLTIP_DOCUMENT_SWITCH_VIEW"
                                                     }
                                                 },
                                                 0)
                          {
                              Header = Language.GetLang("LANG_LAYOUT"),
                              LargeImageSource = IconManager.GetCommonImage("Settings32")
                          });

            return result;
        }
    }
}
