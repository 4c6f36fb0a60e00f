/*
 * Describes one external-object property for the property pane as a read-only single-line text
 * field; only the category, label and lookup key vary, and the other members return constants.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Infrastructure;
using Infrastructure.Property.Model;

namespace SYVARO.PropertyPane.Provider.Custom {
    public class IfcProperty : IDisplayablePropertyDefinition {

        /// <summary>
        /// The key becomes DisplayMemberPath, which the provider uses to fetch the value back from
        /// the external object.
        /// </summary>
        public IfcProperty(string category, string label, string key) {
            Category = category;
            Label = label;
            DisplayMemberPath = key;
        }

        public bool IsReadOnly => true;

        public string Category { get; }

        public string Label { get; }

        public string HelpText { get; private set; }

        public string Description => string.Empty;

        public AttributeType AttributeType => new AttributeType();

        public ControlType ControlType => ControlType.SingleLineString;

        public int Width => 0;

        public int Height => 0;

        public int NumberOfDigits => 7;

        public int Precision => 0;

        public IList<object> ValueChoices => null;

        public bool IncludeEmptyValueChoice => false;

        public string StringFormat => null;

        public string ButtonLabel => null;

        public ValueUpdateBehavior ValueUpdateBehavior => ValueUpdateBehavior.IgnoreValueUpdate;

        public ICommand Command => null;
        public string DisplayMemberPath { get; }
        public string Id { get; }
        public string EnabledDisabledById { get; }
    }
}
