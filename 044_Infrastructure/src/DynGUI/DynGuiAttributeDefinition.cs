/*
 * A relation definition for a dynamic-GUI attribute that also records its element and field, both
 * fixed at construction and read-only afterwards.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Relations;

namespace Infrastructure.DynGUI
{
  public class DynGuiAttributeDefinition<TDbItem, TDynGuiData>
    : SingleInverseRelatedItemDefinition<TDbItem, TDynGuiData>, IDynGuiAttributeDefinition
    where TDbItem : DbParametricItem, new()
    where TDynGuiData : DbParametricItem, new()
  {
    public DynGuiAttributeDefinition(IElementDefinition element, IFieldDefinition field)
    {
      this.Field = field;
      this.Element = element;
    }

    public IFieldDefinition Field { get; }

    public IElementDefinition Element { get; }
  }
}
