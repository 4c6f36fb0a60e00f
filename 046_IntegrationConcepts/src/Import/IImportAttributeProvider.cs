/*
 * Supplies the attributes an import works with: those used as the key to find entities for update,
 * optionally given attribute definitions to load entities with, plus the regular and dynamic-data
 * attribute groups to write.
 */
using System.Collections.Generic;
using Infrastructure.ORM.Attribute;

namespace Integration.Concepts.Import
{
    public interface IImportAttributeProvider
    {
        bool ContainsDynamicData { get; }

        IEnumerable<IImportAttribute> GetAttributesToUseAsKeyForUpdate(IEnumerable<AttributeDefinition> attributesToLoadEntitiesWith = null);

        IEnumerable<ImportAttributesGroup> GetRegularAttributesToUpdate();

        IEnumerable<ImportAttributesGroup> GetDynamicDataAttributesToUpdate();
    }
}
