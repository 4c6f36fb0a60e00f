/*
 * Defines an attribute whose value is read and written through caller-supplied delegates instead
 * of a database column. GetValue and SetValue act only when the item is a TDbItem and the matching
 * delegate is set. Otherwise GetValue returns null and SetValue does nothing. ToDbAttributes
 * yields an empty list, so this definition contributes no database attributes to select or store.
 */
using System;
using System.Collections.Generic;
using Infrastructure.ORM.Property.Mapper;

namespace Infrastructure.ORM.Attribute
{
  public class CustomGetSetAttributeDefinition<TDbItem> : AttributeDefinition, IGetValueThroughDefinition, ISetValueThroughDefinition
    where TDbItem : DbParametricItem
  {
    public CustomGetSetAttributeDefinition(FormattableString labelFormat, FormattableString attributeGroupFormat, string stringId, AttributeType attributeType)
      : base(stringId)
    {
      this.LabelFormat = labelFormat;
      this.AttributeGroupFormat = attributeGroupFormat;
      this.AttributeType = attributeType;
      this.IsReadOnly = false;
    }

    public CustomGetSetAttributeDefinition(FormattableString labelFormat, FormattableString attributeGroupFormat, string stringId)
      : this(labelFormat, attributeGroupFormat, stringId, new AttributeType(AttributeDataType.Text))
    {
    }

    public Func<TDbItem, object> GetValueFunc { get; set; }

    public Action<TDbItem, object> SetValueAction { get; set; }

    public object GetValue(DbParametricItem forItem)
    {
      TDbItem item = forItem as TDbItem;
      if (item != null && this.GetValueFunc != null)
        return this.GetValueFunc(item);
      return null;
    }

    public bool IsLoaded(DbParametricItem forItem)
    {
      // Always reports loaded, because the value comes from GetValueFunc at each call rather than
      // from a load.
      return true;
    }

    public void SetValue(object value, DbParametricItem forItem)
    {
      TDbItem tdbItem = forItem as TDbItem;
      if (tdbItem == null)
        return;
      this.SetValueAction?.Invoke(tdbItem, value);
    }

    public override IEnumerable<DbAttributeDefinition> ToDbAttributes()
    {
      return new List<DbAttributeDefinition>();
    }
  }
}
