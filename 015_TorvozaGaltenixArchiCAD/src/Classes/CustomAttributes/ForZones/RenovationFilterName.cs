/*
 * Declares a zone attribute for the zone's renovation filter, listed under the "Renovation" group
 * and identified by its StringId token.
 */
using JetBrains.Annotations;
using Infrastructure;

namespace Torvoza.Galtenix.ArchiCAD.Classes.CustomAttributes.ForZones
{
    [UsedImplicitly]
public class RenovationFilterName : CustomAttributeDefinition, IZoneAttributeDefinition
{
    public override string Label => "Renovation Filter";
    public override string GroupLabel => "Renovation";
    public override string StringId => "__RENOVATION_FILTER__";
}
}
