/*
 * Registers the reports module's services with Ninject when the kernel loads this module. Bindings
 * without a scope use Ninject's default transient scope, so each resolution builds a new instance.
 * The two favorite services, the report repository and the page clipboard use InSingletonScope
 * instead, so one instance per kernel is shared by everything that resolves them.
 */
using Desktop.Common.ExcelExport;
using Desktop.Common.Reports;
using Desktop.Reports.Commands;
using Desktop.Reports.Commands.ContextMenuItemsCommands;
using Desktop.Reports.ExcelExport;
using Desktop.Reports.ReportViewModels;
using Desktop.Reports.Services;
using Desktop.Reports.Toolbar;
using Desktop.Reports.ExcelExport.Commands;
using Domain.Services.ExcelExports;
using Domain.Services.Reports;
using Ninject;
using Ninject.Modules;
using Frontend.Controls.WPF.Lists;

namespace Desktop.Reports.Configuration
{
    public class ReportsNinjectConfiguration : NinjectModule
    {        
        public override void Load()
        {            
            Bind<IReportGenerator>().To<ReportGenerator>();
            Bind<IShowReportOptionWindow>().To<ShowReportOptionWindow>();            

            Bind<IListExporter>().To<ListExporter>();

            Bind<IReportContextMenuCommandFactory>().To<ReportContextMenuCommandFactory>();
            Bind<IReportCommandFactory>().To<ReportCommandFactory>();

            // Singleton scope means state held by these favorite services is the same for every
            // window or command that injects them.
            Bind<IExcelExportFavoriteService>().To<ExcelExportFavoriteService>().InSingletonScope();
            Bind<IPdfReportFavoriteService>().To<PdfReportFavoriteService>().InSingletonScope();

            // One repository instance serves all consumers, so anything it holds is shared across
            // the whole kernel.
            Bind<IReportRepository>().To<ReportRepository>().InSingletonScope();

            Bind<IPdfReportTreeItemService>().To<PdfReportTreeItemService>();
            Bind<IExcelReportTreeItemService>().To<ExcelReportTreeItemService>();
            Bind<IFavoriteReportTreeItemService>().To<FavoriteReportTreeItemService>();
            Bind<IRenamePdfLevelHandler>().To<RenamePdfLevelHandler>();
            Bind<IRenameExcelExportLevelHandler>().To<RenameExcelExportLevelHandler>();

            // Asked for by the report pages, the advanced editor command and the page copy/paste
            // commands; nothing bound them. The page clipboard is one for all, so a copied page
            // can be pasted by another command instance.
            Bind<IReportToolbarButtonsFactory>().To<ReportToolbarButtonsFactory>();
            Bind<IExcelExportDialogViewFactory>().To<ExcelExportDialogViewFactory>();
            Bind<IExcelPageClipboard>().To<ExcelPageClipboard>().InSingletonScope();
        }        
    }
}
