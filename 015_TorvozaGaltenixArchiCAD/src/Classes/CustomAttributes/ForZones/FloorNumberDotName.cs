/*
 * Declares a zone attribute for the home story's number and name combined, with the label showing
 * the pattern, listed under "Home Story".
 */
using JetBrains.Annotations;
using Infrastructure;
using Integration.Concepts;

namespace Torvoza.Galtenix.ArchiCAD.Classes.CustomAttributes.ForZones
{
    [UsedImplicitly]
    public class FloorNumberDotName : CustomAttributeDefinition, IZoneAttributeDefinition
    {
        public override string Label => "'Number'. 'Name'";
        public override string GroupLabel => "Home Story";
        public override string StringId => "__FLOOR_NUMBER_DOT_NAME__";
    }
}
