using System.Collections.Generic;
using System.Linq;
using Desktop.Reports.ExcelExport.ViewModels;
using Domain;
using Domain.Services.ExcelExports;
using Galtenix.Tests.Domain;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Ninject;
using Xunit;

namespace Galtenix.Tests.DesktopParts
{
    public class ExcelExportPageTests
    {
        // The Excel export dialog's page details edit a copy of the sheet name and start cell; save
        // is offered only after an edit, writes the page and asks the export tree to reload.
        [Fact]
        public void Export_page_details_are_saved_only_after_an_edit()
        {
            using (var kernel = new DomainServiceKernel())
            {
                kernel.Run("INSERT INTO excel_export (id, name) VALUES (1, 'Rooms');" +
                           "INSERT INTO excel_export_page (id, excel_export_id, sheet_name, starting_row, starting_column, position) VALUES (5, 1, 'Sheet1', 1, 1, 1);");
                var page = kernel.Get<IDbItemBuilder<ExcelExportPage>>().GetItem(5);
                var details = new ExcelExportPageDetailViewModel(page, kernel.Get<IDbItemPersister<ExcelExportPage>>());
                var reloads = 0;
                details.Reload += () => reloads++;

                Assert.False(details.SaveCommand.CanExecute(null));
                details.SheetName = "Rooms";
                details.StartingRow = 3;
                Assert.Equal("Sheet1", page.SheetName);
                Assert.True(details.SaveCommand.CanExecute(null));

                details.SaveCommand.Execute(null);
                Assert.Equal("Rooms|3|1", kernel.Scalar("SELECT sheet_name || '|' || starting_row || '|' || starting_column FROM excel_export_page WHERE id = 5"));
                Assert.False(details.SaveCommand.CanExecute(null));
                Assert.Equal(1, reloads);
            }
        }

        // Pasting a sheet copies its data sources; an attribute source that takes its rows from
        // a source of the same sheet takes them from that source's copy, not from the original.
        [Fact]
        public void A_pasted_attribute_source_refers_to_the_copy_of_its_sheets_source()
        {
            using (var kernel = new DomainServiceKernel())
            {
                kernel.Run("INSERT INTO excel_export (id, name) VALUES (1, 'Rooms');" +
                           "INSERT INTO excel_export_page (id, excel_export_id, sheet_name, starting_row, starting_column, position) VALUES (5, 1, 'Sheet1', 1, 1, 1);" +
                           "INSERT INTO excel_export_data_source (id, name, target_type, is_attribute, position, excel_export_page_id) VALUES (20, 'Rooms', 'Room', false, 1, 5);" +
                           "INSERT INTO excel_export_data_source (id, name, target_type, reference_data_source_id, reference_column, is_attribute, position, excel_export_page_id) VALUES (21, 'Room attributes', 'Room', 20, 'id', true, 2, 5);");
                var page = kernel.Get<IDbItemBuilder<ExcelExportPage>>().GetItem(5);
                page.DataSources = kernel.Get<IDbItemBuilder<ExcelExportDataSource>>().GetAllItems().ToList();
                var export = kernel.Get<IDbItemBuilder<ExcelExport>>().GetItem(1);
                export.Pages = new List<ExcelExportPage> { page };

                // As the program binds it (004's NinjectModules).
                kernel.Kernel.Bind<IDbItemPersisterFactory>().To<DbItemPersisterFactory>();
                var copy = kernel.Get<IExcelReportService>().CopyPage(page, export);

                Assert.Equal(kernel.Scalar($"SELECT id FROM excel_export_data_source WHERE excel_export_page_id = {copy.Id} AND name = 'Rooms'"),
                             kernel.Scalar($"SELECT reference_data_source_id FROM excel_export_data_source WHERE excel_export_page_id = {copy.Id} AND name = 'Room attributes'"));
            }
        }
    }
}
