/*
 * Routes global messenger requests to the application's import, export, editor, filter, log,
 * settings and report dialogs. The constructor subscribes one handler per request type, and most
 * handlers open a starter or exporter on the project that the shared LegacyAppController holds at
 * that moment. The settings, Excel export and log dialogs, and the two report search dialogs, go
 * through private helpers. The two report search helpers also copy the dialog's result back onto
 * the request object.
 */
using System;
using System.Windows;
using Desktop.Common.Events;
using Desktop.Common.Perspective;
using Desktop.Reports.ExcelExport.Views;
using Frontend.Infrastructure.DI;
using static Frontend.Infrastructure.Notification.Messenger;
using Frontend.WPF.Dialogs;
using Frontend.WPF.ViewModel;
using Torvoza.Galtenix.Settings.View;
using Vo.ProjectLibrary;
using ArticleDocumentExporter = Torvoza.Galtenix.Library.ArticleDocumentExporter;
using ArticleImageExporter = Torvoza.Galtenix.Classes.ArticleImageExporter;
using ArticleViewFilterDialogStarter = Torvoza.Galtenix.Classes.ArticleViewFilterDialogStarter;
using LogViewWindowItemStarter = Vo.ProjectLibrary.LogViewWindowItemStarter;
using RoomExcelImporterDialogStarter = Vulcan.Vo.RoomExcelImporterDialogStarter;
using RoomExcelUpdaterDialogStarter = renraVo.RoomExcelUpdaterDialogStarter;
using RoomTemplateExcelImporterDialogStarter = Torvoza.Galtenix.Classes.RoomTemplateExcelImporterDialogStarter;

namespace Galtenix.Client.GlobalEvents
{
    /// <summary>
    /// Has no public members beyond its constructor, so its whole effect comes from the
    /// subscriptions made there.
    /// </summary>
    class AppControllerEventListener
    {
        /// <summary>
        /// The handlers read Project from this controller when each request arrives, not when they
        /// subscribe, so they follow whichever project is current.
        /// </summary>
        private readonly LegacyAppController appControl;

        /// <summary>
        /// Every subscription is made here, so handlers only answer requests once an instance has
        /// been constructed.
        /// </summary>
        public AppControllerEventListener(LegacyAppController appControl)
        {
            this.appControl = appControl;

            // Most handlers ignore the message payload: the request type alone picks the dialog. A
            // new starter is created for each request and given the current project.
            GlobalMessenger.SubscribeTo<RequestImportRoomDialog>(o => {
                new RoomExcelImporterDialogStarter().Start(this.appControl.Project);
            });

            GlobalMessenger.SubscribeTo<RequestUpdateRoomDialog>(o => {
                new RoomExcelUpdaterDialogStarter().Start(this.appControl.Project);
            });

            GlobalMessenger.SubscribeTo<RequestImportRoomImageDialog>(o => {
                new RoomImageImporterDialogStarter().Start(this.appControl.Project);
            });

            GlobalMessenger.SubscribeTo<RequestImportRoomDocumentDialog>(o => {
                new RoomDocumentImporterDialogStarter().Start(this.appControl.Project);
            });

            GlobalMessenger.SubscribeTo<RequestImportRoomTemplateDialog>(o => {
                new RoomTemplateExcelImporterDialogStarter().Start(this.appControl.Project);
            });

            GlobalMessenger.SubscribeTo<RequestUpdateRoomTemplateDialog>(o => {
                new RoomTemplateExcelUpdaterDialogStarter().Start(this.appControl.Project);
            });

            GlobalMessenger.SubscribeTo<RequestImportRoomTemplateEquipmentDialog>(o => {
                new StandardRoomEquipmentExcelImportDialogStarter().Start(this.appControl.Project);
            });

            GlobalMessenger.SubscribeTo<RequestImportItemsDialog>(o => {
                new ArticleExcelImporterDialogStarter().Start(this.appControl.Project);
            });

            GlobalMessenger.SubscribeTo<RequestUpdateItemsDialog>(o => {
                new ArticleExcelUpdaterDialogStarter().Start(this.appControl.Project);
            });

            GlobalMessenger.SubscribeTo<RequestImportExistingItemsDialog>(o => {
                new ExistingArticleExcelImporterDialogStarter().Start(this.appControl.Project);
            });
            
            GlobalMessenger.SubscribeTo<RequestImportDocumentsToItemsDialog>(o => {
                new ArticleDocumentImporterDialogStarter().Start(this.appControl.Project);
            });

            GlobalMessenger.SubscribeTo<RequestImportImagesToItemsDialog>(o => {
                new ArticleImageImporterDialogStarter().Start(this.appControl.Project);
            });

            // Document and image export are static calls on the exporter types, so no starter
            // instance is created for them.
            GlobalMessenger.SubscribeTo<RequestExportDocumentsFromItemsDialog>( o => {
                ArticleDocumentExporter.DownloadFiles(this.appControl.Project);
            });

            GlobalMessenger.SubscribeTo<RequestExportImagesFromItemsDialog>(o => {
                ArticleImageExporter.DownloadFiles(this.appControl.Project);
            });

            GlobalMessenger.SubscribeTo<RequestArticleDynGuiEditorDialog>(o => {
                new ArticleDynGuiEditorDialogStarter().Start(this.appControl.Project);
            });

            GlobalMessenger.SubscribeTo<RequestFunctionProgramDynGuiEditorDialog>(o => {
                new FunctionProgramDynGuiEditorDialogStarter().Start(this.appControl.Project);
            });

            GlobalMessenger.SubscribeTo<RequestOccurrenceDynGuiEditorDialog>(o => {
                new OccurrenceDynGuiEditorDialogStarter().Start(this.appControl.Project);
            });

            GlobalMessenger.SubscribeTo<RequestProcurementDynGuiEditorDialog>(o => {
                new ProcurementDynGuiEditorDialogStarter().Start(this.appControl.Project);
            });

            GlobalMessenger.SubscribeTo<RequestRdsDynGuiEditorDialog>(o => {
                new RdsDynGuiEditorDialogStarter().Start(this.appControl.Project);
            });

            GlobalMessenger.SubscribeTo<RequestReportDynGuiEditorDialog>(o => {
                new ReportDynGuiEditorDialogStarter().Start(this.appControl.Project);
            });

            GlobalMessenger.SubscribeTo<RequestSystemDynGuiEditorDialog>(o => {
                new SystemDynGuiEditorDialogStarter().Start(this.appControl.Project);
            });

            GlobalMessenger.SubscribeTo<RequestMidafenDynGuiEditorDialog>(o => {
                new MidafenDynGuiEditorDialogStarter().Start(this.appControl.Project);
            });

            // Admin settings is one of the few dialogs here that takes no project.
            GlobalMessenger.SubscribeTo<RequestAdminSettingsDialog>(o => {
                OpenAdminSettingsDialog();
            });

            GlobalMessenger.SubscribeTo<RequestExcelExportDialog>(o => {
                OpenExcelExportDialog();
            });

            GlobalMessenger.SubscribeTo<RequestArticleViewFilterDialog>(o => {
                new ArticleViewFilterDialogStarter().Start(this.appControl.Project);
            });

            GlobalMessenger.SubscribeTo<RequestRdsRoomViewFilterDialog>(o => {
                new RdsRoomViewFilterDialogStarter().Start(this.appControl.Project);
            });

            // The log request is the only lambda subscription that passes its payload on, because
            // the log window needs the log type and entity id it carries.
            GlobalMessenger.SubscribeTo<RequestLogDialog>(o => { OpenLogDialog(o);});

            GlobalMessenger.SubscribeTo<RequestIntegrityRuleDialog>(o => {
                new IntegrityRuleListWindowStarter().Start(this.appControl.Project);
            });

            GlobalMessenger.SubscribeTo<RequestRoomNameEditorDialog>(o => { new RoomNameEditorViewWindowStarter().Start(this.appControl.Project);});

            // These two use method groups rather than lambdas because their handlers write a
            // result back onto the request, which the publisher can read once the handler has run.
            GlobalMessenger.SubscribeTo<RequestArticleDataDialog>(new Action<RequestArticleDataDialog>(OpenArticleDataDialog));
            GlobalMessenger.SubscribeTo<RequestRoomDataDialog>(new Action<RequestRoomDataDialog>(OpenRoomDataDialog));
        }

        private void OpenAdminSettingsDialog()
        {
            // The cast needs the view to set its DataContext to a ViewModelBase; any other type
            // throws InvalidCastException.
            var view = new SettingsDialogView();
            new DialogHelper().ShowModal(view, (ViewModelBase)view.DataContext);
        }

        private void OpenExcelExportDialog()
        {
            // nytt scope skapas här så att det mark som är ikryssat av delegat inte rivs ner pga mediatorscope som skapades i scenen som genererade eventet.
            using (new NewMediatorScope("ExcelExportDialog"))
            {
                // The dialog is resolved inside the using block, so its dependencies are created
                // under the new scope. The scope is disposed when ShowDialog returns.
                var dialog = Container.Instance.Get<ExcelExportDialogView>();
                new WpfUtilWrapper().ShowDialog(dialog);
            }
        }


        private void OpenLogDialog(RequestLogDialog requestLogDialog)
        {
            // The log type is passed in its string form, together with the entity id, to the log
            // window starter.
            new LogViewWindowItemStarter().Start(appControl.Project, requestLogDialog.LogType.ToString(), requestLogDialog.EntityId);
        }

        private void OpenArticleDataDialog(RequestArticleDataDialog request)
        {
            // Start runs the search window, and its DialogResult is read only after Start returns.
            var articleDataDialog = new ArticleReportSearchViewWindowStarter();
            articleDataDialog.Start(appControl.Project);

            // Copying the result onto the request is how the code that published the request
            // learns how the dialog ended.
            request.DialogResult = articleDataDialog.DialogResult;
        }

        private void OpenRoomDataDialog(RequestRoomDataDialog request)
        {
            // Follows the same pattern as OpenArticleDataDialog, using the room report search
            // window.
            var roomDataDialog = new RfpReportSearchViewWindowStarter();
            roomDataDialog.Start(appControl.Project);

            // The room search result goes back to the publisher through the request object, the
            // same way as the article result.
            request.DialogResult = roomDataDialog.DialogResult;
        }

    }
}
