/*
 * Sets a value on a given item through this definition.
 */
namespace Infrastructure.ORM.Attribute
{
    public interface ISetValueThroughDefinition
    {
        void SetValue(object value, DbParametricItem forItem);
    }
}
