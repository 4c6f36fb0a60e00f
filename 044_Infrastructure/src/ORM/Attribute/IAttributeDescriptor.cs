/*
 * Describes an attribute for display. It gives the group name, several label forms and the help
 * text, the underlying AttributeDefinition and its displayable property, the type it is for, and
 * its string and public ids.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Infrastructure.ORM.AvailabilityRules;
using Infrastructure.Property.Model;

namespace Infrastructure.ORM.Attribute
{
    public interface IAttributeDescriptor
    {
        string GroupName { get; }

        string ExtendedLabelNoGroupContext { get; }

        string ExtendedLabel { get; }

        string Label { get; }

        AttributeDefinition Attribute { get; }

        IDisplayablePropertyDefinition DisplayableProperty { get; }

        string LabelHelpText { get; }

        Type ForType { get; }

        string StringId { get; }

        string PublicId { get; }
    }
}
