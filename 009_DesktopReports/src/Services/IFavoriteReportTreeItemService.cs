namespace Desktop.Reports.Services
{
    /// <summary>
    /// Favourites report tree: PDF favourites, then Excel export favourites.
    /// </summary>
    public interface IFavoriteReportTreeItemService : IReportTreeItemService
    {
    }
}
