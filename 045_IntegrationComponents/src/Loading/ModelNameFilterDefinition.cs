/*
 * Plain settable holder pairing a model name with its database filter, Galtenix attribute label
 * and attribute definition.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Integration.Components.Loading
{
  public class ModelNameFilterDefinition
  {
    public DbFilter ModelFilter { get; set; }
    public string ModelName { get; set; }
    public string GaltenixAttributeLabel { get; set; }
    public DbAttributeDefinition DbAttributeDefinition { get; set; }
  }
}
