using System.Linq;

using Desktop.Articles.ArticleDialog;
using Desktop.Common.Events;
using Desktop.Rooms.RoomDialog;

using Domain;

using Frontend.Infrastructure.DI;

using Project = Torvoza.Galtenix.Classes.Project;
using ProjectBase = Torvoza.Galtenix.Classes.ProjectBase;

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
        /// The report's option dialog of the project's report manager, with the preset method
        /// result and the extra options the request carries.
        /// </summary>
        private void ShowReportDialog(RequestReportDialog request)
        {
            var reportManager = (JrxmlReportManager)((Project)ProjectBase.CurrentInstance).ReportManager;
            reportManager.RunReportShowDialog(request.ReportId, request.OptionMethodName ?? "", request.OptionMethodText ?? "",
                request.OptionMethodValue ?? "", request.Options ?? "");
        }
    }
}
