/*
 * Clears its value on a given item when that item is reloaded.
 */
namespace Infrastructure.ORM.Attribute
{
    public interface IClearValueOnReload
    {
        void ClearValue(DbParametricItem forItem);
    }
}
