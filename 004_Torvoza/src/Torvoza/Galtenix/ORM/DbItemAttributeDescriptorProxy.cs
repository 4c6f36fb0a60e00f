/*
 * Presents an AttributeDefinition through IAttributeDescriptor, forwarding the group, the help
 * text and the definition itself. Label, ExtendedLabel and ExtendedLabelNoGroupContext all yield
 * LongLabel and fall back to Label only when LongLabel is null, so an empty LongLabel is still
 * returned.
 */
using Infrastructure.ORM.Attribute;

namespace Torvoza.Galtenix.ORM
{
    internal class DbItemAttributeDescriptorProxy : IAttributeDescriptor
    {
        private readonly AttributeDefinition definition;

        public DbItemAttributeDescriptorProxy(AttributeDefinition definition)
        {
            this.definition = definition;
        }
        public string GroupName
        {
            get { return definition.AttributeGroup; }
        }

        public string ExtendedLabelNoGroupContext
        {
            get { return definition.LongLabel ?? definition.Label; }
        }

        public string ExtendedLabel
        {
            get { return definition.LongLabel ?? definition.Label; }
        }

        public string Label
        {
            get { return definition.LongLabel ?? definition.Label; }
        }

        public AttributeDefinition Attribute
        {
            get { return definition; }
        }

        public string LabelHelpText
        {
            get { return definition.HelpText; }
        }
    }
}
