using Infrastructure.ORM;

namespace Infrastructure.Property.Model
{
    public class ButtonProperty : CustomProperty
    {
        /// <summary>
        /// Id comes from the definition's StringId. buttonOnly picks a plain button; otherwise a
        /// button link.
        /// </summary>
        public ButtonProperty(IAttributeDefinition def, bool buttonOnly)
        {
            Id = def.StringId;
            ControlType = buttonOnly ? ControlType.Button : ControlType.ButtonLink;
        }

        public override bool IsReadOnly => false;   // to get access to the command, need to NOT be readonly

        public override ControlType ControlType { get; }
    }
}
