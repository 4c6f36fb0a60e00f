/*
 * Persisted attribute that reports whether it is a returning attribute.
 */
namespace Infrastructure.ORM.Attribute
{
    public interface IDbReturningAttributeDefinition : IPersistedAttribute
    {
        bool IsReturningAttribute { get; }
    }
}
