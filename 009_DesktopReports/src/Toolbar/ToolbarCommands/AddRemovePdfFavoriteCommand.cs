/*
 * Presents one toggle button that either adds or removes the selected PDF report as a favorite. It
 * delegates to AddPdfFavoriteCommand or RemovePdfFavoriteCommand. IsPressed starts from the
 * repository's favorite state for the selected report. After that it changes only when this
 * command executes. Title, CanExecuteCore and ExecuteCore each re-read the selected report and
 * favorite from the scope and apply the same test. That way the label, the enabled state and the
 * action always follow the same branch.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Domain;
using Desktop.Reports.ReportViewModels;
using JetBrains.Annotations;

namespace Desktop.Reports.Toolbar.ToolbarCommands
{
    public class AddRemovePdfFavoriteCommand : DesktopCommand, ITwoStateCommand
    {
        private readonly AddPdfFavoriteCommand addPdfFavoriteCommand;
        private readonly RemovePdfFavoriteCommand removePdfFavoriteCommand;

        public AddRemovePdfFavoriteCommand([NotNull] Mediator scope, IReportRepository repository,
            AddPdfFavoriteCommand addPdfPdfFavoriteCommand, RemovePdfFavoriteCommand removePdfFavoriteCommand)
            : base(scope)
        {
            this.addPdfFavoriteCommand = addPdfPdfFavoriteCommand;
            this.removePdfFavoriteCommand = removePdfFavoriteCommand;
            // The initial pressed state depends on what is selected when the command is created.
            // With no selected report, the button starts unpressed.
            Report pdfReport = scope.For<Report>().Selection.Get().FirstOrDefault();
            IsPressed = pdfReport != null && repository.IsFavorite<ReportFavorite>(pdfReport.Id);
        }

        public override string Title
        {
            get
            {
                Report pdfReport = Scope.For<Report>().Selection.Get().FirstOrDefault();
                ReportFavorite favoriteView = Scope.For<ReportFavorite>().Selection.Get().FirstOrDefault();
                // The add title is shown only when the button is not pressed and the selected
                // favorite does not belong to the selected report. For example, a favorite with
                // ReportId 5 and a report with Id 5 show the remove title even while unpressed.
                if (!IsPressed &&
                    (favoriteView == null || pdfReport == null || favoriteView.ReportId != pdfReport.Id))
                    return addPdfFavoriteCommand.Title;
                else
                    return removePdfFavoriteCommand.Title;
            }
        }

        public bool IsPressed { get; private set; }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions() 
            => DesktopCommand.EmptyPermissionChecks;

        protected override bool CanExecuteCore(object parameter)
        {
            Report pdfReport = Scope.For<Report>().Selection.Get().FirstOrDefault();
            ReportFavorite currentFavorite = Scope.For<ReportFavorite>().Selection.Get().FirstOrDefault();
            // Enabled state comes from whichever inner command this branch would run. The cast to
            // CommandBase calls its public CanExecute.
            if (!IsPressed &&
                (currentFavorite == null || pdfReport == null || currentFavorite.ReportId != pdfReport.Id))
                return ((CommandBase) addPdfFavoriteCommand).CanExecute(parameter);
            return ((CommandBase) removePdfFavoriteCommand).CanExecute(parameter);
        }

        protected override void ExecuteCore(object parameter)
        {
            Report pdfReport = Scope.For<Report>().Selection.Get().FirstOrDefault();
            ReportFavorite currentFavorite = Scope.For<ReportFavorite>().Selection.Get().FirstOrDefault();
            // This condition is the exact negation of the one in Title and CanExecuteCore, so the
            // branch executed matches the label shown.
            if (IsPressed ||
                (currentFavorite != null && pdfReport != null && currentFavorite.ReportId == pdfReport.Id))
            {
                ((CommandBase) removePdfFavoriteCommand).Execute(parameter);
                IsPressed = false;
            }
            else
            {
                ((CommandBase) addPdfFavoriteCommand).Execute(parameter);
                IsPressed = true;
            }
            // Sets the state from the path taken, even if the delegated command did nothing.
            // Raising the notification lets the button redraw as pressed or unpressed.
            OnPropertyChanged("IsPressed");
        }
    }
}
