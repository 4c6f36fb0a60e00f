/*
 * Wraps an existing attribute descriptor and passes every member through to it, except GroupName.
 * GroupName can be overridden on the proxy without touching the wrapped descriptor. A non-null
 * value set here is returned, and setting null falls back to the wrapped group name. Labels and
 * help texts still come from the wrapped descriptor, so they are built with its own group name,
 * not the override.
 */
using System;
using Infrastructure.ORM.Attribute;
using Infrastructure.Property.Model;

namespace Infrastructure.ORM.Property
{
    public class AttributeDescriptorProxy : IAttributeDescriptor
    {
        private readonly IAttributeDescriptor descriptor;

        private string proxyGroupName;

        public AttributeDescriptorProxy(IAttributeDescriptor descriptor)
        {
            this.descriptor = descriptor;
        }

        public string GroupName
        {
            get => this.proxyGroupName ?? descriptor.GroupName;
            set => proxyGroupName = value;
        }

        public string ExtendedLabelNoGroupContext => this.descriptor.ExtendedLabelNoGroupContext;

        public string ExtendedLabel => this.descriptor.ExtendedLabel;
        public string Label => this.descriptor.Label;

        public AttributeDefinition Attribute => this.descriptor.Attribute;
        public IDisplayablePropertyDefinition DisplayableProperty => this.descriptor.DisplayableProperty;
        public string LabelHelpText => this.descriptor.LabelHelpText;

        public Type ForType => this.descriptor.ForType;

        public string StringId => this.descriptor.StringId;

        public string PublicId => this.descriptor.PublicId;
    }
}
