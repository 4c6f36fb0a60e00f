/*
 * Returns the import attribute for a definition, wrapped in Maybe so the result can be Nothing.
 */
using Infrastructure.ORM.Attribute;
using Infrastructure.Syntax;

namespace Integration.Concepts.Import
{
    public interface IImportAttributeFactory
    {
        Maybe<IImportAttribute> Get(AttributeDefinition definition);
    }
}
