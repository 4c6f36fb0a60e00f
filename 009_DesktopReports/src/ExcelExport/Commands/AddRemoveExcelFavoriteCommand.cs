/*
 * Toggles the selected Excel export between favourite and not favourite by handing the work to an
 * add command or a remove command. The constructor seeds IsPressed from the repository, and each
 * execution then flips it. Title, CanExecuteCore and ExecuteCore share one rule: take the remove
 * side when IsPressed is true or an ExcelExportFavorite is selected, and the add side otherwise.
 * This keeps the label, the enablement and the action in agreement.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Reports.ReportViewModels;
using Domain;
using Frontend.Infrastructure.Notification;

namespace Desktop.Reports.ExcelExport.Commands
{
    public class AddRemoveExcelFavoriteCommand : DesktopCommand, ITwoStateCommand
    {
        private readonly AddExcelFavoriteCommand addExcelFavoriteCommand;
        private readonly RemoveExcelFavoriteCommand removeExcelFavoriteCommand;

        public AddRemoveExcelFavoriteCommand(Mediator scope, IReportRepository repository,
            AddExcelFavoriteCommand addExcelFavoriteCommand, RemoveExcelFavoriteCommand removeExcelFavoriteCommand)
            : base(scope)
        {
            this.addExcelFavoriteCommand = addExcelFavoriteCommand;
            this.removeExcelFavoriteCommand = removeExcelFavoriteCommand;

            var excelExport = scope.For<Domain.ExcelExport>().Selection.Get().FirstOrDefault();
            // The initial state is false when no export is selected; otherwise it is whether the
            // repository already lists the first selected export's Id as a favourite.
            IsPressed = excelExport != null && repository.IsFavorite<ExcelExportFavorite>(excelExport.Id);
        }

        public override string Title
        {
            get
            {
                var excelExportFavorite = Scope.For<ExcelExportFavorite>().Selection.Get().FirstOrDefault();
                // Uses the same condition as CanExecuteCore and ExecuteCore, so the label always
                // names the inner command that would actually run.
                return !IsPressed && excelExportFavorite == null
                    ? addExcelFavoriteCommand.Title
                    : removeExcelFavoriteCommand.Title;
            }
        }

        public bool IsPressed { get; private set; }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
            => EmptyPermissionChecks;

        protected override bool CanExecuteCore(object parameter)
        {
            var excelExportFavorite = Scope.For<ExcelExportFavorite>().Selection.Get().FirstOrDefault();
            return !IsPressed && excelExportFavorite == null
                ? addExcelFavoriteCommand.CanExecute(parameter)
                : removeExcelFavoriteCommand.CanExecute(parameter);
        }

        protected override void ExecuteCore(object parameter)
        {
            var excelExportFavorite = Scope.For<ExcelExportFavorite>().Selection.Get().FirstOrDefault();
            // Example: with IsPressed false and no favourite selected, remove is false, so the add
            // command runs and IsPressed becomes true.
            var remove = IsPressed || excelExportFavorite != null;
            if (remove)
                removeExcelFavoriteCommand.Execute(parameter);
            else
                addExcelFavoriteCommand.Execute(parameter);

            // Set from the branch taken without checking whether the inner command succeeded, so a failed add or
            // remove leaves IsPressed out of step with the repository.
            IsPressed = !remove;
            // Tells bindings about the new pressed state so toggle controls redraw.
            OnPropertyChanged(nameof(IsPressed));
        }
    }
}
