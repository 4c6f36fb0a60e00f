/*
 * Creates new entities of any DbParametricItem type that has a parameterless constructor.
 */
using Infrastructure.ORM;

namespace Integration.Office.Import
{
    public interface ICreateNewItemFactory
    {
        TEntity CreateNewItem<TEntity>() where TEntity : DbParametricItem, new();
    }
}
