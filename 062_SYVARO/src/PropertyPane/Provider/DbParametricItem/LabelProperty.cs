/*
 * Describes one piece of static text for a property pane. The constructor stores the text in
 * Label. Apart from the settable Id, EnabledDisabledById and Label, every member returns a fixed
 * value, marking the entry as a read-only label with no command, category, value choices,
 * formatting or size.
 */
using Infrastructure;
using Infrastructure.Property.Model;
using System.Collections.Generic;
using System.Windows.Input;

namespace SYVARO.PropertyPane.Provider.DbParametricItem
{
    /// <summary>
    /// Defines how a property (a piece of static text) will be displayed.
    /// </summary>
    public class LabelProperty : IDisplayablePropertyDefinition
    {
        /// <summary>
        /// Stores the text exactly as given; null is not checked here.
        /// </summary>
        public LabelProperty(string label)
        {
            Label = label;
        }

        public AttributeType AttributeType
        {
            // Each read builds a new AttributeType instance rather than returning a shared one.
            get { return new AttributeType(Infrastructure.AttributeDataType.LABEL); }
        }

        public string Category
        {
            get { return string.Empty; }
        }

        public ICommand Command
        {
            get { return null; }
        }

        public ControlType ControlType
        {
            get { return ControlType.LABEL; }
        }

        public string Description
        {
            get { return string.Empty; }
        }

        public string DisplayMemberPath
        {
            get { return null; }
        }

        public string Id { get; set; }

        public string EnabledDisabledById { get; set; }

        public int Height
        {
            get { return 0; }
        }

        public string HelpText
        {
            get { return string.Empty; }
        }

        public bool IncludeEmptyValueChoice
        {
            get { return false; }
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        public string Label { get; set; }

        public string ButtonLabel
        {
            get { return null; }
        }

        public string StringFormat
        {
            get { return null; }
        }

        public ValueUpdateBehavior ValueUpdateBehavior
        {
            // Ignoring value updates goes together with IsReadOnly returning true, since static
            // text holds no editable value.
            get { return ValueUpdateBehavior.IgnoreValueUpdate; }
        }

        public int NumberOfDigits { get { return 0; } }

        public int Precision { get { return 0; } }

        public IList<object> ValueChoices
        {
            // Returns null rather than an empty list, so code iterating these choices must check
            // for null first.
            get { return null; }
        }

        public int Width
        {
            get { return 0; }
        }
    }
}
