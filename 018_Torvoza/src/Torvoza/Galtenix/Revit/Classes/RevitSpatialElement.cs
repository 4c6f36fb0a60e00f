/*
 * Wraps a room or space, exposing its number, its ROOM_NAME parameter as the name, and a combined
 * label.
 */
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Addins;
using Integration.Concepts.Model;
using Torvoza.Galtenix.Revit;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class RevitSpatialElement : RevitExternalItem<SpatialElement>
    {
        public RevitSpatialElement(SpatialElement item) : base(item) { }

        public string Number => RevitElement.Number;

        public override string Name => RevitElement.get_Parameter(BuiltInParameter.ROOM_NAME).AsString();

        public override string Label
        {
            get
            {
                try
                {
                    // Example: number "101" and name "Office" give "101 Office".
                    return RevitElement.Number + " " + RevitElement.get_Parameter(BuiltInParameter.ROOM_NAME).AsString();
                }
                catch (Autodesk.Revit.Exceptions.InvalidObjectException)
                {
                    // A deleted or otherwise invalid element throws InvalidObjectException, which
                    // is replaced by localized text. Name and Number have no such guard.
                    return Language.Language.GetLang("LANG_INVALID_OBJECT");
                }
            }
        }
    }
}
