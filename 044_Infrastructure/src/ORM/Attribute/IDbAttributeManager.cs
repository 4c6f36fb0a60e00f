/*
 * Lists all attribute definitions and all available ones, and finds a single definition by its
 * name id.
 */
using System.Collections.Generic;

namespace Infrastructure.ORM.Attribute
{
    public interface IDbAttributeManager
    {
        List<DbAttributeDefinition> GetAllAttributeDefinitions();

        List<AttributeDefinition> GetAllAvilableAttributeDefinitions();

        DbAttributeDefinition GetAttributeDefinition(string nameId);
    }
}
