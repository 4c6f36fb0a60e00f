/*
 * Translates attribute configurations for template occurrences into runtime configurations whose
 * elements point at attribute definitions this context can resolve. Each element's id is looked up
 * first in a small table of computed SQL attributes, then through the property mapper, and
 * elements that resolve to nothing are dropped. The result must still have a key attribute;
 * otherwise an exception lists the available attributes, which come from the same table and
 * mapper.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using Frontend.Infrastructure;
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts;
using Integration.Concepts.Configurations;

namespace Torvoza.Galtenix.Addins.Syncing
{
    public class TemplateOccurrenceConfigurationTranslator : IAttributeTranslator
    {
        /// <summary>
        /// Ids in this list keep their original definition and skip translation.
        /// </summary>
        private static readonly string[] ValidAttributes = new[] {
            "current_date",
            "current_datetime"
        };
        private readonly IItemPropertyMapper propertyMapper;

        public TemplateOccurrenceConfigurationTranslator(IItemPropertyMapper<TemplateOccurrence> propertyMapper)
        {
            this.propertyMapper = propertyMapper;
        }

        public IEnumerable<DbAttributeDefinition> GetAllAvailableAttributes()
        {
            // Union drops repeated entries, so the definition shared by both table keys is listed
            // once.
            return GetTranslateRuntimeAttributesDictionary().Values.Union<DbAttributeDefinition>(propertyMapper.GetAllProperties().OfType<DbAttributeDefinition>());
        }

        public IAttributeConfigurationExtended Translate(IAttributeConfiguration source)
        {
            var elements = new List<IAttributeConfigurationElement>();

            foreach (var configElement in source.Elements)
            {
                // Elements without a source definition are skipped; e.g. current_date passes
                // through unchanged, while occurrence_id becomes the computed unique_quantity_id
                // definition.
                var attDef = configElement.GaltenixAttributeDefinition == null ? null : !ValidAttributes.Contains(configElement.GaltenixAttributeDefinition.StringId) ? GetTranslatedAttributeDefinition(configElement.GaltenixAttributeDefinition.StringId) : configElement.GaltenixAttributeDefinition;

                if (attDef != null)
                {
                    elements.Add(configElement.Clone(attDef));
                }
            }

            var translateConfiguration = new RuntimeAttributeConfiguration(source.Name + " (translated)", elements);

            // Raised when the translated elements yield no key attribute; the message names each
            // available attribute by label, or by id when the label is empty, and DefaultIfEmpty
            // keeps Aggregate from throwing when there are none.
            if (translateConfiguration.KeyAttributeDefinition == null)
            {
                throw new GaltenixException(string.Format("There is a limited set of attributes you can use as a key for Template Occurrences. Please use one of the following: {0}",
                      this.GetAllAvailableAttributes().Select(a => string.IsNullOrEmpty(a.Label) ? a.StringId : a.Label).DefaultIfEmpty("<None>").Aggregate((res, next) => { return res + ", " + next; })));
            }
            return translateConfiguration;
        }

        private AttributeDefinition GetTranslatedAttributeDefinition(string stringId)
        {
            // The table is rebuilt on each lookup, so the computed definition is a new object on
            // every call.
            var translatorDictionary = GetTranslateRuntimeAttributesDictionary();

            if (translatorDictionary.ContainsKey(stringId))
            {
                return translatorDictionary[stringId];
            }

            var foundProperty = default(AttributeDefinition);
            // The mapper's result is returned whether or not the lookup succeeded; Translate drops
            // the element when it is null.
            propertyMapper.TryGetPropertyRecursiveById(stringId, out foundProperty);
            return foundProperty;
        }

        private Dictionary<string, DbAttributeDefinition> GetTranslateRuntimeAttributesDictionary()
        {
            // Builds a text attribute from a SQL expression joining room id, article id and
            // quantity id with underscores, COALESCE turning a missing article or quantity id into
            // 0, e.g. room 5 with no article and quantity 9 gives 5_0_9.
            var uniqueIdAttributeDefinition =
                    new DbSelectAttributeDefinitionBuilder<TemplateOccurrence>("unique_quantity_id",
                        "article_std_room_quantity.room_id || '_' || COALESCE(article_std_room_quantity.article_id, 0) || '_' || COALESCE(article_std_room_quantity.quantity_id, 0)").WithLabelConstant("LANG_OCCURRENCE_ID").WithAttributeType(new AttributeType(AttributeDataType.Text)).Build();

            // Both ids map to the same definition, so a configuration may name the key either way.
            return new Dictionary<string, DbAttributeDefinition> {{"unique_quantity_id", uniqueIdAttributeDefinition},
                              {"occurrence_id", uniqueIdAttributeDefinition}};
        }
    }
}
