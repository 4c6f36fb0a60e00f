/*
 * Declares a zone attribute for the zone category's code, listed under the "Zone Category" group
 * and identified by its StringId token.
 */
using JetBrains.Annotations;
using Infrastructure;

namespace Torvoza.Galtenix.ArchiCAD.Classes.CustomAttributes.ForZones
{
    [UsedImplicitly]
public class ZoneCategoryCode : CustomAttributeDefinition, IZoneAttributeDefinition
{
    public override string Label => "Category Code";
    public override string GroupLabel => "Zone Category";
    public override string StringId => "__ZONE_CATEGORY_CODE__";
}
}
