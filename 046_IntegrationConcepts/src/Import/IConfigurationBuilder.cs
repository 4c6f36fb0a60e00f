/*
 * Builds import or update configurations from a map of import attributes to column ids. The update
 * form also takes the key attribute and its column id.
 */
using System.Collections.Generic;

namespace Integration.Concepts.Import
{
    public interface IConfigurationBuilder
    {
        ImportConfiguration GetImportConfiguration(Dictionary<IImportAttribute, string> importAttributeToColumnMap);

        UpdateConfiguration GetUpdateConfiguration(Dictionary<IImportAttribute, string> importAttributeToColumnMap, IImportAttribute attributeToUseAsKeyForUpdate, string attributeToUseAsKeyForUpdateColumnId);
    }
}
