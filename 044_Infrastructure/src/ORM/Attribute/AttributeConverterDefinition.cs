/*
 * Defines a read-only derived attribute whose value comes from running a conversion function over
 * another attribute's value on an item. Its StringId joins the source's StringId and a postfix
 * with '_', so "Price" and "Net" give "Price_Net". It takes the label formats from the source.
 * When the source is a DbAttributeDefinition it is the single dependent definition, which
 * ToDbAttributes returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Infrastructure.ORM.Attribute
{
  /// <summary>
  ///   A 1-n relationship between a <see cref="DbAttributeDefinition"/> and enriched/converted values of the original
  /// </summary>
  /// <typeparam name="TFrom"> The conversion functions input value to be enriched/transformed. </typeparam>
  /// <typeparam name="TRes"> The conversion functions resulting value. </typeparam>
  public class
    AttributeConverterDefinition<TFrom, TRes> : AttributeDefinition,
      IHasDependentDbAttributeDefinitions,
      IGetValueThroughDefinition
  {
    private readonly AttributeDefinition dataAttributeDef;

    private const char StringIdSeparator = '_';

    private readonly Func<TFrom, TRes> conversionFunc;

    public AttributeConverterDefinition(AttributeDefinition dataAttributeDef,
      Func<TFrom, TRes> conversionFunc,
      string idPostFix,
      AttributeType resultType = null)
      : base(dataAttributeDef.StringId + StringIdSeparator + idPostFix)
    {
      IsReadOnly = true;
      this.dataAttributeDef = dataAttributeDef;
      this.conversionFunc = conversionFunc;
      LabelFormat = dataAttributeDef.LabelFormat;
      LabelDescriptionFormat = dataAttributeDef.LabelDescriptionFormat;
      // Without an explicit result type, the type is derived from TRes.
      AttributeType = resultType ?? Infrastructure.AttributeType.CreateFromSystemType(typeof(TRes));
      if (this.dataAttributeDef is DbAttributeDefinition)
      {
        DependentDefinitions = new List<DbAttributeDefinition>
        {
          (DbAttributeDefinition) this.dataAttributeDef
        };
      }
      else
      {
        DependentDefinitions = new List<DbAttributeDefinition>();
      }
    }

    public IEnumerable<DbAttributeDefinition> DependentDefinitions { get; private set; }


    public object GetValue(DbParametricItem forItem)
    {
      // If the item does not hold the source attribute, the conversion runs on default(TFrom)
      // instead of reading the item.
      if (dataAttributeDef is DbAttributeDefinition myDef && !forItem.HasAttribute(myDef))
      {
        return conversionFunc(default(TFrom));
      }

      // A null source value becomes default(TFrom); a value of another runtime type makes the cast
      // throw InvalidCastException.
      return
        conversionFunc(
          (TFrom)(forItem.GetValue(dataAttributeDef) ?? default(TFrom)));
    }

    public bool IsLoaded(DbParametricItem forItem)
    {
      return forItem.HasAttribute(dataAttributeDef);
    }

    public override IEnumerable<DbAttributeDefinition> ToDbAttributes()
    {
      // Returns a new list on each call.
      return DependentDefinitions.ToList();
    }
  }
}
