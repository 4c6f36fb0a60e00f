/*
 * Wraps a spatial element such as a room and exposes its number and the room name parameter. Its
 * label joins the number and the name.
 */
using Integration.Concepts.Model;
using JetBrains.Annotations;
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class RevitSpatialElement : RevitEquatableExternalItem<Integration.Components.INativeBase, SpatialElement>, ISpatialExternalItem
    {
        public RevitSpatialElement([NotNull] SpatialElement element)
            : base(element)
        {
        }

        public string Number => RevitElement.Number;

        public override string Name => RevitElement.get_Parameter(BuiltInParameter.ROOM_NAME).AsString();

        public override string Label
        {
            get
            {
                // The label joins number and name, for example "101 Office". If reading the
                // element raises either of the caught Revit exceptions, the label shows the
                // localized invalid-object text instead of failing.
                try
                {
                    return RevitElement.Number + " " + RevitElement.get_Parameter(BuiltInParameter.ROOM_NAME).AsString();
                }
                catch (InvalidObjectException)
                {
                    return Languages.Language.GetLang("LANG_INVALID_OBJECT");
                }
                catch (InternalException)
                {
                    return Languages.Language.GetLang("LANG_INVALID_OBJECT");
                }
            }
        }
    }
}
