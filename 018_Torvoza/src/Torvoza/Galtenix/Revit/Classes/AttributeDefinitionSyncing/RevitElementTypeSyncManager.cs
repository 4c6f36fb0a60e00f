using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Domain = Torvoza.Galtenix.Domain;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Addins.Syncing;
using Integration.Concepts;
using Integration.Concepts.Syncing;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing
{
    /// <summary>
    /// Sync manager for elementType synchronization between Revit and GALTENIX
    /// </summary>
    public class RevitElementTypeSyncManager : RevitSyncManager<RevitElementType, Domain.Article>
    {
        public RevitElementTypeSyncManager(IAttributeConfiguration config, IEnumerable<string> preservedAttributes)
            : base(config, preservedAttributes)
        { }
        public RevitElementTypeSyncManager(IAttributeConfiguration config)
            : this(config, Enumerable.Empty<string>())
        { }

        /// <summary>
        /// Hides the base SyncMatch so that raw Revit element types can be wrapped before matching.
        /// </summary>
        public new SyncMatchResult<RevitElementType, Domain.Article> SyncMatch(IEnumerable<Domain.Article> galtenixItems,
            IEnumerable<ElementType> symbols, IRevitCommandData data, bool oneToMany = false)
        {
            // A null symbol list becomes an empty list, so matching still runs against the GALTENIX
            // articles alone.
            IEnumerable<RevitElementType> revitSymbols = new List<RevitElementType>();

            if (symbols != null)
            {
                // The Select is lazy, so the wrappers are created only when the base method
                // enumerates them.
                revitSymbols = symbols.Select(sym => new RevitElementType(sym));
            }

            // The command data is not passed on.
            return base.SyncMatch(galtenixItems, revitSymbols, oneToMany);

        }
    }
}
