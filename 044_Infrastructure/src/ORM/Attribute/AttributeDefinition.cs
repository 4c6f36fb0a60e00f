/*
 * Describes an attribute's metadata: its StringId, its localized labels and help texts built from
 * FormattableString values, and its AttributeType. It also checks whether a raw value fits that
 * type's storage. Equality and hashing use StringId alone, so definitions of different subclasses
 * with the same id are equal. The class serves as its own display description through
 * IDisplayablePropertyDefinition, whose explicit members expose private settings written by the
 * Override methods. There the control type falls back to one derived from the data type.
 * Subclasses supply ToDbAttributes.
 */
using System;
using SystemLinqExpressions = System.Linq.Expressions;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Windows.Input;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.Property.Model;
using Languages;

namespace Infrastructure.ORM.Attribute
{
  /// <summary>
  ///   Defines the type (meta data) of an attribute
  /// </summary>
  [System.Diagnostics.DebuggerDisplay("{GetType().Name,nq} => StringId={StringId}, PublicId={PublicId}, Label={Label}")]
  public abstract class AttributeDefinition : IEquatable<AttributeDefinition>, IAttributeDefinition, IDisplayableAttributeDefinition, IDisplayablePropertyDefinition
  {
    /// <summary>
    /// Display settings that only the Override methods write and only the display interface members
    /// read; controlType stays Undefined until it is overridden.
    /// </summary>
    private ControlType controlType;
    private int height;
    private int width;
    private ICommand command;
    private string displayMemberPath;
    private string enabledDisabledById;
    private string buttonLabel;
    private string stringFormat;
    private bool includeEmptyValueChoice;
    private IList<object> valueChoices;

    protected AttributeDefinition(string stringId)
    {
      StringId = stringId;
    }


    //--------------------------------------------------------------------------------
    /// <summary>
    ///   Returns the label of the attribute.
    ///   Resulting label is the localized value of LabelFormat
    /// </summary>
    /// <returns> The displayable string. </returns>
    public string Label => LabelFormat?.ToString() ?? string.Empty;

    /// <summary>
    /// The label format of the attribute. May contain variables.
    /// </summary>
    public FormattableString LabelFormat { get; protected internal set; }

    /// <summary>
    /// Each text property formats its FormattableString with the current culture on every read and
    /// gives an empty string when no format is set.
    /// </summary>
    public string LongLabel => LongLabelFormat?.ToString() ?? string.Empty;
    public FormattableString LongLabelFormat { get; protected internal set; }

    public string LabelDescription => LabelDescriptionFormat?.ToString() ?? string.Empty;

    /// <remarks> LabelDescriptions are often used for tooltips. </remarks>
    public FormattableString LabelDescriptionFormat { get; protected internal set; }

    public string HelpText => HelpTextFormat?.ToString() ?? string.Empty;

    /// <remarks> More in-depth information about the attribute than the label description and may include html elements </remarks>
    public FormattableString HelpTextFormat { get; protected internal set; }

    /// <summary>
    ///   Liefert den Attribut-Schlüssel
    /// </summary>
    public string StringId { get; }

    /// <summary>
    ///   The public id of the attribute. Should not be mixed up with the attribute key. Is output to external systems as external identifier. Default is the <see cref="AttributeDefinition.StringId"/>.
    /// </summary>
    public virtual string PublicId => StringId;

    /// <summary>
    /// Local variant of the read only flag. Additional read only flags may be set in the <see cref="DbAttributeDefinition.ReadOnlyFlags"/>.
    /// </summary>
    public bool IsReadOnly { get; protected internal set; }

    /// <summary>
    ///   Returns the attributes type.
    /// </summary>
    public AttributeType AttributeType { get; protected internal set; }

    /// <summary>
    ///   Liefert die (benötigte) Länge für Zahlen, nach Wert+Einheit
    /// </summary>
    public int NumberOfDigits { get; protected internal set; }

    /// <summary>
    ///   Liefert die (benötigte) Länge für Nachkommastellen, nach Genauigkeit
    /// </summary>
    public int Precision { get; protected internal set; }

    /// <summary>
    ///   The attribute group.
    /// </summary>
    public string AttributeGroup => AttributeGroupFormat?.ToString() ?? string.Empty;

    public FormattableString AttributeGroupFormat { get; protected internal set; }

    //--------------------------------------------------------------------------------
    /// <summary>
    ///   Checks assignment of values to attributes 
    /// </summary>
    /// <param name="valueToAssign"> Value to be assigned to attribute </param>
    /// <param name="errorMessage"> Error message if attribute doesn't accept data </param>
    /// <returns>
    ///   true, if values can be assigned, else false
    /// </returns>
    public virtual bool CanAssignData(object valueToAssign, out string errorMessage)
    {
      // Null is accepted for every storage type; only non-null values are checked.
      errorMessage = string.Empty;

      if (valueToAssign != null)
      {
        // Most cases make a trial conversion with the same Convert call the attribute setter uses
        // and throw the result away; a failure throws and becomes the message below.
        try
        {
          switch (AttributeType.StorageType)
          {
            case AttributeStorageType.Boolean:
              Convert.ToBoolean(valueToAssign);
              break;
            case AttributeStorageType.Decimal:
              // A double NaN skips the conversion, matching the setter, which stores it as null.
              if (!(valueToAssign is double value) || !double.IsNaN(value))
              {
                Convert.ToDecimal(valueToAssign);
              }

              break;
            case AttributeStorageType.Int:
              Convert.ToInt32(valueToAssign);
              break;
            case AttributeStorageType.Text:
              Convert.ToString(valueToAssign);
              break;
            case AttributeStorageType.DateTime:
              // DateTime input is also checked through its string form, so the check depends on
              // the current culture.
              if (!DateTime.TryParse(valueToAssign.ToString(), out var dateToAssign))
              {
                errorMessage = Language.GetLang("LANG_VALUE_IS_NOT_VALID_DATETIME", valueToAssign);
                return false;
              }

              break;
            // Array storage accepts any System.Array instance.
            case AttributeStorageType.Array:
              if (!(valueToAssign is Array arrayValue))
              {
                errorMessage = $"Supposed to get an array but instead got {valueToAssign}!";
                return false;
              }

              break;
            case AttributeStorageType.Binary:
              if (!(valueToAssign is byte[] binaryValue))
              {
                errorMessage = "Only binary data can be assigned";
                return false;
              }

              break;
            // Storage types not listed here refuse any non-null value.
            default:
              errorMessage = $"Unknown StorageType {AttributeType.StorageType}";
              return false;
          }
        }
        catch (Exception e)
        {
          // Catches conversion errors such as FormatException or OverflowException, for example
          // "abc" for Int storage. The message names the value, its runtime type and the storage
          // type.
          errorMessage =
            $"Value '{valueToAssign}' ({valueToAssign.GetType().Name}) can not be assigned to {AttributeType.StorageType}. Message: {e.Message}";
          return false;
        }
      }

      return true;
    }

    //---
    public virtual bool Equals(AttributeDefinition other)
    {
      if (other == null)
      {
        return false;
      }

      if (ReferenceEquals(this, other))
      {
        return true;
      }

      // Identity is the StringId alone, compared ordinally, whatever the subclass or other
      // settings.
      return StringId == other.StringId;
    }

    //---
    public override bool Equals(object obj)
    {
      var def = obj as AttributeDefinition;
      return def != null && Equals(def);
    }

    //---
    public override int GetHashCode()
    {
      // The ordinal hash agrees with the ordinal string comparison in Equals.
      return StringComparer.Ordinal.GetHashCode(StringId);
    }


    /// <summary>
    ///   Returns a value for the attibute that equals not-set
    /// </summary>
    public object GetDefaultValue()
    {
      // Gives null, false, BoxedValues.BoxedZero or an empty string depending on the storage type;
      // any other storage type throws ArgumentException.
      switch (AttributeType.StorageType)
      {
        case AttributeStorageType.DateTime:
        case AttributeStorageType.Array:
        case AttributeStorageType.Binary:
          return null;
        case AttributeStorageType.Boolean:
          return BoxedValues.BoxedFalse;
        case AttributeStorageType.Int:
        case AttributeStorageType.Decimal:
          return BoxedValues.BoxedZero;
        case AttributeStorageType.Text:
          return string.Empty;
        default:
          throw new ArgumentException(string.Format("Invalid storage type found {0}", AttributeType.StorageType));
      }
    }


    #region Implementation of IAttributeDefinition

    /// <summary>
    /// These explicit members expose the definition's own properties or private display fields
    /// under the names the display interfaces use.
    /// </summary>
    AttributeDefinition IDisplayableAttributeDefinition.Definition
    {
      get { return this; }
    }

    string IDisplayablePropertyDefinition.Category
    {
      get { return AttributeGroup; }
    }

    string IDisplayablePropertyDefinition.Description
    {
      get { return LabelDescription; }
    }

    string IDisplayablePropertyDefinition.HelpText
    {
      get { return HelpText; }
    }

    /// <summary>
    /// The control the attribute is shown in: set explicitly, or derived from the data type.
    /// </summary>
    public ControlType ControlType
    {
      // A read runs the derivation below, which can also write NumberOfDigits and Precision.
      get { return ((IDisplayablePropertyDefinition)this).ControlType; }
      set { controlType = value; }
    }

    ControlType IDisplayablePropertyDefinition.ControlType
    {
      get
      {
        // An explicit control type wins and leaves NumberOfDigits and Precision untouched.
        if (controlType != ControlType.Undefined)
        {
          return controlType;
        }

        switch (AttributeType.DataType)
        {
          case AttributeDataType.Text:
            return ControlType.Text;
          case AttributeDataType.Id:
          case AttributeDataType.ForeignKeyId:
            return ControlType.Button;
          case AttributeDataType.Integer:
            // Reading the control type writes a default of 7 digits into an integer definition
            // that has none, so the default stays for later reads.
            NumberOfDigits = NumberOfDigits == 0 ? 7 : NumberOfDigits;
            return ControlType.Number;
          case AttributeDataType.Area:
          case AttributeDataType.Length:
          case AttributeDataType.Numeric:
          case AttributeDataType.Currency:
            // Defaults are filled only when both are unset: 0 digits and 0 precision become 7 and
            // 2, while 0 digits with precision 3 stay as they are.
            if (NumberOfDigits <= 0 && Precision <= 0)
            {
              NumberOfDigits = 7;
              Precision = 2;
            }
            return ControlType.Number;
          case AttributeDataType.Logic:
            return ControlType.Logic;
          case AttributeDataType.Date:
          case AttributeDataType.DateTime:
            return ControlType.DateTime;
          case AttributeDataType.Color:
            return ControlType.Color;
          default:
            return ControlType.Text;
        }
      }
    }

    int IDisplayablePropertyDefinition.NumberOfDigits
    {
      get { return NumberOfDigits; }
    }

    int IDisplayablePropertyDefinition.Precision
    {
      get { return Precision; }
    }

    string IDisplayablePropertyDefinition.StringFormat
    {
      get { return stringFormat; }
    }

    IList<object> IDisplayablePropertyDefinition.ValueChoices
    {
      get { return ValueChoices; }
    }

    bool IDisplayablePropertyDefinition.IncludeEmptyValueChoice
    {
      get { return IncludeEmptyValueChoice; }
    }

    ICommand IDisplayablePropertyDefinition.Command
    {
      get { return command; }
    }

    string IDisplayablePropertyDefinition.DisplayMemberPath
    {
      get { return displayMemberPath; }
    }

    string IDisplayablePropertyDefinition.Id
    {
      get { return StringId; }
    }

    string IDisplayablePropertyDefinition.EnabledDisabledById
    {
      get { return enabledDisabledById; }
    }

    string IDisplayablePropertyDefinition.ButtonLabel
    {
      get { return buttonLabel; }
    }

    int IDisplayablePropertyDefinition.Width
    {
      get { return width; }
    }

    int IDisplayablePropertyDefinition.Height
    {
      get { return height; }
    }

    ValueUpdateBehavior IDisplayablePropertyDefinition.ValueUpdateBehavior
    {
      // Attribute definitions always report IgnoreValueUpdate.
      get { return ValueUpdateBehavior.IgnoreValueUpdate; }
    }

    /// <summary>
    /// Set through OverrideValueChoices; null when never overridden.
    /// </summary>
    protected internal IList<object> ValueChoices
    {
      get
      {
        return valueChoices;
      }
      set { valueChoices = value; }
    }

    protected internal bool IncludeEmptyValueChoice
    {
      get { return includeEmptyValueChoice; }
      set { includeEmptyValueChoice = value; }
    }

    #endregion

    /// <summary>
    /// The height, width and control type overrides return the definition for chaining; the other
    /// Override methods return nothing.
    /// </summary>
    public IDisplayableAttributeDefinition OverrideHeight(int height)
    {
      this.height = height;
      return this;
    }

    public IDisplayableAttributeDefinition OverrideWidth(int width)
    {
      this.width = width;
      return this;
    }

    public void OverrideCommand(ICommand command)
    {
      this.command = command;
    }

    public void OverrideStringFormat(string stringFormat)
    {
      this.stringFormat = stringFormat;
    }

    public IDisplayableAttributeDefinition OverrideControlType(ControlType controlType)
    {
      this.controlType = controlType;
      return this;
    }

    public void OverrideDisplayMemberPath(string displayMemberPath)
    {
      this.displayMemberPath = displayMemberPath;
    }

    public void OverrideEnabledDisabledById(string enabledDisabledById)
    {
      this.enabledDisabledById = enabledDisabledById;
    }

    public void OverrideButtonLabel(string buttonLabel)
    {
      this.buttonLabel = buttonLabel;
    }

    public void OverrideValueChoices(IList<object> valueChoices)
    {
      this.ValueChoices = valueChoices;
    }

    public void OverrideIncludeEmptyValueChoice(bool includeEmptyValueChoice)
    {
      this.IncludeEmptyValueChoice = includeEmptyValueChoice;
    }

    public IDisplayableAttributeDefinition AsDisplayableAttributeDefinition()
    {
      return this;
    }

    /// <summary>
    /// Subclasses supply the DbAttributeDefinition list for this definition;
    /// AttributeConverterDefinition returns its source when the source is one.
    /// </summary>
    public abstract IEnumerable<DbAttributeDefinition> ToDbAttributes();
  }
}
