/*
 * Persisted attribute written to a column. It gives the column name, the key flag, the
 * empty-to-null rule and the storage kind, plus the value to write, the last written value,
 * whether to write at all, and a callback once the value is written.
 */
namespace Infrastructure.ORM.Attribute
{
    public interface IPersistenceAttribute : IPersistedAttribute
    {
        string DbAttribName { get; }

        bool IsKey { get; }

        bool ReplaceEmptyWithNull { get; }

        AttributeStorageType AttributeStorageType { get; }

        object GetPersistValue(DbParametricItem item);

        object GetLastPersistedValue(DbParametricItem item);

        bool ShouldPersistValue(DbParametricItem item);

        void ValuePersisted(DbParametricItem item);
    }
}
