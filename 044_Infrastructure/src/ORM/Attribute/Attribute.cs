/*
 * Holds one attribute's value in a typed field picked by the definition's storage type and tracks
 * whether it differs from the value last loaded. Writes go through the Value setter. It checks
 * read-only and CanAssignData, converts the input, and turns a null into "", 0 or false unless
 * nulls are accepted. LoadValue sets InLoad around the setter so loaded data skips those checks
 * and keeps full decimal precision, then records the stored form as LastPersistedValue.
 * HasChanged, IsEmpty and the formatting properties read back the field that matches the storage
 * type.
 */
using System;
using Infrastructure;
using Infrastructure.Data;
using Languages;

namespace Infrastructure.ORM.Attribute
{
  public abstract class Attribute<TAttributeDefinition> : IValueAttribute
    where TAttributeDefinition : IAttributeDefinition
  {
    /// <summary>
    /// One backing field per storage type; the setter writes only the field that matches
    /// Definition.AttributeType.StorageType, and the other fields keep whatever they held before,
    /// null by default.
    /// </summary>
    private string stringVal;
    private decimal? decimalVal;
    private int? intVal;
    private bool? boolVal;
    private DateTime? dateTimeVal;
    private object objectVal;
    private byte[] binaryVal;

    protected Attribute(TAttributeDefinition definition)
    {
      Definition = definition;
    }

    public TAttributeDefinition Definition { get; }

    public virtual bool HasChanged
    {
      get
      {
        // With ReplaceEmptyWithNull set, a never-persisted (null) value that is now empty counts
        // as unchanged: loading null and then assigning "" does not mark the attribute dirty.
        if (((Definition as DbValueAttributeDefinition)?.ReplaceEmptyWithNull ?? false) &&
            LastPersistedValue == null && IsEmpty)
        {
          return false;
        }

        // object.Equals compares boxed values by value, so a stored int 5 equals a persisted 5;
        // byte arrays compare by reference, so only assigning a different array counts as a
        // change.
        return !Equals(Value, LastPersistedValue);
      }
    }

    public object LastPersistedValue { get; protected set; }

    public virtual object Value
    {
      get { return GetCurrentStorageValue(); }
      set
      {
        // InLoad lets LoadValue write read-only attributes and values that CanAssignData would
        // refuse.
        if (Definition.IsReadOnly && !InLoad)
        {
          throw new OrmException("Unable to assign value to attribute. Attribute is read only.");
        }

        string message;

        if (!Definition.CanAssignData(value, out message) && !InLoad)
        {
          throw new OrmException("Can not update attribute '" + Definition.Label + "' ('" + Definition.StringId + "'). Details: " + message);
        }

        switch (Definition.AttributeType.StorageType)
        {
          case AttributeStorageType.Text:
            // Outside this case Convert.ToString turns null into an empty string, so a definition
            // without ReplaceEmptyWithNull stores "" rather than null.
            if (value == null && AcceptsNullValues)
            {
              stringVal = null;
              return;
            }

            // A date kept in text storage is written as a short date string in the current
            // culture.
            if (value is DateTime && Definition.AttributeType.DataType == AttributeDataType.Date)
            {
              stringVal = ((DateTime) value).ToShortDateString();
              return;
            }

            stringVal = Convert.ToString(value);
            return;

          case AttributeStorageType.Int:
            if (value == null && AcceptsNullValues)
            {
              intVal = null;
              return;
            }

            // Convert.ToInt32 turns a null that may not be stored into 0, and throws
            // OverflowException for values outside the int range.
            intVal = Convert.ToInt32(value);
            return;

          case AttributeStorageType.Decimal:
            if (value == null && AcceptsNullValues)
            {
              decimalVal = null;
              return;
            }

            // A double NaN is stored as null even when nulls are otherwise refused, because
            // decimal cannot hold it.
            if (value is double && double.IsNaN((double) value))
            {
              decimalVal = null;
              return;
            }

            // Loaded values keep full precision. Assigned ones are rounded to DecimalPrecision
            // with decimal.Round's default banker's rounding, so 1.225 at precision 2 becomes 1.22
            // and 1.235 becomes 1.24.
            decimalVal = InLoad
              ? Convert.ToDecimal(value)
              : decimal.Round(Convert.ToDecimal(value), Definition.AttributeType.DecimalPrecision);
            return;

          case AttributeStorageType.Boolean:
            if (value == null && AcceptsNullValues)
            {
              boolVal = null;
              return;
            }

            // Convert.ToBoolean turns a null that may not be stored into false.
            boolVal = Convert.ToBoolean(value);
            return;

          case AttributeStorageType.DateTime:
            if (value == null && AcceptsNullValues)
            {
              dateTimeVal = null;
              return;
            }

            // Unlike the other scalar types, DateTime storage has no empty substitute, so a null
            // that is not accepted throws.
            if (value == null)
            {
              throw new ArgumentException("null value is not allowed.");
            }

            if (value is DateTime)
            {
              dateTimeVal = (DateTime) value;
              return;
            }

            // Input that is not already a DateTime is parsed from its ToString form using the
            // current culture.
            DateTime result;
            string dateString = value.ToString();

            if (!DateTime.TryParse(dateString, out result))
            {
              // Special handling of SQL Server: cast to "varchar" empty strings is "%%"
              if (dateString == "%%")
              {
                dateString = string.Empty;
              }

              throw new ArgumentException(
                Language.GetLang("LANG_VALUE_IS_NOT_VALID_DATETIME", dateString));
            }

            dateTimeVal = result;
            return;

          case AttributeStorageType.Binary:
            if (value == null && AcceptsNullValues)
            {
              binaryVal = null;
              return;
            }

            if (value == null)
            {
              throw new ArgumentException("null value is not allowed.");
            }

            // The array reference is stored as given, so later changes to the caller's array show
            // up in Value.
            if (value is byte[] valBytes)
            {
              binaryVal = valBytes;
              return;
            }

            throw new ArgumentException("only byte[] can be stored as binary");

          default:
            // Any other storage type keeps the object as passed, without conversion.
            if (value == null && AcceptsNullValues)
            {
              objectVal = null;
              return;
            }

            objectVal = value;
            return;
        }
      }
    }

    public virtual bool IsEmpty
    {
      get
      {
        // Zero, false and DateTime.MinValue count as empty as well as null, so a loaded 0 is
        // empty.
        switch (Definition.AttributeType.StorageType)
        {
          case AttributeStorageType.Text:
            return string.IsNullOrEmpty(stringVal);
          case AttributeStorageType.Int:
            return intVal == 0 || intVal == null;
          case AttributeStorageType.Decimal:
            return decimalVal == 0 || decimalVal == null;
          case AttributeStorageType.Boolean:
            return boolVal == false || boolVal == null;
          case AttributeStorageType.DateTime:
            return dateTimeVal == DateTime.MinValue || dateTimeVal == null;
          case AttributeStorageType.Binary:
            return binaryVal == null;
          default:
            return objectVal == null;
        }
      }
    }


    /// <summary>
    ///   Liefert die String-Repräsentation des Attributes.
    /// </summary>
    public virtual string StrValue
    {
      // Convert.ToString formats numbers and dates with the current culture.
      get { return (Value != null) ? Convert.ToString(Value) : string.Empty; }
    }

    /// <summary>
    ///   Liefert den Wert eines Boolschen Attributs zurück
    /// </summary>
    public virtual bool? BooleanValue
    {
      // Reads the field directly, without checking the storage type; IntValue and DateTimeValue do
      // the same.
      get { return boolVal; }
    }


    /// <summary>
    ///   Liefert den Wert eines Ganzzahligen Attributs zurück
    /// </summary>
    public virtual int? IntValue
    {
      get { return intVal; }
    }


    /// <summary>
    ///   Liefert den Wert eines DateTime-Attributes zurück
    /// </summary>
    public virtual DateTime? DateTimeValue
    {
      get { return dateTimeVal; }
    }


    /// <summary>
    ///   Returns the current value formatted as string.
    /// </summary>
    public virtual string FormattedValue
    {
      get
      {
        // Empty values, including 0, false and DateTime.MinValue, format as an empty string.
        if (IsEmpty)
        {
          return string.Empty;
        }

        switch (Definition.AttributeType.DataType)
        {
          case AttributeDataType.Date:
            if (Definition.AttributeType.StorageType == AttributeStorageType.DateTime)
            {
              return string.Format("{0:d}", dateTimeVal);
            }
            // Date data in text storage is parsed again from stringVal, which the setter wrote as
            // a short date.
            return string.Format("{0:d}", DateTime.Parse(stringVal));
          case AttributeDataType.DateTime:
            return string.Format("{0:G}", dateTimeVal);
          case AttributeDataType.Text:
            return stringVal ?? string.Empty;
          case AttributeDataType.Id:
            return string.Format("ID: {0}", Value);
          case AttributeDataType.ForeignKeyId:
            return string.Format("FKID: {0}", Value);
          case AttributeDataType.Integer:
            return string.Format("{0}", intVal);
          case AttributeDataType.Numeric:
          case AttributeDataType.Currency:
            return string.Format("{0}", decimalVal);
          case AttributeDataType.Logic:
            return string.Format("{0}", boolVal);
          case AttributeDataType.Area:
          case AttributeDataType.Length:
            return string.Format("{0}", decimalVal);
          case AttributeDataType.Color:
          case AttributeDataType.Hidden:
            // Color and Hidden use StrValue, the plain Convert.ToString form of the stored value.
            return StrValue;
          default:
            return string.Empty;
        }
      }
    }

    /// <summary>
    /// True only during LoadValue's setter call. While set, it lifts the read-only and
    /// assignability checks, skips decimal rounding and makes AcceptsNullValues true.
    /// </summary>
    protected bool InLoad { get; set; }

    private bool AcceptsNullValues
    {
      get
      {
        // Nulls are refused only for a DbValueAttributeDefinition without ReplaceEmptyWithNull and
        // only outside loading; every other definition accepts null.
        DbValueAttributeDefinition valDefinition = Definition as DbValueAttributeDefinition;
        if (valDefinition != null && !valDefinition.ReplaceEmptyWithNull && !InLoad)
        {
          return false;
        }

        return true;
      }
    }

    public bool CanAssignValue(object value)
    {
      // Mirrors the setter's two up-front checks without throwing and drops CanAssignData's
      // message.
      if (Definition.IsReadOnly && !InLoad)
      {
        return false;
      }

      return Definition.CanAssignData(value, out var unused);
    }

    public virtual bool LoadValue(object value)
    {
      // InLoad must be set before the assignment and cleared after it. LastPersistedValue is read
      // back from Value, so it holds the converted form: loading "5" into Int storage records the
      // int 5, and HasChanged is false right after.
      InLoad = true;
      Value = value;
      LastPersistedValue = Value;
      InLoad = false;
      return true;
    }

    protected object GetCurrentStorageValue()
    {
      switch (Definition.AttributeType.StorageType)
      {
        case AttributeStorageType.Int:
          // Int and Boolean values pass through ToBoxed; the other fields are returned as they
          // are.
          return intVal.ToBoxed();
        case AttributeStorageType.Boolean:
          return boolVal.ToBoxed();
        case AttributeStorageType.Text:
          return stringVal;
        case AttributeStorageType.Decimal:
          return decimalVal;
        case AttributeStorageType.DateTime:
          return dateTimeVal;
        case AttributeStorageType.Binary:
          return binaryVal;
        default:
          return objectVal;
      }
    }
  }
}
