/*
 * Item whose values are read and written per attribute definition. IParametricItemRead only reads.
 * IParametricItem adds setting a value, a check before setting, a validity check, and access to
 * the stored DbAttribute.
 */
using Infrastructure.ORM.Attribute;

namespace Infrastructure.ORM
{
    public interface IParametricItem : IParametricItemRead
    {
        void SetValue(IAttributeDefinition attributeDefinition, object value);

        bool CanSetValue(IAttributeDefinition attributeDefinition, object value);

        bool IsValidFor(IAttributeDefinition attributeDefinition);

        DbAttribute GetAttribute(DbAttributeDefinition attributeDefinition);
    }

    public interface IParametricItemRead
    {
        object GetValue(IAttributeDefinition attributeDefinition);
    }
}
