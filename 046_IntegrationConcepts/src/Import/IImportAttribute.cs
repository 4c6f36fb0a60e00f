/*
 * Wraps an attribute definition for import together with its validator, value converter, short and
 * long labels and string id.
 */
using Infrastructure.ORM.Attribute;
using Integration.Concepts.Import.Validators;
using Integration.Concepts.Import.ValueConverters;

namespace Integration.Concepts.Import
{
    public interface IImportAttribute
    {
        AttributeDefinition AttributeDefinition { get; }

        IImportValidator Validator { get; }

        IImportValueConverter Converter { get; }

        string LabelShort { get; }

        string LabelLong { get; }

        string StringId { get; }
    }
}
