/*
 * Holds an immutable label and optional value with value equality. Labels are compared with
 * TechnicalEquals. Values are compared by their ToString text, with invariant culture and case
 * ignored, and a null value counts as an empty string.
 */
using System.Diagnostics.CodeAnalysis;
using Infrastructure.Extensions;
using JetBrains.Annotations;

namespace Desktop.Common.DynGui.GuiElements
{
    public class MultiValueViewModel
    {
        public MultiValueViewModel(string label, [CanBeNull] object value)
        {
            Label = label;
            Value = value;
        }

        public string Label { get; }
        
        [CanBeNull]
        public object Value { get; }
        
        [SuppressMessage("sonarlint", "S1206")]
        public override bool Equals(object obj) 
        {
            if (obj == null)
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            // Requires the exact same runtime type, so an instance of a derived class never equals
            // a base instance.
            if (obj.GetType() != GetType())
                return false;
            return Equals((MultiValueViewModel)obj);
        }
        private bool Equals([NotNull] MultiValueViewModel multiValueVm)
        {
            if (!Label.TechnicalEquals(multiValueVm.Label))
                return false;
            // Example: a Value of the integer 5 and one of the string "5" compare equal, and so do
            // null and an empty string.
            string valueText = Value != null ? Value.ToString() : string.Empty;
            string otherValueText = multiValueVm.Value != null ? multiValueVm.Value.ToString() : string.Empty;
            return string.Equals(valueText, otherValueText, System.StringComparison.InvariantCultureIgnoreCase);
        }

    }
}
