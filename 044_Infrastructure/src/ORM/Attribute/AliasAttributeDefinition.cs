/*
 * Exposes an existing attribute definition under another string id. The constructor copies the
 * wrapped definition's read-only flag, label, help, group and type settings. Value reads, load
 * checks, writes and DB attribute lookups all go to the wrapped definition, so the alias keeps no
 * storage of its own.
 */
using System.Collections.Generic;
using System.Linq;

namespace Infrastructure.ORM.Attribute
{
    public class AliasAttributeDefinition : AttributeDefinition, IHasDependentDbAttributeDefinitions, IGetValueThroughDefinition, ISetValueThroughDefinition
    {
        private readonly AttributeDefinition definition;

        public AliasAttributeDefinition(string aliasStringId, AttributeDefinition definition) : base(aliasStringId)
        {
            this.definition = definition;
            // The settings are read from the wrapped definition once, here, and nothing in this
            // class reads them again later.
            IsReadOnly = definition.IsReadOnly;
            LabelFormat = definition.LabelFormat;
            LabelDescriptionFormat = definition.LabelDescriptionFormat;
            AttributeGroupFormat = definition.AttributeGroupFormat;
            AttributeType = definition.AttributeType;
            HelpTextFormat = definition.HelpTextFormat;
            LongLabelFormat = definition.LongLabelFormat;
        }

        public IEnumerable<DbAttributeDefinition> DependentDefinitions => definition.ToDbAttributes();

        public object GetValue(DbParametricItem forItem)
        {
            // The item stores the value under the wrapped definition, so reading through the alias
            // or through the original gives the same value.
            return forItem.GetValue(definition);
        }

        public bool IsLoaded(DbParametricItem forItem)
        {
            return forItem.HasAttribute(definition);
        }

        public void SetValue(object value, DbParametricItem forItem)
        {
            forItem.SetValue(definition, value);
        }

        public override IEnumerable<DbAttributeDefinition> ToDbAttributes()
        {
            // We are just an alias, so the DB attributes are the actual represented AttributeDefinition attribs
            return DependentDefinitions.ToList();
        }
    }
}
