/*
 * Represents one condition of a database filter: a definition, an SQL comparison operator and a
 * value converted to the definition's storage type. The constructors run in a fixed order. The
 * private one sets the definition, the default "=" operator and, for related proxies that request
 * it, coalescing. Then the operator and finally the value are assigned, so the value setter can
 * still adjust both. FilterSelectAttrib gives the SQL expression the value is compared against.
 */
using System;
using System.Collections.Generic;
using Languages;

namespace Infrastructure.ORM.Attribute
{
  public class DbFilterAttribute
  {
    /// <summary>
    /// These operators already work with a null value; any other operator is switched to IS when
    /// the value is null.
    /// </summary>
    private readonly List<string> validNullOperators = new List<string>()
    {
      "IS",
      "IS NOT"
    };
    private object attributeValue;

    public DbFilterAttribute(DbAttributeDefinition definition, string compareOperator, object value)
      : this(definition)
    {
      this.Operator = compareOperator;
      this.Value = value;
    }

    /// <summary>
    /// Chooses "=" for a value and "IS" for null, so (definition, null) becomes "IS" null.
    /// </summary>
    public DbFilterAttribute(DbAttributeDefinition definition, object value)
      : this(definition, value != null ? "=" : "IS", value)
    {
    }

    private DbFilterAttribute(DbAttributeDefinition definition)
    {
      this.Definition = definition;
      this.Operator = "=";
      if (!this.ShouldReplaceEmptyWithNull())
        return;
      this.CoalesceToDefault = true;
    }

    public DbAttributeDefinition Definition { get; }

    public object Value
    {
      get
      {
        return this.attributeValue;
      }
      private set
      {
        // With null, "=" becomes "IS" while "IS NOT" is kept. Coalescing is turned off because
        // COALESCE would replace the null column and the null test could never match.
        if (value == null)
        {
          this.attributeValue = null;
          this.CoalesceToDefault = false;
          if (this.validNullOperators.Contains(this.Operator))
            return;
          this.Operator = "IS";
        }
        else
        {
          switch (this.Definition.AttributeType.StorageType)
          {
            case AttributeStorageType.Text:
              // A DateTime for a date attribute stored as text becomes a short date string in the
              // current culture's format.
              if (value is DateTime && this.Definition.AttributeType.DataType == AttributeDataType.Date)
              {
                this.attributeValue = ((DateTime) value).ToShortDateString();
                break;
              }
              this.attributeValue = Convert.ToString(value);
              break;
            case AttributeStorageType.Int:
              this.attributeValue = Convert.ToInt32(value);
              break;
            case AttributeStorageType.Decimal:
              // A NaN double is stored as a null value.
              if (value is double && double.IsNaN((double) value))
              {
                this.attributeValue = null;
                break;
              }
              // Rounded to the type's decimal precision with Math.Round's default to-even
              // rounding. With precision 2, 3.14159 becomes 3.14 and 2.345 becomes 2.34.
              this.attributeValue = Math.Round(Convert.ToDecimal(value), this.Definition.AttributeType.DecimalPrecision);
              break;
            case AttributeStorageType.Boolean:
              this.attributeValue = Convert.ToBoolean(value);
              break;
            case AttributeStorageType.DateTime:
              if (value is DateTime)
              {
                this.attributeValue = (DateTime) value;
                break;
              }
              string text = value.ToString();
              DateTime result;
              // Values that are not DateTime are parsed with DateTime.TryParse. A failure throws
              // an ArgumentException with a localized message, in which the text "%%" is shown as
              // empty.
              if (!DateTime.TryParse(text, out result))
              {
                if (text == "%%")
                  text = string.Empty;
                throw new ArgumentException(Language.GetLang("LANG_VALUE_IS_NOT_VALID_DATETIME", text));
              }
              this.attributeValue = result;
              break;
            case AttributeStorageType.Binary:
              // Binary storage accepts only byte arrays and throws for anything else.
              if (!(value is byte[]))
                throw new ArgumentException("only byte[] can be stored as binary");
              this.attributeValue = (byte[]) value;
              break;
            default:
              this.attributeValue = value;
              break;
          }
        }
      }
    }

    public bool CoalesceToDefault { get; set; }

    public virtual string FilterSelectAttrib
    {
      get
      {
        if (!this.CoalesceToDefault)
          return this.Definition.SelectAttrib;
        // With coalescing on, a null column is compared as the type's SQL empty value, giving
        // COALESCE(expression, empty value).
        return "COALESCE(" + this.Definition.SelectAttrib + ", " + this.Definition.AttributeType.GetSqlEmptyValue() + ")";
      }
    }

    public string Operator { get; private set; }

    private bool ShouldReplaceEmptyWithNull()
    {
      // Only a RelatedDbAttributeDefinitionProxy can turn coalescing on; every other definition
      // leaves it off.
      RelatedDbAttributeDefinitionProxy attributeDefinitionProxy = this.Definition as RelatedDbAttributeDefinitionProxy;
      if (attributeDefinitionProxy != null)
        return attributeDefinitionProxy.ReplaceEmptyWithNull();
      return false;
    }
  }
}
