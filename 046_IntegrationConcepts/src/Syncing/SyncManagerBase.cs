using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Infrastructure;
using Infrastructure.ORM;
using Integration.Concepts.Model;

namespace Integration.Concepts.Syncing
{
    /// <summary>
    /// Base class for integration plugins that transfers/syncs data from galteNix to external applications.
    /// </summary>
    /// <typeparam name="TExternalElement">The type of the t external element.</typeparam>
    /// <remarks>
    /// Constructor parameters also get exposed to the matcher and syncmanager views through the ViewModel
    /// The integration plugin should use these constructor parameter if needed.
    /// </remarks>
    public abstract class SyncManagerBase<TExternalElement, TDbItem> : SyncDataManagerBase, IMatcher<TExternalElement, TDbItem>, ICanWriteKeyData where TExternalElement : class, IExternalItem where TDbItem : IParametricItem
    {
        /// <summary>
        /// Gets the element key value as string.
        /// </summary>
        /// <param name="externalElement">The element.</param>
        /// <param name="externalAttributeKeyDefinition">The external attribute key definition.</param>
        /// <returns></returns>
        public abstract string GetElementKeyValueAsString(IExternalItem externalElement, IExternalAttributeDefinition externalAttributeKeyDefinition);

        /// <summary>
        /// Preserved attribute ids are matched against StringId when clearing database-bound
        /// values.
        /// </summary>
        protected SyncManagerBase(IAttributeConfiguration config, IEnumerable<string> preservedAttributes) : base(config, preservedAttributes) { }
        protected SyncManagerBase(IAttributeConfiguration config) : this(config, Enumerable.Empty<string>()) { }

        /// <summary>
        /// A new matcher is built per call from the current configuration.
        /// </summary>
        public virtual SyncMatchResult<TExternalElement, TDbItem> Match(IEnumerable<TDbItem> galtenixItems, IEnumerable<TExternalElement> externalElements, bool oneToMany = false)
        {
            return new Matcher<TExternalElement, TDbItem>(Configuration).Match(galtenixItems, externalElements, oneToMany);
        }
    }
}
