/*
 * Reads an item's value through the definition and reports whether that value is loaded.
 */
namespace Infrastructure.ORM.Attribute
{
    public interface IGetValueThroughDefinition
    {
        object GetValue(DbParametricItem forItem);

        bool IsLoaded(DbParametricItem forItem);
    }
}
