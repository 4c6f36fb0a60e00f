using System.Linq;
using System.Collections.Generic;
using Infrastructure.ORM.Attribute;

namespace Infrastructure.ORM
{
    /// <summary>
    /// Base class for custom attribute handlers to manage attributes of types <see cref="AttributeDefinition"/> and <see cref="DbAttributeDefinition"/>
    /// </summary>
    /// <typeparam name="TSource"></typeparam>
    public abstract class DbItemBuilderCustomAttributeHandler<TSource> : IDbItemBuilderCustomAttributeHandler<TSource>
    {
        // The builders call the handler through the interface, with attribute interfaces.
        IEnumerable<IAttributeDefinition> IDbItemBuilderCustomAttributeHandler<TSource>.GetAttributesToHandle(IEnumerable<IAttributeDefinition> attributesToLoad) =>
            GetAttributesToHandle(attributesToLoad.OfType<AttributeDefinition>());

        void IDbItemBuilderCustomAttributeHandler<TSource>.LoadAttributeValues(IEnumerable<TSource> itemsToLoadAttributesFor, IEnumerable<IAttributeDefinition> customAttributesToLoad) =>
            LoadAttributeValues(itemsToLoadAttributesFor, customAttributesToLoad.OfType<AttributeDefinition>());

        /// <summary>
        /// Gets a list of all attributes that this custom handler takes responsibility for loading
        /// </summary>
        /// <param name="attributesToLoad">A list of all the attributes that the query that builds the the <see cref="IDbItemBuilderCustomAttributeHandler{TSource}" /> has access to</param>
        /// <returns>
        /// A list of all attributes that this custom builder wishes to manage
        /// </returns>
        public virtual IEnumerable<AttributeDefinition> GetAttributesToHandle(IEnumerable<AttributeDefinition> attributesToLoad)
        {
            // By default the handler claims no attributes, so the regular loading keeps all of
            // them unless a subclass overrides this and the matching load method.
            return new AttributeDefinition[] { };
        }

        /// <summary>
        /// Loads attribute values for the specified items <paramref name="itemsToLoadAttributesFor" />
        /// <para>Called before <see cref="LoadDbAttributeValues(IEnumerable{TSource}, IEnumerable{DbAttributeDefinition})" /></para>
        /// </summary>
        /// <param name="itemsToLoadAttributesFor">The items to load attributes for.</param>
        /// <param name="customAttributesToLoad">The custom attributes to load.</param>
        public virtual void LoadAttributeValues(IEnumerable<TSource> itemsToLoadAttributesFor, IEnumerable<AttributeDefinition> customAttributesToLoad)
        {
        }

        /// <summary>
        /// Gets a list of all attributes that this custom handler takes responsibility for loading
        /// </summary>
        /// <param name="attributesToLoad">A list of all the attributes that the query that builds the the <see cref="IDbItemBuilderCustomAttributeHandler{TSource}" /> has access to</param>
        /// <returns>
        /// A list of all attributes that this custom builder wishes to manage
        /// </returns>
        public virtual IEnumerable<DbAttributeDefinition> GetDbAttributesToHandle(IEnumerable<DbAttributeDefinition> attributesToLoad)
        {
            // By default no database attributes are claimed, so overriding LoadDbAttributeValues
            // alone has no effect unless this returns the attributes it should load.
            return new DbAttributeDefinition[] { };
        }

        /// <summary>
        /// Loads attribute values for the specified items <paramref name="itemsToLoadAttributesFor" />
        /// <para>Is called after <see cref="LoadAttributeValues(IEnumerable{TSource}, IEnumerable{AttributeDefinition})" /></para>
        /// </summary>
        /// <param name="itemsToLoadAttributesFor">The items to load attributes for.</param>
        /// <param name="customAttributesToLoad">The custom attributes to load.</param>
        public virtual void LoadDbAttributeValues(IEnumerable<TSource> itemsToLoadAttributesFor, IEnumerable<DbAttributeDefinition> customAttributesToLoad)
        {
        }

        /// <summary>
        /// Instantiates a new instance of <see cref="DbItemBuilderCustomAttributeHandler{TSource}"/>.
        /// </summary>
        protected DbItemBuilderCustomAttributeHandler()
        {
        }
    }
}
