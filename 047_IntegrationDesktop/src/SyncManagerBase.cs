/*
 * Adds matching of database items to external elements on top of the sync data manager. The
 * shorter constructors chain to the full one with empty preserved-attribute collections, and the
 * shortest also creates its own MessageBoxService. Match builds a new Matcher from the shared
 * configuration on each call and returns its result unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using Frontend.WPF.Services;
using Integration.Concepts;
using Integration.Concepts.Model;
using Integration.Concepts.Syncing;
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.ORM;


namespace Integration.Desktop
{
    public abstract class SyncManagerBase<TExternalElement, TDbItem> : SyncDataManagerBase<TDbItem>, IMatcher<TExternalElement, TDbItem>
        where TExternalElement : IExternalItem
        where TDbItem : IParametricItem
    {
        protected SyncManagerBase(IAttributeConfiguration config, IEnumerable<string> preservedAttributes, IMessageBoxService messageBoxService, IEnumerable<IExternalAttributeDefinition> preservedExternalAttributes)
            : base(config, preservedAttributes, messageBoxService, preservedExternalAttributes)
        {
        }

        protected SyncManagerBase(IAttributeConfiguration config, IMessageBoxService messageBoxService) :
            this(config, Enumerable.Empty<string>(), messageBoxService, Enumerable.Empty<IExternalAttributeDefinition>())
        {
        }

        protected SyncManagerBase(IAttributeConfiguration config) :
            this(config, Enumerable.Empty<string>(), new MessageBoxService(), Enumerable.Empty<IExternalAttributeDefinition>())
        {
        }

        /// <summary>
        /// oneToMany is passed to the Matcher unchanged; the method is virtual, so a subclass may
        /// match in its own way.
        /// </summary>
        public virtual SyncMatchResult<TExternalElement, TDbItem> Match(IEnumerable<TDbItem> galtenixItems, IEnumerable<TExternalElement> externalElements, bool oneToMany = false)
        {
            SyncMatchResult<TExternalElement, TDbItem> syncMatchResult = new Matcher<TExternalElement, TDbItem>(Configuration).Match(galtenixItems, externalElements, oneToMany);

            return syncMatchResult;
        }
    }
}
