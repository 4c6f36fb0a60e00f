/*
 * Declares a zone attribute grouped under "InternalData" that holds add-on specific data. Unlike
 * the other zone attribute definitions in this folder, it overrides IsReadOnly to false and adds a
 * label description.
 */
using JetBrains.Annotations;
using Infrastructure;

namespace Torvoza.Galtenix.ArchiCAD.Classes.CustomAttributes.ForZones
{
    [UsedImplicitly]
public class UserData : CustomAttributeDefinition, IZoneAttributeDefinition
{
    public override string Label => "UserData";
    public override string GroupLabel => "InternalData";
    public override string StringId => "__ZONE_USERDATA__";
    public override string LabelDescription => 
            "A virtual property for storing the Add-On specific information e.g. a reference key to a correlated external object.";
    public override bool IsReadOnly => false;
}
}
