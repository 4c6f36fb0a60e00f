/*
 * Declares a zone attribute for the name of the zone's layer, listed under the "Zone" group and
 * identified by its StringId token.
 */
using JetBrains.Annotations;
using Infrastructure;

namespace Torvoza.Galtenix.ArchiCAD.Classes.CustomAttributes.ForZones
{
    [UsedImplicitly]
public class LayerNameParameter : CustomAttributeDefinition, IZoneAttributeDefinition
    {
        public override string Label => "Layer";
        public override string GroupLabel => "Zone";
        public override string StringId => "__LAYER_NAME__";
    }
}
