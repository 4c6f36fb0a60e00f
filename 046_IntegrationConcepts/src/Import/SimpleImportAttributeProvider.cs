/*
 * Chooses an import attribute for a definition, returning Nothing for definitions that are not
 * AttributeDefinition, are read-only, or are dynamic button-select fields. Other dynamic fields
 * get a DynamicImportAttribute, and the rest a plain ImportAttribute with the basic validator and
 * no conversion. No long label is set here.
 */
using Domain;
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.Syntax;
using Integration.Concepts.Import.ValueConverters;
using Integration.Concepts.Import.Validators;

namespace Integration.Concepts.Import
{
    public sealed class SimpleImportAttributeProvider : IImportAttributeFactory
    {
        public Maybe<IImportAttribute> Get(AttributeDefinition definition)
        {
            return this.GetBasicImportAttributeFor(definition);
        }

        public Maybe<IImportAttribute> GetBasicImportAttributeFor(IAttributeDefinition attributeDefinition)
        {
            if (!(attributeDefinition is AttributeDefinition definition) || definition.IsReadOnly)
            {
                return Maybe<IImportAttribute>.Nothing;
            }

            if (definition.IsDynGui())
            {
                var type = definition.GetDynGuiFieldDefinition().Type;
                if (type == FieldDataType.ButtonSelect)
                {
                    return Maybe<IImportAttribute>.Nothing;
                }

                // The attribute is returned through an implicit conversion to Maybe.
                return new DynamicImportAttribute(definition);
            }

            return new ImportAttribute(definition, new BasicAttributeImportValidator(definition),
                new NonValueConverter());
        }
    }
}
