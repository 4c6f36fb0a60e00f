using System;

using Infrastructure;
using Infrastructure.DynGUI;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Torvoza.Galtenix.Services.Domain.Validators;

namespace Torvoza.Galtenix.Services.Domain
{
    /// <summary>
    /// Class to validate and parse later stored value
    /// </summary>
    public class DynGuiAttributeHandler
    {
        readonly DynGuiAttributeValidator validator;

        #region Constructors

        public DynGuiAttributeHandler()
        {
            validator = new DynGuiAttributeValidator();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Method to validate data and update db item
        /// </summary>
        public ExcelServiceResult UpdateAttribute(
            DbParametricItem item,
            AttributeDefinition attribute,
            AttributeData data)
        {
            // Only dynamic-GUI custom fields are written here. Any other attribute returns a
            // failure tied to its cell and leaves the item untouched.
            if (!(attribute is RelatedDbAttributeDefinitionProxy))
                return new ExcelServiceResult(data.CellId, $"Property '{attribute.Label}' is not a dynamic property");

            var definition = ((RelatedDbAttributeDefinitionProxy)attribute).RelatedObjectDefinition;

            if (!(definition is IDynGuiAttributeDefinition))
                return new ExcelServiceResult(data.CellId, $"Property '{attribute.Label}' is not a dynamic property");

            // Validation runs before any conversion below, so a value that fails it never reaches
            // SetValue.
            var validationResult = validator.Validate(attribute, data);

            // The failure message comes from ErrorContent, which is cast to string, so it must be
            // a string or null.
            if (!validationResult.IsValid)
                return new ExcelServiceResult(data.CellId, (string) validationResult.ErrorContent);

            var realDef = (IDynGuiAttributeDefinition)definition;

            var datatype = realDef.Field.Type;

            switch (datatype)
            {
                case FieldDataType.String:
                    item.SetValue(attribute, Convert.ToString(data.Value));
                    break;

                // HTML text is stored as text, and an empty or null cell becomes null instead of
                // "".
                case FieldDataType.HTML:
                    string newStringValue = null;

                    var newValueString = Convert.ToString(data.Value);

                    if (!string.IsNullOrEmpty(newValueString))
                    {
                        newStringValue = newValueString;
                    }

                    item.SetValue(attribute, newStringValue);

                    break;

                // Number fields (Double) take a decimal value. Convert throws on text it cannot parse, and
                // that exception is not turned into a result.
                case FieldDataType.Double:
                    item.SetValue(attribute, Convert.ToDecimal(data.Value));
                    break;

                case FieldDataType.Boolean:
                    item.SetValue(attribute, Convert.ToBoolean(data.Value));
                    break;

                // Field types with no case here are reported against the cell instead of being
                // written.
                default:
                    return new ExcelServiceResult(data.CellId, $"Invalid field data type: {realDef.Field.Type}");
            }

            // IsModified reflects the item's state after the write, so it may be true from earlier
            // changes as well.
            ExcelServiceResult result = new ExcelServiceResult(item.IsModified);
            
            return result;
        }

        #endregion
    }
}
