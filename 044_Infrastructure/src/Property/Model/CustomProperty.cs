/*
 * Abstract base for property definitions with no stored data behind them. Description and category
 * are empty, the numeric display settings are zero and the attribute type is Hidden. Subclasses
 * supply only ControlType and IsReadOnly. Callers set the label, button label, help text, command,
 * format, enabling property id and update behaviour.
 */
using System.Collections.Generic;
using System.Windows.Input;

namespace Infrastructure.Property.Model
{
    public abstract class CustomProperty : IDisplayablePropertyDefinition
    {
        #region IAttributeDefinition

        public string ButtonLabel { get; set; }
        public int ControlSubType => 0;
        public abstract ControlType ControlType { get; }
        public string Description => string.Empty;
        public string DisplayMemberPath => null;
        public string Id { get; set; }
        /// <summary>
        /// Each read builds a new AttributeType marked Hidden.
        /// </summary>
        public AttributeType AttributeType => new AttributeType(AttributeDataType.Hidden);
        public string Category => string.Empty;
        public string EnabledDisabledById { get; set; }
        public string StringFormat { get; set; }
        public int Height => 0;
        public string HelpText { get; set; }
        public bool IncludeEmptyValueChoice => false;
        public ICommand Command { get; set; }
        public string Label { get; set; }
        public int NumberOfDigits => 0;
        public int Precision => 0;
        public IList<object> ValueChoices => new List<object>();       // always returns a list, but it's empty when there are no choices
        public int Width => 0;

        /// <summary>
        /// The tooltip is stored as HelpText, so whichever of the two is set last wins.
        /// </summary>
        public void SetToolTip(string tooltip) { HelpText = tooltip; }
        public abstract bool IsReadOnly { get; }

        public ValueUpdateBehavior ValueUpdateBehavior { get; set; }

        #endregion
    }
}
