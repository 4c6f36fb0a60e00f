/*
 * An attribute whose value lives in a property of the item, reached by reflection through the
 * PropertyInfo of its bound definition. The only constructors take a DbValueAttributeDefinition or
 * a DbContextSelectAttributeDefinition and pass the same object as both bound property and
 * definition. Reading returns the property's current value. Writing stores the value in both the
 * attribute and the property. Refresh copies the property back into the attribute, or for
 * read-only attributes checks that the two agree.
 */
using System;
using System.Reflection;
using Infrastructure.Data;

namespace Infrastructure.ORM.Attribute
{
  public class DbPropertyAttribute : DbAttribute
  {
    private readonly IBoundProperty boundProperty;

    internal DbPropertyAttribute(DbValueAttributeDefinition definition, DbParametricItem forItem)
      : this(definition, definition, forItem)
    {
    }

    internal DbPropertyAttribute(DbContextSelectAttributeDefinition definition, DbParametricItem forItem)
      : this(definition, definition, forItem)
    {
    }

    private DbPropertyAttribute(IBoundProperty boundProperty, DbAttributeDefinition definition, DbParametricItem forItem)
      : base(definition, forItem)
    {
      this.boundProperty = boundProperty;
    }

    public override object Value
    {
      get
      {
        return BoxedValues.TryBox(this.boundProperty.PropertyInfo.GetValue(this.Item, null));
      }
      set
      {
        PropertyInfo property = ((IBoundProperty) this.Definition).PropertyInfo;
        // The value is converted to the property type before the base setter and again afterwards,
        // since the base may store it in another form. The property receives the stored value
        // converted back, so a text attribute keeps "1" while an int property gets 1.
        object convertedValue = DataConverter.ChangeType(value, property.PropertyType);
        base.Value = convertedValue;
        convertedValue = DataConverter.ChangeType(base.Value, property.PropertyType);
        property.SetValue(this.Item, convertedValue, null);
      }
    }

    public void Refresh()
    {
      PropertyInfo property = ((IBoundProperty) this.Definition).PropertyInfo;
      object propertyValue = property.GetValue(this.Item, null);
      // A read-only attribute is never written from the property; the comparison below runs only
      // when DebugBuild reports true. A writable attribute takes the property's value through
      // base.Value.
      if (this.Definition.IsReadOnly)
      {
        if (!GaltenixInfo.DebugBuild())
          return;
        object currentStorageValue = this.GetCurrentStorageValue();
        // Enum properties are compared with the stored value cast to the enum type; other stored
        // values in the property's type (a text attribute bound to an int property holds "1").
        if (property.PropertyType.IsEnum && currentStorageValue != null)
          currentStorageValue = Enum.ToObject(property.PropertyType, currentStorageValue);
        else if (currentStorageValue != null)
          currentStorageValue = DataConverter.ChangeType(currentStorageValue, property.PropertyType);
        if (object.Equals(propertyValue, currentStorageValue))
          return;
        // A stored null still passes when the property holds its type's default. For example, null
        // with an int property of 0 passes, while null with 5 throws.
        bool isDefaultValue = false;
        if (propertyValue != null && currentStorageValue == null)
        {
          Type type = propertyValue.GetType();
          object defaultValue = type.IsValueType ? Activator.CreateInstance(type) : null;
          isDefaultValue = object.Equals(propertyValue, defaultValue);
        }
        if (currentStorageValue != null || !isDefaultValue)
          throw new OrmException("Can not set value to a read only attribute using property!");
      }
      else
        base.Value = propertyValue;
    }
  }
}
