/*
 * Builds the documents ribbon for one perspective. BuildMenu returns a list holding a single Files
 * tab with three button groups: file classifications, documents and layout. Each button pairs the
 * shared scope mediator with a command made by the injected command factory, plus two strings
 * naming its icon group and icon. Only the classification group carries a visibility rule, and
 * that rule is built from the current user, so this group is shown or hidden per user. Nothing is
 * cached, and each BuildMenu call yields new tab, group, button and command objects.
 */
using System.Collections.Generic;
using Desktop.Common.FileClassifications.Commands;
using Desktop.Common.Files;

namespace SYVARO.Toolbar.ViewModels.Configuration
{
    using Desktop.Common.Commands;
    using Desktop.Common.Focus;
    using Desktop.Common.Notification;
    using Desktop.Common.Toolbar;
    using Desktop.Common.Toolbar.Controls;
    using Domain;
    using Domain.Services.Files;
    using Frontend.WPF.Icons;
    using Infrastructure.Data;
    using Infrastructure.FileService;
    using Torvoza.Galtenix.Language;
    using VisibilityRules = Desktop.Common.VisibilityRules.VisibilityRules;

    /// <summary>
    /// Implements IToolbarConfiguration, so callers get this perspective's tabs only through
    /// BuildMenu; beyond the injected references the class keeps no state.
    /// </summary>
    public class DocumentPerspectiveToolbarConfiguration : IToolbarConfiguration
    {
        private readonly IFileClassificationService classificationService;

        /// <summary>
        /// Passed to the HideIfNotAdminUserRule on the classification group, which is the only
        /// place BuildMenu reads it.
        /// </summary>
        private readonly IUser currentUser;

        private readonly ISqlExecuter executer;

        private readonly IFileServicePreferences preferences;

        private readonly IProject project;

        /// <summary>
        /// Builds the current generation's commands in the perspective of this toolbar.
        /// </summary>
        private readonly ICommandFactory commandFactory;
        /// <summary>
        /// Mediator handed to every button built in BuildMenu, so all buttons in the tab share this
        /// one instance.
        /// </summary>
        private readonly Mediator scope;

        /// <summary>
        /// All dependencies are stored as given and used only when BuildMenu runs. Each call to
        /// BuildMenu builds new command instances (the desktop's, from its command factory).
        /// </summary>
        public DocumentPerspectiveToolbarConfiguration(
            Mediator scope,
            IUser currentUser,
            IFileServicePreferences preferences,
            ISqlExecuter executer,
            IProject project,
            IFileClassificationService classificationService,
            ICommandFactory commandFactory)
        {
            // Only assignments; no argument is checked for null, so a null dependency shows up
            // later, when BuildMenu uses it (commandFactory, for example, fails on its first
            // Create call).
            this.scope = scope;
            this.commandFactory = commandFactory;
            this.currentUser = currentUser;
            this.preferences = preferences;
            this.executer = executer;
            this.project = project;
            this.classificationService = classificationService;
        }

        /// <summary>
        /// Returns a new List with exactly one tab. Because it is a filled list and not a lazy
        /// sequence, callers can enumerate it more than once without rebuilding the buttons.
        /// </summary>
        public IEnumerable<ToolbarTabViewModel> BuildMenu()
        {
            var menus = new List<ToolbarTabViewModel>();

            // One tab of TabType.Files with manual focus behaviour; its groups appear in array
            // order: classifications, documents, layout.
            menus.Add(new ToolbarTabViewModel(
                           TabType.Files,
                           TabFocusBehavior.Manual,
                           new[]
                           {
                               new ToolbarGroupViewModel(
                                   new[]
                                   {
                                       new ToolbarButtonViewModel(
                                           scope,
                                           commandFactory.Create<CreateFileClassificationCommand>(),
                                           "classification",
                                           "ClassificationAdd32")
                                           {
                                               // The classification buttons all use the large icon.
                                               // The strings "classification" and
                                               // "ClassificationAdd32" follow the same group and
                                               // name pairing that toggle buttons set through
                                               // IconGroup and Icon in the firms configuration.
                                               // ToolTipConstant is stored as an unresolved
                                               // language key, whereas Header text is resolved
                                               // through Language.GetLang while the menu is built.
                                               UseLargeIcon = true,
                                               ToolTipConstant =
                                                   "LANG_TOOLTIP_NEW_DOCUMENT_CLASSIFICATION"
                                           },
                                       new ToolbarButtonViewModel(
                                           scope,
                                           commandFactory.Create<DeleteFileClassificationCommand>(),
                                           "classification",
                                           "ClassificationDelete32")
                                           {
                                               UseLargeIcon = true,
                                               ToolTipConstant =
                                                   "LANG_TOOLTIP_DELETE_DOCUMENT_CLASSIFICATION"
                                           },
                                       new ToolbarButtonViewModel(
                                           scope,
                                           commandFactory.Create<MoveFileClassificationPositionUpCommand>(),
                                           "classification",
                                           "ClassificationMoveUp32")
                                           {
                                               UseLargeIcon = true,
                                               ToolTipConstant =
                                                   "LANG_TOOLTIP_MOVE_DOCUMENT_CLASSIFICATION_UP"
                                           },
                                       new ToolbarButtonViewModel(
                                           scope,
                                           commandFactory.Create<MoveFileClassificationPositionDownCommand>(),
                                           "classification",
                                           "ClassificationMoveDown32")
                                           {
                                               UseLargeIcon = true,
                                               ToolTipConstant =
                                                   "LANG_TOOLTIP_MOVE_DOCUMENT_CLASSIFICATION_DOWN"
                                           },
                                   },
                                   0,
                                   new VisibilityRules
                                   {
                                       new SYVARO.VisibilityRules.HideIfNotAdminUserRule(this
                                                                                      .currentUser)
                                   })
                               {
                                   // Only this group receives the extra 0 argument and a
                                   // VisibilityRules set, whose single HideIfNotAdminUserRule is
                                   // built from the current user. The header is resolved once at
                                   // build time, and the image comes from the file icon set.
                                   Header =
                                       Language.GetLang(
                                           "LANG_FILE_CLASSIFICATIONS"),
                                   LargeImageSource = IconManager.GetFileImage("File32"),
                               },
                               new ToolbarGroupViewModel(
                                   new[]
                                   {
                                       new ToolbarButtonViewModel(
                                           scope,
                                           commandFactory.Create<AddFileAndLinkToCommand>(),
                                           "file",
                                           "FileAdd32")
                                           {
                                               // Document buttons for add and link, delete, open
                                               // and download, each with a new command from the
                                               // factory. Unlike the classification group, this
                                               // group has no visibility rules, so it is not
                                               // filtered per user.
                                               UseLargeIcon = true,
                                               ToolTipConstant = "LANG_TOOLTIP_ADD_PROJECT_DOCUMENT"
                                           },
                                       new ToolbarButtonViewModel(
                                           scope,
                                           commandFactory.Create<DeleteFileCommand>(),
                                           "file",
                                           "FileDelete32")
                                           {
                                               UseLargeIcon = true,
                                               ToolTipConstant = "LANG_TOOLTIP_DELETE_DOCUMENT"
                                           },
                                       new ToolbarButtonViewModel(
                                           scope,
                                           commandFactory.Create<OpenFileCommand>(),
                                           "file",
                                           "FileOpen32")
                                           {
                                               UseLargeIcon = true,
                                               ToolTipConstant = "LANG_TOOLTIP_OPEN_DOCUMENT"
                                           },
                                       new ToolbarButtonViewModel(
                                           scope,
                                           commandFactory.Create<DownloadFileCommand>(),
                                           "file",
                                           "FileDownload32")
                                           {
                                               UseLargeIcon = true,
                                               ToolTipConstant =
                                                   "LANG_TOOLTIP_DOWNLOAD_DOCUMENTS"
                                           },
                                   })
                               {
                                   // Reuses the LANG_DOCUMENTS key that also heads the tab, and
                                   // the same File32 image as the classification group.
                                   Header = Language.GetLang("LANG_DOCUMENTS"),
                                   LargeImageSource = IconManager.GetFileImage("File32"),
                               },
                               new ToolbarGroupViewModel(
                                   new[]
                                   {
                                       new ToolbarButtonViewModel(
                                           scope,
                                           commandFactory.Create<SwitchIconsListCommand>(),
                                           "common",
                                           "WindowList260")
                                           {
                                               // The layout group holds a single button whose
                                               // SwitchIconsListCommand comes from the factory; its
                                               // group image is the common Settings32 icon rather
                                               // than a file icon.
                                               UseLargeIcon = true,
                                               ToolTipConstant =
                                                   "LANG_TOOLTIP_DOCUMENT_SWITCH_VIEW"
                                           },
                                   })
                               {
                                   Header = Language.GetLang("LANG_LAYOUT"),
                                   LargeImageSource = IconManager.GetCommonImage("Settings32")
                               },
                           })
                           {
                               // The tab header is resolved to display text during each BuildMenu
                               // call.
                               Header =
                                   Language.GetLang("LANG_DOCUMENTS")
                           });
            return menus;
        }
    }
}
