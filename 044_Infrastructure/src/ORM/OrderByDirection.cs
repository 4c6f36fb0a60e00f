/*
 * Sort direction; Asc and Desc are aliases equal to Ascending and Descending.
 */
namespace Infrastructure.ORM
{
    public enum OrderByDirection
    {
        Ascending,
        Descending,
        Asc = Ascending,
        Desc = Descending
    }
}
