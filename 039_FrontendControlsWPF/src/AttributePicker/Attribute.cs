namespace Frontend.Controls.WPF.AttributePicker
{
    /// <summary>
    /// An attribute the picker offers: where it stands by default (Reset goes back there), how it takes part
    /// (State) and whether it is read-only (a Yes override makes it so; No and UseAttributeDefinitionValue
    /// leave it editable, the descriptor form reads the definition for the latter).
    /// </summary>
    public class Attribute : IAttribute
    {
        public Attribute(InclusionState includedState, int defaultPosition, string stringId, string label, string groupName, string helpText, IsReadOnlyOverride isReadOnly)
        {
            State = includedState;
            DefaultPosition = defaultPosition;
            CurrentPosition = defaultPosition;
            StringId = stringId;
            Label = label;
            GroupName = groupName;
            HelpText = helpText;
            IsReadOnly = isReadOnly == IsReadOnlyOverride.Yes;
        }

        public string StringId { get; }
        public string Label { get; }
        public string GroupName { get; }
        public string HelpText { get; }
        public bool IsReadOnly { get; protected set; }
        public InclusionState State { get; }
        public int CurrentPosition { get; set; }
        public int DefaultPosition { get; }

        public void Reset()
        {
            CurrentPosition = DefaultPosition;
        }
    }
}
