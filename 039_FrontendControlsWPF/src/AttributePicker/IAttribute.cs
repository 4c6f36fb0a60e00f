namespace Frontend.Controls.WPF.AttributePicker
{
    /// <summary>
    /// How an attribute takes part in the picker and in grids.
    /// </summary>
    public enum InclusionState
    {
        Mandatory,              // Not in the UI of the Attribute picker (the 'Optional Attributes') and cannot be removed.
        MandatoryInternal,      // Attributes hidden from the Attribute Picker UI, but can specify a default true or false that establishes their inclusion/exclusion in grids.
        OptionalDefaultOn,      // By default the attribute will be shown in the Attribute picker UI with a default state of checked.
        OptionalDefaultOff,     // By default the attribute will be shown in the Attribute picker UI with a default state of unchecked.
        Excluded                // Neither offered nor shown (a column that no default names).
    }

    /// <summary>
    /// A selectable attribute in the picker tree.
    /// </summary>
    public interface IAttribute : ILabeledItem
    {
        /// <summary>
        /// A unique string that identifies this attributes definition.
        /// </summary>
        string StringId { get; }

        /// <summary>
        /// CurrentPosition can change, while DefaultPosition is what Reset goes back to.
        /// </summary>
        int CurrentPosition { get; set; }
        int DefaultPosition { get; }
        string GroupName { get; }

        InclusionState State { get; }

        void Reset();
    }

    public interface IDescriptorAttribute : IAttribute, ILabeledItem
    {
        global::Infrastructure.ORM.Attribute.IAttributeDescriptor AttributeDescriptor { get; }
    }
}
