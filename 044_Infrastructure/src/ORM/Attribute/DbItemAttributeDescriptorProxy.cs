/*
 * Presents an attribute definition through the IAttributeDescriptor interface. The label is chosen
 * once in the constructor and returned by Label, ExtendedLabel and ExtendedLabelNoGroupContext
 * alike. Group name, ids, displayable form and help text are read from the definition on each
 * access.
 */
using System;
using System.Collections.Generic;
using Infrastructure.Extensions;
using Infrastructure.Property.Model;

namespace Infrastructure.ORM.Attribute
{
  public class DbItemAttributeDescriptorProxy : IAttributeDescriptor
  {
    private readonly AttributeDefinition definition;
    private readonly string label;

    public DbItemAttributeDescriptorProxy(AttributeDefinition definition)
    {
      this.definition = definition;
      // LongLabel is listed ahead of Label for CoalesceStrings. Because the result is fixed here,
      // later label changes on the definition are not seen.
      this.label = new List<string>()
      {
        definition.LongLabel,
        definition.Label
      }.CoalesceStrings();
    }

    public string GroupName
    {
      get
      {
        return this.definition.AttributeGroup;
      }
    }

    public string ExtendedLabelNoGroupContext
    {
      get
      {
        return this.label;
      }
    }

    public string ExtendedLabel
    {
      get
      {
        return this.label;
      }
    }

    public string Label
    {
      get
      {
        return this.label;
      }
    }

    public AttributeDefinition Attribute
    {
      get
      {
        return this.definition;
      }
    }

    public IDisplayablePropertyDefinition DisplayableProperty
    {
      get
      {
        return this.definition.AsDisplayableAttributeDefinition();
      }
    }

    public string StringId
    {
      get
      {
        return this.Attribute.StringId;
      }
    }

    public string PublicId
    {
      get
      {
        return this.Attribute.PublicId;
      }
    }

    public string LabelHelpText
    {
      get
      {
        // Converts the definition to its displayable form on every read to get the help text.
        return this.definition.AsDisplayableAttributeDefinition().HelpText;
      }
    }

    public Type ForType { get; set; }
  }
}
