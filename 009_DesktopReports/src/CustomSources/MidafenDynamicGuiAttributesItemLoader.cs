using Domain.DynGui;
using Infrastructure.ORM;


namespace Desktop.Reports.CustomSources
{
  namespace Midafen
    {
    /// <summary>
    /// Links dynamic field rows to their system or component by matching the entity's string Id
    /// against the row's MidafenSystemOrComponent.
    /// </summary>
    internal class MidafenDynamicGuiAttributesItemLoader
        : DynamicGuiAttributesItemLoader<MidafenSystemOrComponent, MidafenSystemOrComponentData, string>
        {
        public MidafenDynamicGuiAttributesItemLoader(IDbItemBuilderFactory builderFactory)
        : base(builderFactory, (MidafenSystemOrComponent entity) => entity.Id,
        (data) => data.MidafenSystemOrComponent)
        {
        }
        }
    }
}
