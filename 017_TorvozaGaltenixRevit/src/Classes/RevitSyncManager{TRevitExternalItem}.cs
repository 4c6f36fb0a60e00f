/*
 * Specializes the generic sync manager for Revit items: it names the external application "Revit"
 * and reads key values through RevitUtils from each item's underlying Revit element, using that
 * element's own document.
 */
using Torvoza.Galtenix.Classes;
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Classes.Item;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Torvoza.Galtenix.ViewModel;

namespace Torvoza.Galtenix.Revit.Classes
{
    /// <summary>
    /// Abstract sync revit 
    /// </summary>
    public abstract class RevitSyncManager<TRevitExternalItem> : SyncManagerBase<RevitSyncMatchResult<TRevitExternalItem>, RevitLinkedItem<TRevitExternalItem>, TRevitExternalItem>
        where TRevitExternalItem : class,IRevitExternalItem
    {

        protected RevitSyncManager(AttributeConfiguration config)
            : base(config)
        {
        }

        public override string ExternalLinkedApplicationName
        {
            get { return "Revit"; }
        }

        /// <summary>
        /// Both key readers pass the element's own document, so items from different documents are
        /// each read against the document they belong to.
        /// </summary>
        public override string GetElementKeyValueAsString(TRevitExternalItem revitItem, IExternalAttributeDefinition externalAttributeKeyDefinition)
        {
            return RevitUtils.GetElementKeyValueAsString(revitItem.RevitBaseElement.Document, revitItem.RevitBaseElement, externalAttributeKeyDefinition);
        }

        public override object GetElementKeyValue(TRevitExternalItem revitItem, IExternalAttributeDefinition externalAttributeKeyDefinition)
        {
            return RevitUtils.GetElementKeyValue(revitItem.RevitBaseElement.Document, revitItem.RevitBaseElement, externalAttributeKeyDefinition);
        }
    }
}
