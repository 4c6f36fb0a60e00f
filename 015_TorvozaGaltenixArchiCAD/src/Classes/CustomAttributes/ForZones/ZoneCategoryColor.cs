/*
 * Declares a zone attribute for the zone category's color, listed under the "Zone Category" group
 * and identified by its StringId token.
 */
using JetBrains.Annotations;
using Infrastructure;

namespace Torvoza.Galtenix.ArchiCAD.Classes.CustomAttributes.ForZones
{
    [UsedImplicitly]
public class ZoneCategoryColor : CustomAttributeDefinition, IZoneAttributeDefinition
{
    public override string Label => "Category Color";
    public override string GroupLabel => "Zone Category";
    public override string StringId => "__ZONE_CATEGORY_COLOR__";
}
}
