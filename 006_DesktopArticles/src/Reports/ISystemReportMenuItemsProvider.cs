namespace Desktop.Articles.Reports
{
    using Desktop.Common.Toolbar.Controls;

    /// <summary>
    /// The report menu of the systems perspective's toolbar (bound to SystemReportMenuItemsProvider).
    /// </summary>
    public interface ISystemReportMenuItemsProvider : IMenuItemProvider
    {
    }
}
