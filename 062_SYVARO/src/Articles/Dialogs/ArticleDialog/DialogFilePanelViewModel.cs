/*
 * A file panel for use inside the article dialog. It passes every dependency unchanged to
 * FilePanelViewModel and marks its pane visible from construction. It also offers a public Load
 * that runs the base class's OnShown hook, so the dialog can trigger showing explicitly.
 */
using System;
using Desktop.Common.Notification;
using Desktop.Common.Perspective;
using Domain;
using Domain.Services.Files;
using Frontend.WPF.Multithreading;
using Infrastructure.Data;
using Infrastructure.FileService;
using SYVARO.Files.ViewModels;
using SYVARO.Files.ViewModels.Dialog;

namespace SYVARO.Articles.Dialogs.ArticleDialog
{
    public class DialogFilePanelViewModel : FilePanelViewModel
    {
        public DialogFilePanelViewModel(Mediator scope, Func<PerspectiveTypes> getCurrentPerspective, IFileCreator fileCreator, IUncategorizedFilesService uncategorizedFilesService, IUser currentUser, IArticleFileService articleFileService, IFileClassificationService fileClassificationService, ISystemFileService systemFileService, IOccurrenceFileService occurrenceFileService, IProductFileService productFileService, IFileServicePreferences preferences, ISqlExecuter executer, IProject project, IAsyncHelper asyncHelper) : base(scope, getCurrentPerspective, fileCreator, uncategorizedFilesService, currentUser, articleFileService, fileClassificationService, systemFileService, occurrenceFileService, productFileService, preferences, executer, project, asyncHelper)
        {
            IsPaneVisible = true;
        }

        public void Load()
        {
            // OnShown is the base class's hook, and Load exposes it to callers outside the class
            // hierarchy.
            OnShown();
        }
    }
}
