using System.Collections.Generic;
using System.Linq;
using Infrastructure;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts.Syncing;
using Torvoza.Galtenix.ORM;
using Torvoza.Galtenix.Language;
using Infrastructure.ORM;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.ORM
{
    /// <summary>
    /// Provides the atrributes manager based on the <see cref="ItemPropertyMapper{TDbItem}"/>.
    /// </summary>
    /// <typeparam name="TItem">The type of the db item to explore</typeparam>
    /// <seealso cref="Integration.Concepts.Syncing.IItemPropertyMapperAttributeManager{TItem}" />
    public sealed class ItemPropertyMapperAttributeManager<TItem> : IItemPropertyMapperAttributeManager<TItem>, IDbAttributeManager where TItem : DbParametricItem, new()
    {
        /// <summary>
        /// Gets a list of all <see cref="AttributeDefinition"/> which are currently available.
        /// This can contain static attributes (without and suffix) as well as parametric atribtues with a sufffix.
        /// </summary>
        public List<AttributeDefinition> GetAllAvilableAttributeDefinitions()
        {
            // Appends two database-evaluated values to the labelled mapper attributes, so callers
            // can sync the database server's time at the moment of synchronization.
            var ret = this.GetAllAvilableAttributeDefinitionsWithLabelSet();
            var currentTimeDb = new DbSelectAttributeDefinition(
                "current-datetime-fromdb",
                "now()",
                "current_datetime",
                new AttributeType(AttributeDataType.Datetime))
            {
                Label = Language.Language.GetLang("LANG_LAST_SYNCRONIZED_DATE_AND_TIME"),
                LabelDescription = Language.Language.GetLang("LANG_GETS_CURRENT_DATE_AND_TIME_WHEN_THE_SYNCRONIZATION_IS_PERFORMED"),
                AttributeGroup = "Static values"
            };
            ret.Add(currentTimeDb);

            // Same source as the date-time entry, but the PostgreSQL cast to date drops the time
            // part.
            var currentDateDb = new DbSelectAttributeDefinition(
                "current-date-fromdb",
                "now()::date",
                "current_date",
                new AttributeType(AttributeDataType.Date))
            {
                Label = Language.Language.GetLang("LANG_LAST_SYNCRONIZED_DATE"),
                LabelDescription = Language.Language.GetLang("LANG_GETS_CURRENT_DATE_WHEN_THE_SYNCRONIZATION_IS_PERFORMED"),
                AttributeGroup = "Static values"
            };
            ret.Add(currentDateDb);
            return ret;
        }

        /// <summary>
        /// Gets a list of all <see cref="AttributeDefinition" /> of <see cref="DbAttributeDefinition" /> type which are currently available.
        /// This can contain static attributes (without and suffix) as well as parametric atribtues with a sufffix.
        /// </summary>
        public List<DbAttributeDefinition> GetAllAttributeDefinitions()
        {
            // Filters the full list down to database-backed definitions, so any entry of another
            // AttributeDefinition type is dropped here.
            return this.GetAllAvilableAttributeDefinitions().OfType<DbAttributeDefinition>().ToList();
        }

        public DbAttributeDefinition GetAttributeDefinition(string nameId)
        {
            // A new mapper is created on each call; an unknown id, or a match that is not a
            // DbAttributeDefinition, yields null.
            var mapper = ItemPropertyMapperFactory.Create<TItem>();
            return mapper.TryGetPropertyRecursiveById(nameId, out AttributeDefinition attributeDefinition)
                ? attributeDefinition as DbAttributeDefinition
                : null;
        }

        private List<AttributeDefinition> GetAllAvilableAttributeDefinitionsWithLabelSet()
        {
            var mapper = ItemPropertyMapperFactory.Create<TItem>();
            // Only attributes with a non-empty label are offered, so unlabelled mapper properties
            // never appear in the selectable list.
            var allProperties = mapper.PropertyGroups.SelectMany(g => g.Attributes).Where(p => !string.IsNullOrEmpty(p.Label)).ToList();

            foreach (var relatedprops in mapper.RelatedPropertiesMappers)
            {
                var allOtherProperties = relatedprops.Mapper.PropertyGroups.SelectMany(g => g.Attributes).Where(p => !string.IsNullOrEmpty(p.Label)).ToList();
                // Related-mapper attributes are grouped under the mapper's own group name, falling
                // back to its prefix when that name is empty.
                var groupName = string.IsNullOrEmpty(relatedprops.AttributeGroup) ? relatedprops.Prefix : relatedprops.AttributeGroup;
                foreach (var property in allOtherProperties)
                {
                    // This assigns the group directly on the mapper's attribute objects rather
                    // than on copies, so the grouping applies wherever those same objects are
                    // used.
                    property.AttributeGroup = groupName;
                }

                allProperties.AddRange(allOtherProperties);
            }

            return allProperties;
        }
    }
}
