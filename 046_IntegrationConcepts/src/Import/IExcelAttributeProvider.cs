/*
 * Provides import attributes for spreadsheet updates. It gives candidates for the update key,
 * which can be given optional definitions to load entities with, and it gives grouped regular and
 * dynamic-data attributes.
 */
using Infrastructure.ORM.Attribute;
using System.Collections.Generic;

namespace Integration.Concepts.Import
{
    public interface IExcelAttributeProvider
    {
        bool ContainsDynamicData { get; }

        IEnumerable<IImportAttribute> GetAttributesToUseAsKeyForUpdate(IEnumerable<AttributeDefinition> attributesToLoadEntitiesWith = null);

        IEnumerable<ImportAttributesGroup> GetRegularAttributesToUpdate();

        IEnumerable<ImportAttributesGroup> GetDynamicDataAttributesToUpdate();
    }
}
