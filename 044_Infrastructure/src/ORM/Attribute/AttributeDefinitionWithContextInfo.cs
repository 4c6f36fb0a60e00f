/*
 * Holds an attribute definition together with the property mappers it appears in and the property
 * group it was placed in. The public setters are private, so only the internal methods fill it
 * after construction.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.ORM.Property.Mapper;

namespace Infrastructure.ORM.Attribute
{
  public class AttributeDefinitionWithContextInfo
  {
    public AttributeDefinitionWithContextInfo()
    {
      this.Contexts = new List<IPropertyMapperInfo>();
    }

    public AttributeDefinition AttributeDefinition { get; private set; }

    public IList<IPropertyMapperInfo> Contexts { get; private set; }

    public IPropertyGroup InAttributeGroup { get; private set; }

    internal void SetContexts(IList<IPropertyMapperInfo> contextsToSet)
    {
      // ToList copies the list, so later changes to the caller's list do not reach Contexts.
      this.Contexts = contextsToSet.ToList();
    }

    internal void SetAttributeDefinition(AttributeDefinition def, IPropertyGroup placedInMapperGroup)
    {
      this.AttributeDefinition = def;
      this.InAttributeGroup = placedInMapperGroup;
    }
  }
}
