/*
 * Declares a zone attribute that joins the zone category's code and name, as its label shows,
 * listed under "Zone Category".
 */
using JetBrains.Annotations;
using Infrastructure;

namespace Torvoza.Galtenix.ArchiCAD.Classes.CustomAttributes.ForZones
{
    [UsedImplicitly]
    public class ZoneCategoryCodeHyphenName : CustomAttributeDefinition, IZoneAttributeDefinition
    {
        public override string Label => "Category Code - Category Name";
        public override string GroupLabel => "Zone Category";
        public override string StringId => "__ZONE_CATEGORY_CODE_NAME__";
    }
}
