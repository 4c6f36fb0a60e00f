/*
 * Lets callers name, by property expressions of T, which mapped attributes a version row analysis
 * covers, and returns this so the calls chain. Plain properties resolve through the global
 * DbItemMapperFactory and go to the base Analyze. Relations use the injected mapper factory to
 * find the related mapper and its prefix, then add one combined attribute built from the chosen
 * related columns.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Internal;
using Infrastructure.ORM.Property;
using Infrastructure.ORM.Property.Mapper;

namespace Domain.Services.Logs
{
    /// <summary>
    /// Typed variant that resolves attributes from property expressions of T.
    /// </summary>
    internal class DomainObjectVersionRowAnalyzer<T> : DomainObjectVersionRowAnalyzer where T : DbParametricItem, new()
    {
        private readonly IItemPropertyMapperFactory mapperFactory;

        /// <summary>
        /// The base works on object, and this lambda casts to T, so the analyzer must only ever be
        /// given T instances.
        /// </summary>
        public DomainObjectVersionRowAnalyzer(Func<T, int> getEntityIdFunc, IItemPropertyMapperFactory mapperFactory)
            : base(obj => getEntityIdFunc((T)obj))
        {
            this.mapperFactory = mapperFactory;
        }

        public DomainObjectVersionRowAnalyzer<T> Analyze<TRelatedItem>(Expression<Func<T, TRelatedItem>> propertyLambda)
        {
            // The definition comes from the global DbItemMapperFactory.Instance, not from the
            // injected mapperFactory.
            var definition = DbItemMapperFactory.Instance.Get<T>().GetProperty(propertyLambda);

            this.Analyze(definition);

            return this;
        }
        
        public DomainObjectVersionRowAnalyzer<T> Analyze<TRelatedItem>(Expression<Func<T, TRelatedItem>> propertyLambda, string customFieldLabel)
        {
            var definition = DbItemMapperFactory.Instance.Get<T>().GetProperty(propertyLambda);

            this.Analyze(definition, customFieldLabel);

            return this;
        }

        /// <summary>
        /// Describes the related item by attributes of its own type; the entry is labelled with the
        /// relation's prefix and combines those columns through the foreign key.
        /// </summary>
        public DomainObjectVersionRowAnalyzer<T> AnalyzeRelation<TRelatedItem>(Expression<Func<T, TRelatedItem>> sourcePropertyLambda, params Expression<Func<TRelatedItem, object>>[] relatedItemAttributeDefinitions) where TRelatedItem : DbParametricItem, new()
        {
            // The injected factory's mapper for T must be an ItemPropertyMapper<T>, because this
            // cast needs that type to get the related mapper and its prefix.
            var relatedMapperInfo = ((ItemPropertyMapper<T>)mapperFactory.Get(typeof(T))).GetRelatedMapperInfo(sourcePropertyLambda);
            var relatedMapper = (IItemPropertyMapper<TRelatedItem>)relatedMapperInfo.Mapper;

            // One related-item expression can map to several database attributes. SelectMany
            // flattens them, so two expressions mapping to one and two columns give three
            // attributes.
            var dbAttributes = relatedItemAttributeDefinitions.SelectMany(a => relatedMapper.GetProperty(a).ToDbAttributes()).ToList();

            var attrDef = DbItemMapperFactory.Instance.Get<T>().GetProperty(sourcePropertyLambda);

            this.AddAnalyzeAttribute(new DomainVersionRowAnalyzeCombinedAttribute(relatedMapperInfo.Prefix.ToString(), attrDef, dbAttributes));

            return this;
        }
    }

    
}
