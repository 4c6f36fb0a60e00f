using Desktop.Reports.ExcelExport.ViewModels;
using Domain;
using Galtenix.Tests.Domain;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Xunit;

namespace Galtenix.Tests.DesktopParts
{
    public class ExcelExportPageTests
    {
        // D22: the Excel export dialog's page details edit a copy of the sheet name and start cell; save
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
    }
}
