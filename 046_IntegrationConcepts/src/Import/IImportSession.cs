/*
 * A non-generic import session. It decides which attributes it takes over, sets their values per
 * item, processes them with a context and a logger, and clears them.
 */
using Infrastructure.ORM;

namespace Integration.Concepts.Import
{
    public interface IImportSession
    {
        void ClearItemAttributeValues();

        bool ProcessItemAttributeValues(DbParametricItem onItem, IImportDataContext context, ImportLogger logger);

        bool ShouldSetItemAttributeValueToSession(IImportAttribute forAttribute);

        void SetItemAttributeValue(DbParametricItem onItem, ImportConfigurationElement configurationElement,
            object value, IImportDataContext context, ImportLogger logger);
    }
}
