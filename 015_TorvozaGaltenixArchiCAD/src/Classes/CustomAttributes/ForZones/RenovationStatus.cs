/*
 * Declares a zone attribute for the zone's renovation status, listed under the "Renovation" group
 * and identified by its StringId token.
 */
using JetBrains.Annotations;
using Infrastructure;

namespace Torvoza.Galtenix.ArchiCAD.Classes.CustomAttributes.ForZones
{
    [UsedImplicitly]
public class RenovationStatus : CustomAttributeDefinition, IZoneAttributeDefinition
{
    public override string Label => "Renovation Status";
    public override string GroupLabel => "Renovation";
    public override string StringId => "__RENOVATION_STATUS__";
}
}
