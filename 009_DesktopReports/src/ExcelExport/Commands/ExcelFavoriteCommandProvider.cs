/*
 * Supplies the favorite commands for the first selected Excel export and tells its split button
 * whether to show pressed. The pressed and unpressed lists come from the same choice. No selection
 * or a non-favorite gives the add commands. A shared favorite gives remove and stop sharing, and a
 * private favorite gives remove and share. The constructor subscribes to selection changes and to
 * favorite edits and deletes, and each of these raises OnIsPressedChanged with a freshly computed
 * state until UnsubscribeEvent detaches the same handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Toolbar.Controls;
using Domain;
using Frontend.Infrastructure.Notification;
using Desktop.Reports.ReportViewModels;

namespace Desktop.Reports.ExcelExport.Commands
{
    using ExcelExport = Domain.ExcelExport;

    /// <summary>
    /// Supplies the favorite split-button commands of the Excel exports, as ReportFavoriteCommandProvider
    /// does for PDF reports. The button shows pressed when the export is a private or shared favorite.
    /// </summary>
    public class ExcelFavoriteCommandProvider : IRefreshableSplitButtonCommandProvider
    {
        private readonly Mediator scope;
        private readonly ICommandFactory commandFactory;
        private readonly IReportRepository reportRepository;
        private readonly IUserPermission userPermission;

        public ExcelFavoriteCommandProvider(Mediator scope, ICommandFactory commandFactory, IReportRepository reportRepository, IUserPermission userPermission)
        {
            this.scope = scope;
            this.commandFactory = commandFactory;
            this.reportRepository = reportRepository;
            this.userPermission = userPermission;
            // Subscribing here means the provider reacts to scope events from construction onward,
            // so UnsubscribeEvent must be called to detach it.
            SubscribeToEvents();
        }

        public event EventHandler<bool> OnIsPressedChanged;

        public IEnumerable<IDesktopCommand> GetPressedCommands()
        {
            // Only the first selected export counts; with several selected, the rest are ignored.
            var reportSelection = scope.For<ExcelExport>().Selection.Get().FirstOrDefault();
            return reportSelection == null ? GetDefaultCommands() : GetCommands(reportSelection);
        }

        public IEnumerable<IDesktopCommand> GetUnpressedCommands()
        {
            // Same lookup and choice as GetPressedCommands, so both lists are always identical for
            // a given state.
            var reportSelection = scope.For<ExcelExport>().Selection.Get().FirstOrDefault();
            return reportSelection == null ? GetDefaultCommands() : GetCommands(reportSelection);
        }

        public bool IsPressed()
        {
            var reportSelection = scope.For<ExcelExport>().Selection.Get().FirstOrDefault();
            if (reportSelection == null)
                return false;

            // Either a private or a shared favorite counts as pressed, so a pressed button can
            // mean either case.
            return reportRepository.IsFavorite<ExcelExportFavorite>(reportSelection.Id)
                || reportRepository.IsSharedFavorite<ExcelExportFavorite>(reportSelection.Id);
        }

        public void SubscribeToEvents()
        {
            scope.For<ExcelExport>().Selection.Changed.After += OnReportSelectionChanged;
            scope.For<ExcelExportFavorite>().Edit.After += OnReportFavoriteChanged;
            scope.For<ExcelExportFavorite>().Delete.After += OnReportFavoriteChanged;
        }

        public void UnsubscribeEvent()
        {
            scope.For<ExcelExport>().Selection.Changed.After -= OnReportSelectionChanged;
            scope.For<ExcelExportFavorite>().Edit.After -= OnReportFavoriteChanged;
            scope.For<ExcelExportFavorite>().Delete.After -= OnReportFavoriteChanged;
        }

        private void OnReportSelectionChanged(IList<ExcelExport> newSelection)
        {
            // An empty selection reports false without asking the repository.
            OnIsPressedChanged?.Invoke(this, newSelection.Any() && IsPressed());
        }

        private void OnReportFavoriteChanged(IList<ExcelExportFavorite> editedReportFavorites)
        {
            // An empty list of edited favorites reports false even when the selected export is a
            // favorite.
            OnIsPressedChanged?.Invoke(this, editedReportFavorites.Any() && IsPressed());
        }

        private IEnumerable<IDesktopCommand> GetDefaultCommands()
        {
            var result = new List<IDesktopCommand> { commandFactory.Create<AddExcelFavoriteCommand>() };
            // Only admins also get the add shared favorite command, so this list has one or two
            // entries.
            if (userPermission.IsAdmin)
                result.Add(commandFactory.Create<AddSharedExcelFavoriteCommand>());

            return result;
        }

        private IEnumerable<IDesktopCommand> GetCommands(ExcelExport selectedReport)
        {
            IReadOnlyCollection<IDesktopCommand> GetUserFavoriteStateCommands()
            {
                var removeFavoriteCommand = commandFactory.Create<RemoveExcelFavoriteCommand>();
                var sharedFavoriteCommand = commandFactory.Create<ShareExcelFavoriteCommand>();
                return new List<IDesktopCommand>(2) { removeFavoriteCommand, sharedFavoriteCommand };
            }

            IReadOnlyCollection<IDesktopCommand> GetSharedFavoriteStateCommands()
            {
                var removeFavoriteCommand = commandFactory.Create<RemoveExcelFavoriteCommand>();
                var stopSharingPdfFavoriteCommand = commandFactory.Create<StopSharingExcelFavoriteCommand>();
                return new List<IDesktopCommand>(2) { removeFavoriteCommand, stopSharingPdfFavoriteCommand };
            }

            // Both states are queried up front, even though a shared favorite makes the private
            // result unused.
            var isFavorite = reportRepository.IsFavorite<ExcelExportFavorite>(selectedReport.Id);
            var isSharedFavorite = reportRepository.IsSharedFavorite<ExcelExportFavorite>(selectedReport.Id);
            // Shared is checked first, so an export that is both a shared and a private favorite
            // gets the stop sharing command rather than share.
            if (isSharedFavorite)
                return GetSharedFavoriteStateCommands();

            // A selection that is neither kind of favorite falls back to the same add commands as
            // no selection.
            if (!isFavorite)
                return GetDefaultCommands();

            return GetUserFavoriteStateCommands();
        }
    }
}
