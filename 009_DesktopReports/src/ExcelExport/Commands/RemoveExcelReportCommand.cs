/*
 * Deletes the selected Excel export after the user confirms in a Yes/No dialog. Built-in and
 * non-editable exports cannot be deleted. Before the export goes through the scope's Delete
 * operation to the persister, any favorite the repository finds for its id is removed through the
 * favorite service.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Reports.ReportViewModels;
using Domain;
using Domain.Services.ExcelExports;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Services;
using Infrastructure.ORM.Persistence;
using Languages;

namespace Desktop.Reports.ExcelExport.Commands
{
    internal class RemoveExcelReportCommand : DesktopCommand
    {
        private readonly Mediator scope;
        private readonly IDbItemPersister<Domain.ExcelExport> persister;
        private readonly IReportRepository reportRepository;
        private readonly IUserIdentity userIdentity;
        private readonly IUserPermission userPermission;
        private readonly IExcelExportFavoriteService favoriteService;
        private readonly IMessageBoxService messageBoxService;

        public RemoveExcelReportCommand(Mediator scope,
            IDbItemPersister<Domain.ExcelExport> persister,
            IReportRepository reportRepository,
            IUserIdentity userIdentity,
            IUserPermission userPermission,
            IExcelExportFavoriteService favoriteService, IMessageBoxService messageBoxService)
            : base(scope)
        {
            this.scope = scope;
            this.persister = persister;
            this.reportRepository = reportRepository;
            this.userIdentity = userIdentity;
            this.userPermission = userPermission;
            this.favoriteService = favoriteService;
            this.messageBoxService = messageBoxService;

            RefreshCanExecuteWhenItemChange<Domain.ExcelExport>();
            RefreshCanExecuteWhenSelectionChange<Domain.ExcelExport>();
            RefreshCanExecuteWhenFocusChange();
        }

        public override string Title => Language.GetLang("LANG_DELETE");

        /// <summary>
        /// Disabled for no selection, for built-in exports and for exports that are not editable.
        /// </summary>
        protected override bool CanExecuteCore(object parameter)
        {
            var selectedExcelExport = scope.For<Domain.ExcelExport>().Selection.Get().FirstOrDefault();
            return selectedExcelExport != null && !(selectedExcelExport is BuiltInExcelExport) &&
                   selectedExcelExport.IsEditable;
        }

        protected override void ExecuteCore(object parameter)
        {
            var export = this.scope.For<Domain.ExcelExport>().Selection.Get().FirstOrDefault();
            // The selection is re-read at execute time; an empty selection ends the command before
            // any dialog appears.
            if (export == null)
            {
                return;
            }

            // The prompt appends the export's name to the localized confirmation text. Only a No
            // answer cancels; any other result proceeds with the delete.
            if (this.messageBoxService.YesNo(Language.GetLang("LANG_CONFIRM_DELETE") + " " + export.Name, Language.GetLang("LANG_WARNING")) == MessageBoxResult.No)
            {
                return;
            }
            
            // The favorite goes first. Its boolean result is ignored, so a missing favorite does
            // not stop the export delete.
            DeleteExcelFavorite(export);

            // The callback deletes the captured export through the persister rather than using the
            // lambda's argument.
            this.Scope.For<Domain.ExcelExport>().Delete
                .Execute(export, excelReport => this.persister.Delete(export));
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions() => EmptyPermissionChecks;

        /// <summary>
        /// Returns false when the repository has no favorite for the export id; otherwise it
        /// returns the result of the Delete operation that calls RemoveExcelFavorite.
        /// </summary>
        private bool DeleteExcelFavorite(Domain.ExcelExport excelReport)
        {
            var favorite = this.reportRepository.GetFavorite<Domain.ExcelExportFavorite>(excelReport.Id);
            return favorite != null && this.Scope.For<Domain.ExcelExportFavorite>().Delete
                .Execute(favorite, excelFavorite =>
                    this.favoriteService.RemoveExcelFavorite(favorite, this.userPermission, this.userIdentity));
        }
    }
}
