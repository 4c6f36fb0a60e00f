namespace Frontend.Controls.WPF.AttributePicker
{
    /// <summary>
    /// Settings of an attribute picker: how many attributes may be included (the user's maximum of list columns).
    /// </summary>
    public class AttributePickerConfiguration
    {
        public AttributePickerConfiguration(int maxIncludedAttributes)
        {
            MaxIncludedAttributes = maxIncludedAttributes;
        }

        public int MaxIncludedAttributes { get; }
    }
}
