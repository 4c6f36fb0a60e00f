/*
 * Wraps any Revit element type and labels it from its category, its family name parameter and its
 * own name.
 */
using Autodesk.Revit.DB;

namespace Torvoza.Galtenix.Revit.Classes
{
    /// <summary>
    /// Represents an ElementType ("Type" in the Revit UI).
    /// </summary>
    public class RevitElementType : RevitExternalItem<ElementType>
    {
        public RevitElementType(ElementType item, IRevitCommandData commandData)
            : base(item, commandData)
        {

        }

        public override string Label
        {
            // ElementType, unlike FamilySymbol, exposes no Family object, so the family name is
            // read from SYMBOL_FAMILY_NAME_PARAM; a result looks like "Walls: Basic Wall - Generic
            // 200".
            get { return RevitElement.Category.Name + ": " + RevitElement.get_Parameter(BuiltInParameter.SYMBOL_FAMILY_NAME_PARAM).AsString() + " - " + RevitElement.Name; }
        }

        public string FamilyName { get { return RevitElement.Category.Name; } }
        public string CategoryName { get { return RevitElement.get_Parameter(BuiltInParameter.SYMBOL_FAMILY_NAME_PARAM).AsString(); } }
    }
}
