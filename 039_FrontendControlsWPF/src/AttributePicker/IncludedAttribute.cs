/*
 * Holds one attribute that is currently in use. Its id, group, help text, label and mandatory flag
 * are fixed when it is constructed. Its two positions can change later, and their setters go
 * through SetProperty so that bound views see each change.
 */
using Frontend.WPF.PropertyChanged;

namespace Frontend.Controls.WPF.AttributePicker
{
    /// <summary>
    /// An attribute in use (a shown column or field); its positions notify so the picker's list follows them.
    /// </summary>
    public class IncludedAttribute : PropertyChangedImpl, IIncludedAttribute
    {
        /// <summary>
        /// Backing fields for the two positions; they are written only through SetProperty so that
        /// every change is announced.
        /// </summary>
        private int currentPosition;
        private int defaultPosition;

        public IncludedAttribute(string id, string groupName, string helpText, string label, bool mandatory)
        {
            StringId = id;
            GroupName = groupName;
            HelpText = helpText;
            Label = label;
            IsMandatory = mandatory;
        }

        public string StringId { get; }
        public string GroupName { get; }
        public string HelpText { get; }
        public string Label { get; }
        public bool IsMandatory { get; }

        /// <summary>
        /// A change that sets the same number again goes through SetProperty like any other value.
        /// </summary>
        public int CurrentPosition
        {
            get => currentPosition;
            set => SetProperty(ref currentPosition, value);
        }

        public int DefaultPosition
        {
            get => defaultPosition;
            set => SetProperty(ref defaultPosition, value);
        }
    }
}
