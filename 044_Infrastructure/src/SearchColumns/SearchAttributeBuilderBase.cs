/*
 * Builds search-column metadata for an item type. The builder gets a property mapper for ForType
 * from the factory, lists the mapper's basic search attribute definitions and turns each into an
 * attribute descriptor for the search editor. GetSearchColumnDescriptors is the virtual hook that
 * decides which descriptors become search columns, and by default it returns all of them. The
 * generic builder fixes ForType to TItem, while the fallback builder starts at DbParametricItem
 * and is retargeted through SetForType after construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property;
using Infrastructure.ORM.Property.Mapper;

namespace Infrastructure.SearchColumns
{
    /// <summary>
    /// ForType and the mapper factory are the only state. Every query method reads ForType at call
    /// time, so its results follow the current target type.
    /// </summary>
    public abstract class SearchAttributeBuilderBase : ISearchAttributeBuilder
    {
        protected SearchAttributeBuilderBase(Type forType,
            IItemPropertyMapperFactory propertyMapperFactory)
        {
            PropertyMapperFactory = propertyMapperFactory;
            ForType = forType;
        }

        /// <summary>
        /// The setter is protected so a builder obtained from a container can be pointed at another
        /// type afterwards, as the fallback builder does.
        /// </summary>
        public Type ForType { get; protected set; }
        protected IItemPropertyMapperFactory PropertyMapperFactory { get; }

        public IEnumerable<DbAttributeDefinition> GetBasicSearchAttributeDefinition()
        {
            // A mapper is requested from the factory on every call, and the definitions come from
            // a search-column builder wrapped around that mapper.
            return new ItemPropertyMapperSearchColumnBuilder(PropertyMapperFactory.Get(ForType))
                .GetBasicSearchAttributeDefinition();
        }

        public IEnumerable<IAttributeDescriptor> GetAllAttributeDescriptorsForSearchEditor()
        {
            var searchColumns = GetBasicSearchAttributeDefinition();
            var descriptorBuilder = new ItemPropertyMapperAttributeDescriptorBuilder(PropertyMapperFactory.Get(ForType));

            // Select is deferred, so descriptors are created only when the result is enumerated,
            // and again on each enumeration.
            var searchAttributeDescriptors = searchColumns.Select(descriptorBuilder.GetAttributeDescriptorForAttributeDefinition);

            return searchAttributeDescriptors;
        }

        /// <summary>
        /// Subclasses override this to choose which descriptors appear as search columns.
        /// </summary>
        public virtual IEnumerable<IAttributeDescriptor> GetSearchColumnDescriptors()
        {
            return GetAllAttributeDescriptorsForSearchEditor();
        }

        /// <summary>
        /// Configures relMapper as a value-options attribute over options, then turns its exposed
        /// definition into a descriptor. ExposeAsAttribute is read only after that configuration.
        /// </summary>
        /// <summary>Fixed options: no source item type is needed to offer them.</summary>
        protected static IAttributeDescriptor AddOptionsAttribute<T>(IRuntimeItemPropertyMapper<T> relMapper,
            FormattableString labelFormat, FormattableString groupFormat, IList<T> options, System.Linq.Expressions.Expression<System.Func<T, string>> displayPropertyLambda,
            IItemPropertyMapperAttributeDescriptorBuilder mapperBuilder)
            where T : DbParametricItem, new() =>
            AddOptionsAttribute<DbParametricItem, T>(relMapper, labelFormat, groupFormat, options, displayPropertyLambda, mapperBuilder);

        /// <summary>
        /// TDbItem is the item type handed to the mapper's value-options setup. The overload with
        /// one type argument passes DbParametricItem for it.
        /// </summary>
        protected static IAttributeDescriptor AddOptionsAttribute<TDbItem, T>(IRuntimeItemPropertyMapper<T> relMapper, 
            FormattableString labelFormat, FormattableString groupFormat, IList<T> options, System.Linq.Expressions.Expression<System.Func<T, string>> displayPropertyLambda,
            IItemPropertyMapperAttributeDescriptorBuilder mapperBuilder)
            where TDbItem : DbParametricItem
            where T : DbParametricItem, new()
        {
            relMapper.AsValueOptionsAttribute<TDbItem, string>(labelFormat, groupFormat, false,
                options, displayPropertyLambda);

            var def = relMapper.ExposeAsAttribute;
            var relDescriptor = mapperBuilder.GetAttributeDescriptorForAttributeDefinition(def);
            return relDescriptor;
        }

    }

    /// <summary>
    /// Generic base for builders tied to one item type at compile time; ForType starts as
    /// typeof(TItem).
    /// </summary>
    public class SearchAttributeBuilderBase<TItem> : SearchAttributeBuilderBase, ISearchAttributeBuilder<TItem>
        where TItem : DbParametricItem, new()
    {
        public SearchAttributeBuilderBase(IItemPropertyMapperFactory propertyMapperFactory)
            : base(typeof(TItem), propertyMapperFactory)
        {
        }

        /// <summary>
        /// Fetched from the factory on every access, already typed to TItem.
        /// </summary>
        protected IItemPropertyMapper<TItem> PropertyMapper => PropertyMapperFactory.Get<TItem>();

        /// <summary>
        /// Each call creates a new typed descriptor builder over PropertyMapper.
        /// </summary>
        protected IItemPropertyMapperAttributeDescriptorBuilder<TItem> CreateAttributeDescriptor()
        {
            return ItemPropertyMapperAttributeDescriptorBuilder.Create(PropertyMapper);
        }
    }

    /// <summary>
    /// Fallback builder used when no type-specific builder exists. It is constructed for
    /// DbParametricItem and the factory retargets it with SetForType before handing it out.
    /// </summary>
    class SearchAttributeBuilderDefault : SearchAttributeBuilderBase
    {
        public SearchAttributeBuilderDefault(IItemPropertyMapperFactory propertyMapperFactory)
            : base(typeof(DbParametricItem), propertyMapperFactory)
        {
        }

        public void SetForType(Type type)
        {
            ForType = type;
        }

        /// <summary>
        /// Returns the same descriptors as the base: every basic search definition for ForType.
        /// </summary>
        public override IEnumerable<IAttributeDescriptor> GetSearchColumnDescriptors()
        {
            return GetAllAttributeDescriptorsForSearchEditor();
        }
    }
}
