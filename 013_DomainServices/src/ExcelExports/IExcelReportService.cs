namespace Domain.Services.ExcelExports {
    using global::Domain;

    using global::System.Collections.Generic;
    using global::System.Linq;

    /// <summary>
    /// The ExcelReportService interface.
    /// </summary>
    public interface IExcelReportService
    {
        /// <summary>
        /// The get excel exports.
        /// </summary>
        /// <param name="user">The User interface</param>
        /// <param name="permission">The permission.</param>
        /// <returns>Collection of <see><cref>ExcelExport</cref></see></returns>
        IEnumerable<ExcelExport> GetExports(IUserIdentity user, IUserPermission permission);

        /// <summary>
        /// Copies an existing export.
        /// </summary>
        /// <param name="original">The original.</param>
        /// <returns>Copy of the input</returns>
        ExcelExport CopyExport(ExcelExport original);

        /// <summary>
        /// The copy page.
        /// </summary>
        /// <param name="original">The original.</param>
        /// <param name="toExport">The to export.</param>
        /// <returns>The <see cref="ExcelExportPage"/>.</returns>
        ExcelExportPage CopyPage(ExcelExportPage original, ExcelExport toExport);

        /// <summary>
        /// The copy data source.
        /// </summary>
        /// <param name="original">The original.</param>
        /// <param name="toPage">The to page.</param>
        /// <returns>The <see cref="ExcelExportDataSource"/>.</returns>
        ExcelExportDataSource CopyDataSource(ExcelExportDataSource original, ExcelExportPage toPage);

        /// <summary>
        /// The new export.
        /// </summary>
        /// <returns>The <see cref="ExcelExport"/>.</returns>
        ExcelExport NewExport();

        /// <summary>
        /// The new page.
        /// </summary>
        /// <param name="export">The export.</param>
        /// <returns>The <see cref="ExcelExportPage"/>.</returns>
        ExcelExportPage NewPage(ExcelExport export);

        /// <summary>
        /// The new data source.
        /// </summary>
        /// <param name="page">The page.</param>
        /// <returns>The <see cref="ExcelExportDataSource"/>.</returns>
        ExcelExportDataSource NewDataSource(ExcelExportPage page);

        /// <summary>
        /// The reloads an <see cref="ExcelExport"/>.  Required after certain admin tasks have been done, like changing the starting cell with
        /// a particular user/permission.
        /// </summary>
        /// <param name="export">The export.</param>
        /// <param name="permission">The permission.</param>
        /// <returns>A reloaded instance of <see cref="ExcelExport"/></returns>
        ExcelExport ReloadExport(ExcelExport export, IUserIdentity user, IUserPermission permission);
    }
}
