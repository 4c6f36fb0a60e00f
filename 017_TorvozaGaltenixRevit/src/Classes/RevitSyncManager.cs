/*
 * Adapts the shared sync manager to Revit by wrapping Revit elements as external items and
 * matching them against database items. The abstract core fixes the linked application name and
 * reads key values through RevitUtils, using each item's base element and that element's own
 * document. The article, element-type and spatial subclasses each take raw Revit elements (family
 * symbols, element types, spatial elements), wrap them lazily with the command data, and hand the
 * wrapped sequence to the inherited SyncMatch. The spatial manager can also reload zone lists when
 * it is built, and it decides which configured attributes a clear touches.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Revit.Classes
{
    #region Core

    /// <summary>
    /// TRevitExternalItem must expose a RevitBaseElement, which both key readers below depend on to
    /// reach the element and its document.
    /// </summary>
    public abstract class RevitSyncManager<TRevitExternalItem, TDbItem> : SyncManagerBase<TRevitExternalItem, TDbItem>
            where TRevitExternalItem : class, IRevitExternalItem
            where TDbItem : DbItem
    {
        #region Protected Constructors

        protected RevitSyncManager(AttributeConfiguration config) : base(config)
        {
        }

        #endregion Protected Constructors

        #region Public Properties

        /// <summary>
        /// Constant label naming Revit as the application on the external side of each link.
        /// </summary>
        public override string ExternalLinkedApplicationName
        {
            get { return "Revit"; }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// The element's own Document is passed with it, so items from different open documents are
        /// read against the document they belong to.
        /// </summary>
        public override string GetElementKeyValueAsString(TRevitExternalItem revitItem, IExternalAttributeDefinition externalAttributeKeyDefinition)
        {
            return RevitUtils.GetElementKeyValueAsString(revitItem.RevitBaseElement.Document, revitItem.RevitBaseElement, externalAttributeKeyDefinition);
        }

        /// <summary>
        /// Same lookup as GetElementKeyValueAsString, but returns the raw value instead of its
        /// string form.
        /// </summary>
        public override object GetElementKeyValue(TRevitExternalItem revitItem, IExternalAttributeDefinition externalAttributeKeyDefinition)
        {
            return RevitUtils.GetElementKeyValue(revitItem.RevitBaseElement.Document, revitItem.RevitBaseElement, externalAttributeKeyDefinition);
        }

        #endregion Public Methods
    }

    #endregion Core

    #region Article

    public class RevitArticleSyncManager : RevitSyncManager<RevitArticle, Article>
    {
        #region Public Constructors

        public RevitArticleSyncManager(AttributeConfiguration config) : base(config)
        {
        }

        #endregion Public Constructors

        #region Public Methods

        /// <summary>
        /// A null symbol sequence becomes an empty list, so the inherited SyncMatch always gets a
        /// sequence. The Select is deferred: RevitArticle wrappers are built only when the base
        /// enumerates, and enumerating twice builds new wrappers.
        /// </summary>
        public SyncMatchResultBase<RevitArticle, Article> SyncMatch(IEnumerable<Article> galtenixItems, IEnumerable<FamilySymbol> symbols, IRevitCommandData data,
                                                            bool oneToMany = false)
        {
            IEnumerable<RevitArticle> revitArticles = new List<RevitArticle>();
            if (symbols != null)
            {
                revitArticles = symbols.Select(sym => new RevitArticle(sym, data));
            }

            return SyncMatch(galtenixItems, revitArticles, oneToMany);
        }

        #endregion Public Methods
    }

    public class RevitElementTypeSyncManager : RevitSyncManager<RevitElementType, Article>
    {
        #region Public Constructors

        public RevitElementTypeSyncManager(AttributeConfiguration config) : base(config)
        {
        }

        #endregion Public Constructors

        #region Public Methods

        /// <summary>
        /// Same wrapping and null handling as RevitArticleSyncManager.SyncMatch, but it accepts any
        /// ElementType, and each one is still matched against Article rows.
        /// </summary>
        public SyncMatchResultBase<RevitElementType, Article> SyncMatch(IEnumerable<Article> galtenixItems, IEnumerable<ElementType> symbols,
                                                                IRevitCommandData data, bool oneToMany = false)
        {
            IEnumerable<RevitElementType> revitArticles = new List<RevitElementType>();
            if (symbols != null)
            {
                revitArticles = symbols.Select(sym => new RevitElementType(sym, data));
            }

            return SyncMatch(galtenixItems, revitArticles, oneToMany);
        }

        #endregion Public Methods
    }

    #endregion Article

    #region Space

    public class RevitSpatialElementSyncManager<TSpatialDbItem> : RevitSyncManager<RevitSpatialElement, TSpatialDbItem>
            where TSpatialDbItem : SpatialDbItem
    {
        #region Public Constructors

        /// <summary>
        /// With reloadZones set, each configured element whose Galtenix definition is a
        /// RoomZoneAttributeDefinition has its value definition reload zones before the manager is
        /// used. With the default false, nothing is reloaded.
        /// </summary>
        public RevitSpatialElementSyncManager(AttributeConfiguration config, bool reloadZones = false) : base(config)
        {
            if (reloadZones)
                config.Elements.Where(e => e.GaltenixAttributeDefinition is RoomZoneAttributeDefinition)
                      .Select(e => e.GaltenixAttributeDefinition)
                      .Cast<RoomZoneAttributeDefinition>()
                      .ForEach(def => def.ValueAttributeDefinition.ReloadZones());
        }

        #endregion Public Constructors

        #region Public Methods

        public SyncMatchResultBase<RevitSpatialElement, TSpatialDbItem> SyncMatch(IEnumerable<TSpatialDbItem> galtenixItems,
                                                                          IEnumerable<SpatialElement> spatialElements, IRevitCommandData data,
                                                                          bool oneToMany = false)
        {
            // Null spatial elements are turned into an empty sequence, as in the other SyncMatch
            // overloads.
            IEnumerable<RevitSpatialElement> revitSpatialElements = new List<RevitSpatialElement>();
            if (spatialElements != null)
            {
                revitSpatialElements = spatialElements.Select(elem => new RevitSpatialElement(elem, data));
            }

            return base.SyncMatch(galtenixItems, revitSpatialElements, oneToMany);
        }

        /// <summary>
        /// Clears every configured attribute except those whose external definition is a
        /// ModelNameAttribute, so those values are kept.
        /// </summary>
        public override void ClearValues(DbItem galtenixItem)
        {
            base.ClearValues(galtenixItem, Configuration.Elements.Where(e => !(e.ExternalAttributeDefinition is ModelNameAttribute)));
        }

        /// <summary>
        /// Unlike ClearValues, passes the whole configuration, ModelNameAttribute entries included.
        /// </summary>
        public void ClearAllValues(DbItem galtenixItem)
        {
            base.ClearValues(galtenixItem, Configuration.Elements);
        }

        #endregion Public Methods
    }

    #endregion Space
}
