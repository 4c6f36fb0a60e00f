/*
 * Shared base for the Revit sync managers. It fixes the linked application name to "Revit" and
 * forwards its constructor arguments to SyncManagerBase.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Integration.Concepts;
using Integration.Desktop;
using Frontend.WPF.Services;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing
{
    public abstract class RevitSyncManager<TRevitExternalItem, TParametricItem> : SyncManagerBase<TRevitExternalItem, TParametricItem>
        where TRevitExternalItem : class, IRevitExternalItem
        where TParametricItem : Infrastructure.ORM.IParametricItem // has to be added because of internal usage in PersistingChangesPerformer
    {
        protected RevitSyncManager(IAttributeConfiguration config, IEnumerable<string> preservedAttributes, IMessageBoxService messageBoxService, IEnumerable<IExternalAttributeDefinition> preservedExternalAttributes)
            : base(config, preservedAttributes, messageBoxService, preservedExternalAttributes)
        {
        }

        /// <summary>
        /// Short form for derived managers: no preserved attribute names, no preserved external
        /// attributes, and a new MessageBoxService for user prompts.
        /// </summary>
        protected RevitSyncManager(IAttributeConfiguration config) : this(config, Enumerable.Empty<string>(), new MessageBoxService(), Enumerable.Empty<IExternalAttributeDefinition>())
        {
        }

        public override string ExternalLinkedApplicationName { get { return "Revit"; } }
    }
}
