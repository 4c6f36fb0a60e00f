using Languages;

namespace Infrastructure.Property.Model
{
    /// <summary>
    /// A simple label
    /// </summary>
    public class LabelProperty : CustomProperty
    {
        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="label"></param>
        public LabelProperty(string label)
        {
            // This constructor does not set IsReadOnly or ControlType, because both are fixed by
            // the overrides below.
            Label = label;
        }

        /// <summary>
        /// ctor
        /// </summary>
        public LabelProperty()
        {
        }

        /// <summary>
        /// As a simple label, ControlType will always be ControlType.Label
        /// </summary>
        public override ControlType ControlType
        {
            // This getter ignores any value set through the base class, so a label can never
            // become an editable control.
            get { return Infrastructure.Property.Model.ControlType.Label; }
        }

        /// <summary>
        /// As a simple label, IsReadOnly will always be true
        /// </summary>
        public override bool IsReadOnly
        {
            get { return true; }
        }
    }
}
