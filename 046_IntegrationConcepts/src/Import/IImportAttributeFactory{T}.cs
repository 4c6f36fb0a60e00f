/*
 * A typed factory that returns an import attribute directly, not wrapped in Maybe.
 */
using Infrastructure.ORM;

namespace Integration.Concepts.Import
{
    public interface IImportAttributeFactory<T>
    {
        IImportAttribute Get(IAttributeDefinition definition);
    }
}
