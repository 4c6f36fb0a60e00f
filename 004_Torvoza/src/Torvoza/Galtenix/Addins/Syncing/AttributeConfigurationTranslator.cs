/*
 * Translates attribute configurations and definitions from old string ids to current attribute
 * definitions. GetTranslatedAttributeDefinition resolves an id in a fixed order: first the
 * runtime-attribute dictionary, keyed by old id; then the old-to-new id map; then the property
 * mapper, searched recursively. Subclasses supply both dictionaries, and they are fetched again on
 * every call. Callers that pass allowEmptyValue get back what the mapper returned for a failed
 * lookup; the other callers get an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts;
using Integration.Concepts.Syncing;
using Integration.Concepts.Configurations;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.ORM;

namespace Torvoza.Galtenix.Addins.Syncing
{
    public abstract class AttributeConfigurationTranslator : IAttributeTranslator, IConfigAttributeIdTranslator
    {
        private readonly IItemPropertyMapper propertyMapper;

        protected AttributeConfigurationTranslator(IItemPropertyMapper propertyMapper)
        {
            this.propertyMapper = propertyMapper;
        }

        //Key = old Id, Value = new Id
        protected abstract Dictionary<string, string> GetTranslateIdsDictionary();
        //Key = oldId(stringId) of attribute, Value = new attribute
        protected abstract Dictionary<string, DbAttributeDefinition> GetTranslateRuntimeAttributesDictionary();

        /// <summary>
        /// Drops elements that have no Galtenix definition or whose definition cannot be resolved,
        /// and clones the rest with the translated definition. A source named "Doors" yields "Doors
        /// (translated)".
        /// </summary>
        public IAttributeConfigurationExtended Translate(IAttributeConfiguration source)
        {
            var runtimeElements = new List<IAttributeConfigurationElement>();
            foreach (var element in source.Elements)
            {
                var attributeDefinition = element.GaltenixAttributeDefinition == null
                    ? null
                    : GetTranslatedAttributeDefinition(element.GaltenixAttributeDefinition.StringId, true);
                if (attributeDefinition != null)
                {
                    runtimeElements.Add(element.Clone(attributeDefinition));
                }
            }
            return new RuntimeAttributeConfiguration(source.Name + " (translated)", runtimeElements);
        }

        public IEnumerable<DbAttributeDefinition> Translate(IAttributeDefinition source)
        {
            // A lookup failure here throws ArgumentException, because empty values are not
            // allowed.
            return GetTranslatedAttributeDefinition(source.StringId, false).ToDbAttributes();
        }

        public bool CanTranslate(IAttributeDefinition source)
        {
            // Uses the lenient lookup, so an unknown id yields false instead of an exception.
            return GetTranslatedAttributeDefinition(source.StringId, true) != null;
        }

        public string TranslateId(string oldId)
        {
            var dictionary = GetTranslateIdsDictionary();
            // Ids missing from the map pass through unchanged.
            return dictionary.ContainsKey(oldId) ? dictionary[oldId] : oldId;
        }

        public string InverseTranslateId(string newId)
        {
            // Reverse lookup by value. If several old ids map to the same new id, the first pair
            // in dictionary enumeration order wins. With no match the default pair's null Key
            // makes the method return newId.
            return GetTranslateIdsDictionary().FirstOrDefault(t => t.Value == newId).Key ?? newId;
        }

        private AttributeDefinition GetTranslatedAttributeDefinition(string stringId, bool allowEmptyValue)
        {
            var dictionary = GetTranslateRuntimeAttributesDictionary();
            // Runtime attributes take precedence and skip the id map and the mapper entirely.
            if (dictionary.ContainsKey(stringId)) return dictionary[stringId];

            var idDict = GetTranslateIdsDictionary();
            var id = idDict.ContainsKey(stringId) ? idDict[stringId] : stringId;
            AttributeDefinition attrDefinition;
            // Lookup uses the mapped id, but the error message reports both the mapped id and the
            // old one.
            if (!propertyMapper.TryGetPropertyRecursiveById(id, out attrDefinition) && !allowEmptyValue)
            {
                throw new ArgumentException(string.Format("Unable to find 'new' attribute definition '{0}' for old id: '{1}'", id, stringId));
            }
            return attrDefinition;
        }
    }
}
