namespace Evrevel.Enterprise.Manager.Common
{
    /// <summary>
    /// An attribute (by name, with a value pattern) that gets a role in the viewer.
    /// </summary>
    public class AttributeProperty
    {
        public AttributeProperty()
        {
            Name = "";
            Value = "";
        }

        public AttributeProperty(string name, string value, AttributeRole role, AttributeType type)
        {
            Name = name;
            Value = value;
            Role = role;
            Type = type;
        }

        public string Name { get; set; }
        public string Value { get; set; }
        public AttributeRole Role { get; set; }
        public AttributeType Type { get; set; }

        /// <summary>
        /// The kind of attribute a name refers to: "Type" names the object type, a name with a dot
        /// (set.property) a property, anything else a plain attribute.
        /// </summary>
        public static AttributeType TypeFromName(string name)
        {
            if (name == "Type")
                return AttributeType.Type;
            if (name != null && name.Contains("."))
                return AttributeType.Property;
            return AttributeType.Attribute;
        }
    }
}
