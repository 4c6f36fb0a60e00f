/*
 * Finds an element's type through its ELEM_TYPE_PARAM parameter and resolves that id in the
 * element's own document. It returns null when the parameter is missing or the id resolves to
 * something that is not an ElementType.
 */
using Autodesk.Revit.DB;

namespace Torvoza.Galtenix.Revit.RevitServices
{
    public static class ElementExtension
    {
        public static ElementType GetElementType(this Element element)
        {
            var elementTypeId = element.get_Parameter(BuiltInParameter.ELEM_TYPE_PARAM)?.AsElementId();
            if (elementTypeId == null)
            {
                return null;
            }

            return element.Document.GetElement(elementTypeId) as ElementType;
        }

        public static bool HasElementType(this Element element)
        {
            // True exactly when GetElementType resolves a type, so each call repeats the parameter
            // lookup.
            return element.GetElementType() != null;
        }
    }
}
