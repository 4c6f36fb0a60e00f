/*
 * Declares a zone attribute for the number of the zone's home story, listed under the "Home Story"
 * group and identified by its StringId token.
 */
using JetBrains.Annotations;
using Infrastructure;
using Integration.Concepts;

namespace Torvoza.Galtenix.ArchiCAD.Classes.CustomAttributes.ForZones
{
    [UsedImplicitly]
    public class FloorNumber : CustomAttributeDefinition, IZoneAttributeDefinition
    {
        public override string Label => "Number";
        public override string GroupLabel => "Home Story";
        public override string StringId => "__FLOOR_NUMBER__";
    }
}
