/*
 * Implements IImportSession as a no-op. ProcessItemAttributeValues reports success,
 * ShouldSetItemAttributeValueToSession declines every attribute, and the clear and set methods
 * ignore their arguments.
 */
using Domain;
using Infrastructure.ORM;

namespace Integration.Concepts.Import
{
    public class EmptyImportSession : IImportSession
    {
        public void ClearItemAttributeValues()
        {
        }

        public bool ProcessItemAttributeValues(DbParametricItem onItem, IImportDataContext context,
            ImportLogger logger)
        {
            return true;
        }

        public bool ShouldSetItemAttributeValueToSession(IImportAttribute forAttribute)
        {
            return false;
        }

        public void SetItemAttributeValue(DbParametricItem onItem, ImportConfigurationElement configurationElement,
            object value, IImportDataContext context, ImportLogger logger)
        {
        }
    }
}
