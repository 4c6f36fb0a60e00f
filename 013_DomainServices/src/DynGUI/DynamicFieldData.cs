/*
 * Base for one field on a dynamic form, bound to a DynGuiData record. The constructor copies the
 * field's identity, label, type and read-only flag from its FieldCache definition. Values flow two
 * ways: SetObjectValue reads a record into the in-memory current value, and the ValueAsObject
 * setter stores a new value and writes it back to the bound record through SetCurrentValue. HTML
 * fields carry two values, the HTML as the current value and the plain text in TextData.
 */
using System;
namespace Domain.Services.DynGUI
{
    using Domain.DynGui;
    using Infrastructure;
    using Infrastructure.DynGUI;
    using Languages;

    public abstract class DynamicFieldData : IDynamicFieldData
    {
        #region Fields

        /// <summary>
        /// SetCurrentValue writes into this record, which is fixed at construction; SetObjectValue
        /// reads from whatever record it is given.
        /// </summary>
        private readonly DynGuiData data;

        private object currentValue;

        #endregion

        #region Constructors and Destructors

        protected DynamicFieldData(FieldCache fieldCache, DynGuiData data)
        {
            this.data = data;

            this.FlagNo = fieldCache.FlagNo;
            this.GroupNo = fieldCache.GroupNo;
            this.GroupElementNo = fieldCache.GroupElementNo;
            this.FieldNo = fieldCache.FieldNo;
            this.ReadOnly = fieldCache.ReadOnly;
            this.Label = fieldCache.Label;
            this.FieldDataType = fieldCache.Type;
            // Computed once from FieldDataType, so a later change to FieldDataType does not update
            // it.
            this.FieldType = FieldDataTypeHelper.GetFieldDatabaseValue(this.FieldDataType);
            this.ToolTipText = string.Empty;
        }

        #endregion

        #region Public Properties

        public string FlagNo { get; protected set; }

        public string GroupNo { get; protected set; }

        public string GroupElementNo { get; protected set; }

        public string FieldNo { get; protected set; }

        public bool ReadOnly { get; protected set; }

        public string Label { get; protected set; }

        /// <summary>
        /// The constructor does not set it, so it holds the enum default until a subclass assigns
        /// one.
        /// </summary>
        public MarkType MarkType { get; protected set; }

        public string ToolTipText { get; protected set; }

        public string FieldType { get; protected set; }

        public object ValueAsObject
        {
            get
            {
                return this.currentValue;
            }

            set
            {
                // On read-only fields the write is silently dropped, and neither the current value
                // nor the record changes.
                if (!ReadOnly)
                {
                    this.currentValue = value;
                    this.SetCurrentValue(value);
                }
            }
        }

        public object OverwrittenValueAsObject
        {
            get
            {
                // HTML fields return their plain text here instead of the HTML held as the current
                // value.
                if (this.FieldDataType == FieldDataType.HtmlText)
                {
                    return this.TextData;
                }

                return this.currentValue;
            }
        }

        protected string TextData { get; private set; }

        protected FieldDataType FieldDataType { get; set; }

        #endregion

        #region Public Methods and Operators

        public abstract void Revert();

        #endregion

        #region Methods

        protected string BoolToLanguage(bool value)
        {
            if (value)
            {
                return Language.GetLang("LANG_YES");
            }

            return Language.GetLang("LANG_ANSWER_NO");
        }

        /// <summary>
        /// Updates only the in-memory value and TextData; the bound record is not written.
        /// </summary>
        protected void SetObjectValue(DynGuiData dataToSet)
        {
            switch (this.FieldDataType)
            {
                case FieldDataType.Numeric:
                    this.currentValue = dataToSet.NumericValue;
                    break;

                case FieldDataType.Bool:
                    this.currentValue = dataToSet.LogicValue;
                    break;

                case FieldDataType.HtmlText:
                    this.currentValue = dataToSet.HtmlValue;
                    this.TextData = dataToSet.TextValue;
                    break;

                default:
                    this.currentValue = dataToSet.TextValue;
                    break;
            }
        }

        /// <summary>
        /// Converts with Utils.ConvertTo to the record's column type; a Numeric field, for example,
        /// stores a decimal in NumericValue. HTML fields write only HtmlValue and leave TextValue
        /// as it was.
        /// </summary>
        protected void SetCurrentValue(object value)
        {
            switch (FieldDataType)
            {
                case FieldDataType.Numeric:
                    this.data.NumericValue = Utils.ConvertTo<decimal>(value);
                    break;

                case FieldDataType.Bool:
                    this.data.LogicValue = Utils.ConvertTo<bool>(value);
                    break;

                case FieldDataType.HtmlText:
                    this.data.HtmlValue = Utils.ConvertTo<string>(value);
                    break;

                default:
                    this.data.TextValue = Utils.ConvertTo<string>(value);
                    break;
            }
        }

        /// <summary>
        /// A null value gives an empty string, a Bool field gives the localized yes or no text, an
        /// HTML field gives TextData whatever is passed, and any other type uses ToString.
        /// </summary>
        protected virtual string DisplayValue(object value)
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
                    return this.TextData;
                default:
                    return value.ToString();
            }
        }

        #endregion
    }
}
