using System.Linq;

using Desktop.Articles.ArticleDialog;
using Desktop.Common.Events;
using Desktop.Common.Perspective;
using Desktop.Reports;
using Desktop.Rooms.RoomDialog;

using Domain;

using Frontend.Infrastructure.DI;
using Frontend.WPF.Dialogs;

namespace Galtenix.Client.GlobalEvents
{
    /// <summary>
    /// The handlers the constructor subscribes that open a dialog through another part: the
    /// article dialog, a room loaded into a room dialog, the report option dialog.
    /// </summary>
    internal partial class DialogEventListener
    {
        private void OpenArticleDialog(RequestArticleDialog request)
        {
            Container.Instance.Get<OpenArticleDialogNavigator>().OpenItem(request.Article, request.Articles.ToList(), request.DialogSelectionBehavior);
        }

        /// <summary>
        /// Selects the requested tab, loads the room into it, scopes next/prev to the requested
        /// rooms and hands the requested occurrences to the dialog's selection.
        /// </summary>
        private static void LoadRoom<TRoom>(RequestRoomDialog<TRoom> request, AbstractRoomDialogViewModel<TRoom> viewModel)
            where TRoom : AbstractRoom, new()
        {
            SetSelectedTabFromRequest(request, viewModel);
            viewModel.Load(request.Room);
            viewModel.EnableNextPrevNavigation(request.Rooms.ToList());
            viewModel.LoadSelection(request.Occurrences);
        }

        /// <summary>
        /// The report's option dialog (009's PDF report dialog) in its own mediator scope: the
        /// report is selected, which loads its fields and print options, then the options the
        /// request carries are set over them.
        /// </summary>
        private void ShowReportDialog(RequestReportDialog request)
        {
            using (var scope = new NewMediatorScope("ReportDialog"))
            {
                var report = itemMapperBuilderFactory.Get<Report>().GetItem(request.ReportId);
                var contentViewModel = Container.Instance.Get<PdfReportContentViewModel>();
                scope.Scope.For<Report>().Selection.Set(report);
                contentViewModel.SetExtraFieldValues(request.Options ?? "");
                var dialogViewModel = new PdfReportDetailsDialogViewModel(contentViewModel) { Report = report };
                DialogHelper.ShowModalStatic(new PdfReportDetailsDialogView { DataContext = dialogViewModel });
                contentViewModel.OnClose();
            }
        }
    }
}
