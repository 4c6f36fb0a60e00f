/*
 * Describes a string property identified by a key, with a fixed string attribute type, no value
 * choices and zero size. Its read-only flag can be changed until OverrideId replaces the id; that
 * call forces read-only and makes the setter ignore later writes.
 */
using Infrastructure;
using Infrastructure.Property.Model;
using System.Collections.Generic;
using System.Windows.Input;

namespace Desktop.Common.Property.Providers
{
    public class IfcProperty : IDisplayablePropertyDefinition
    {
        private bool isReadOnly;
        /// <summary>
        /// Once this is false, the IsReadOnly setter ignores every write without any error.
        /// </summary>
        private bool canSetIsReadOnly = true;

        public IfcProperty(string category, string label, string key)
        {
            Category = category;
            Label = label;
            // The key serves both as display member path and as the initial id; OverrideId changes
            // only the id.
            DisplayMemberPath = key;
            Id = key;
            EnabledDisabledById = string.Empty;
            HelpText = string.Empty;
            IsReadOnly = false;
        }

        public bool IsReadOnly
        {
            get
            {
                return isReadOnly;
            }
            set
            {
                if (canSetIsReadOnly) isReadOnly = value;
            }
        }
        public string Category { get; }
        public string Label { get; }
        public string HelpText { get; set; }
        public string Description => string.Empty;
        public AttributeType AttributeType => new AttributeType(AttributeDataType.STRING);
        public ControlType ControlType { get; set; }
        public string ButtonLabel => null;
        public int ControlSubType => 0;
        public int Width => 0;
        public int Height => 0;
        public int NumberOfDigits => 7;
        public int Precision => 2;
        /// <summary>
        /// Each read returns a new empty list.
        /// </summary>
        public IList<object> ValueChoices => new List<object> { };
        public bool IncludeEmptyValueChoice => false;
        public ICommand Command => null;
        public string DisplayMemberPath { get; }
        public string Id { get; private set; }
        public string EnabledDisabledById { get; }
        public string StringFormat { get; set; }

        public ValueUpdateBehavior ValueUpdateBehavior { get; set; }

        public void OverrideId(string newId)
        {
            Id = newId;
            // IsReadOnly must be set before canSetIsReadOnly is cleared. In the reverse order the
            // setter would ignore the write and the property would stay editable.
            IsReadOnly = true;
            canSetIsReadOnly = false;
        }
    }
}
