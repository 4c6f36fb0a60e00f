/*
 * Concrete sync manager that stores the external application's name and reads an external item's
 * key as the StringValue of its element value. Matching, linking and value transfer come from the
 * base classes.
 */
using Integration.Concepts.Model;
using Integration.Concepts.Syncing;

namespace Integration.Concepts
{
    public class SyncManager<TExternalItem, TDbItem> : SyncManagerBase<TExternalItem, TDbItem> where TExternalItem : class, IExternalItem where TDbItem : Infrastructure.ORM.IParametricItem
    {

        /// <summary>
        /// The base constructor passes an empty preserved-attribute list, so clearing database
        /// values skips only read-only attributes.
        /// </summary>
        public SyncManager(IAttributeConfiguration config, string externalSystemName = "") : base(config)
        {
            ExternalLinkedApplicationName = externalSystemName;
        }

        public override string ExternalLinkedApplicationName { get; }

        public override string GetElementKeyValueAsString(IExternalItem externalElement, IExternalAttributeDefinition externalAttributeKeyDefinition)
        {
            return externalElement.GetElementValue(externalAttributeKeyDefinition).StringValue;
        }
    }
}
