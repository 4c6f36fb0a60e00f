/*
 * Supplies the commands of a split toolbar button whose pressed state shows whether the selected
 * report is a personal or shared favorite. The command list follows the repository state: shared
 * favorite gives remove plus stop sharing, personal favorite gives remove plus share, and no
 * favorite or no selected report gives add, plus add-shared for admins. The constructor subscribes
 * to report selection changes and to favorite edits and deletes, and each event raises
 * OnIsPressedChanged with the recomputed state. UnsubscribeEvent detaches the same three handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Toolbar.Controls;
using Domain;
using Frontend.Infrastructure.Notification;
using Desktop.Reports.ReportViewModels;

namespace Desktop.Reports.Toolbar.ToolbarCommands
{
    public class ReportFavoriteCommandProvider : IRefreshableSplitButtonCommandProvider
    {
        private readonly Mediator scope;
        private readonly ICommandFactory commandFactory;
        private readonly IReportRepository reportRepository;
        private readonly IUserPermission userPermission;

        public ReportFavoriteCommandProvider(Mediator scope, ICommandFactory commandFactory, IReportRepository reportRepository, IUserPermission userPermission)
        {
            this.scope = scope;
            this.commandFactory = commandFactory;
            this.reportRepository = reportRepository;
            this.userPermission = userPermission;
            SubscribeToEvents();
        }

        /// <summary>
        /// Raised with the recomputed pressed flag after report selection changes and favorite
        /// edits or deletes.
        /// </summary>
        public event EventHandler<bool> OnIsPressedChanged;

        /// <summary>
        /// Pressed and unpressed states return the same list; the list depends only on the current
        /// selection and repository state.
        /// </summary>
        public IEnumerable<IDesktopCommand> GetPressedCommands()
        {
            var reportSelection = scope.For<Report>().Selection.Get().FirstOrDefault();
            return reportSelection == null ? GetDefaultCommands() : GetCommands(reportSelection);
        }

        public IEnumerable<IDesktopCommand> GetUnpressedCommands()
        {
            var reportSelection = scope.For<Report>().Selection.Get().FirstOrDefault();
            return reportSelection == null ? GetDefaultCommands() : GetCommands(reportSelection);
        }

        public bool IsPressed()
        {
            var reportSelection = scope.For<Report>().Selection.Get().FirstOrDefault();
            if (reportSelection == null)
                return false;

            // Pressed when the report is a favorite of either kind.
            return reportRepository.IsFavorite<ReportFavorite>(reportSelection.Id)
                || reportRepository.IsSharedFavorite<ReportFavorite>(reportSelection.Id);
        }

        /// <summary>
        /// Called from the constructor; since += adds a handler again each time, calling this a
        /// second time makes every event raise OnIsPressedChanged twice.
        /// </summary>
        public void SubscribeToEvents()
        {
            scope.For<Report>().Selection.Changed.After += OnReportSelectionChanged;
            scope.For<ReportFavorite>().Edit.After += OnReportFavoriteChanged;
            scope.For<ReportFavorite>().Delete.After += OnReportFavoriteChanged;
        }

        /// <summary>
        /// Must be called to detach the handlers, as the scope's events keep this provider
        /// referenced.
        /// </summary>
        public void UnsubscribeEvent()
        {
            scope.For<Report>().Selection.Changed.After -= OnReportSelectionChanged;
            scope.For<ReportFavorite>().Edit.After -= OnReportFavoriteChanged;
            scope.For<ReportFavorite>().Delete.After -= OnReportFavoriteChanged;
        }

        private void OnReportSelectionChanged(IList<Report> newSelection)
        {
            // An empty selection reports not pressed without querying the repository.
            OnIsPressedChanged?.Invoke(this, newSelection.Any() && IsPressed());
        }

        private void OnReportFavoriteChanged(IList<ReportFavorite> editedReportFavorites)
        {
            // An empty list of changed favorites reports not pressed, even if the selected report
            // is still a favorite.
            OnIsPressedChanged?.Invoke(this, editedReportFavorites.Any() && IsPressed());
        }

        private IEnumerable<IDesktopCommand> GetDefaultCommands()
        {
            // Adding a personal favorite is always offered; the shared variant is appended only
            // for admins.
            var result = new List<IDesktopCommand> { commandFactory.Create<AddPdfFavoriteCommand>() };
            if (userPermission.IsAdmin)
                result.Add(commandFactory.Create<AddSharedPdfFavoriteCommand>());

            return result;
        }

        private IEnumerable<IDesktopCommand> GetCommands(Report selectedReport)
        {
            IReadOnlyCollection<IDesktopCommand> GetUserFavoriteStateCommands()
            {
                var removeFavoriteCommand = commandFactory.Create<RemovePdfFavoriteCommand>();
                var sharedFavoriteCommand = commandFactory.Create<SharePdfFavoriteCommand>();
                // The factory creates new command instances on every call; the list is sized for
                // the two commands it holds.
                return new List<IDesktopCommand>(2) { removeFavoriteCommand, sharedFavoriteCommand };
            }

            IReadOnlyCollection<IDesktopCommand> GetSharedFavoriteStateCommands()
            {
                var removeFavoriteCommand = commandFactory.Create<RemovePdfFavoriteCommand>();
                var stopSharingPdfFavoriteCommand = commandFactory.Create<StopSharingPdfFavoriteCommand>();
                return new List<IDesktopCommand>(2) { removeFavoriteCommand, stopSharingPdfFavoriteCommand };
            }

            var isFavorite = reportRepository.IsFavorite<ReportFavorite>(selectedReport.Id);
            var isSharedFavorite = reportRepository.IsSharedFavorite<ReportFavorite>(selectedReport.Id);
            // The shared check comes first, so a report that is both a personal and a shared
            // favorite gets the stop-sharing set.
            if (isSharedFavorite)
                return GetSharedFavoriteStateCommands();

            if (!isFavorite)
                return GetDefaultCommands();

            return GetUserFavoriteStateCommands();
        }
    }
}
