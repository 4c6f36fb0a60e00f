/*
 * Keeps a separate standard value next to a field's current value, so that a derived field can be
 * compared with it and reverted to it. Subclasses call SetDerivedObjectValue or SetStandardValue
 * while they are being built, and they set IsDerived and Overwritten themselves. The overridden
 * DisplayValue renders HTML fields from the standard plain text.
 */
namespace Domain.Services.DynGUI
{
    using Domain.DynGui;
    using Infrastructure;

    public abstract class DerivableDynamicFieldData : DynamicFieldData, IDerivedFieldData
    {
        #region Fields

        private object standardValue;

        #endregion

        #region Constructors and Destructors

        protected DerivableDynamicFieldData(FieldCache fieldCache, DynGuiData data)
            : base(fieldCache, data)
        {
        }

        #endregion

        #region Public Properties

        public object StdValueAsObject
        {
            get
            {
                return this.standardValue;
            }
        }

        public bool IsDerived { get; protected set; }

        public bool Overwritten { get; protected set; }

        protected string StandardTextData { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Matches the base method except for HtmlText, which returns StandardTextData whatever
        /// value is passed, so a standard value shows the standard text and not the current text.
        /// For Bool fields, a value that is not a bool throws InvalidCastException.
        /// </summary>
        protected override string DisplayValue(object value)
        {
            if (value == null)
            {
                return string.Empty;
            }

            switch (this.FieldDataType)
            {
                case FieldDataType.Bool:
                    return BoolToLanguage((bool)value);
                case FieldDataType.HtmlText:
                    return this.StandardTextData;
                default:
                    return value.ToString();
            }
        }

        /// <summary>
        /// Picks the Std* member that matches the field type, mirroring SetObjectValue; a Numeric
        /// field, for example, stores StdNumericValue. For HtmlText the HTML becomes the standard
        /// value and the plain text goes into StandardTextData.
        /// </summary>
        protected void SetDerivedObjectValue(IDynGuiContextData data)
        {
            object dataValue;
            switch (this.FieldDataType)
            {
                case FieldDataType.Numeric:
                    dataValue = data.StdNumericValue;
                    break;

                case FieldDataType.Bool:
                    dataValue = data.StdLogicValue;
                    break;

                case FieldDataType.HtmlText:
                    dataValue = data.StdHtmlValue;
                    this.StandardTextData = data.StdTextValue;
                    break;

                default:
                    dataValue = data.StdTextValue;
                    break;
            }

            this.SetStandardValue(dataValue);
        }

        protected void SetStandardValue(object value)
        {
            this.standardValue = value;
        }

        #endregion
    }
}
