/*
 * Attribute read from the database: its select alias, its returning select part and a loader for
 * its value.
 */
namespace Infrastructure.ORM.Attribute
{
    public interface IPersistedAttribute
    {
        string SelectAs { get; }

        string ReturningSelectPart { get; }

        bool LoadPersistedValue(object value, DbParametricItem onItem);
    }
}
