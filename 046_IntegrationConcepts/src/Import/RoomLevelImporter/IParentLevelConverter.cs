/*
 * Declares a converter that reports whether it handles an import attribute, takes attribute values
 * set on a DbParametricItem, processes an item's values with a context and logger, returning a
 * bool, and clears held values.
 */
using Infrastructure.ORM;

namespace Integration.Concepts.Import.RoomLevelImporter
{
    public interface IParentLevelConverter
    {
        bool CanProcessAttributeValue(IImportAttribute forAttribute);
        void SetItemAttributeValue(DbParametricItem onItem, ImportConfigurationElement configurationElement, 
            object value, IImportDataContext context, ImportLogger logger);

        bool ProcessItemAttributeValues(DbParametricItem onItem, IImportDataContext context, ImportLogger logger);
        void ClearItemAttributeValues();
    }
}
