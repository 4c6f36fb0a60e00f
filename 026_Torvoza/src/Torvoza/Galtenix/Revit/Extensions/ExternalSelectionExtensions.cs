/*
 * Classifies an external selection by comparing the exact runtime type of its external element
 * with one of three wrapper classes. Because the comparison is exact type equality, subclasses of
 * those wrappers do not match.
 */
using AddIns.Frontend.WPF;
using Torvoza.Galtenix.Revit.Classes;

namespace Torvoza.Galtenix.Revit.Extensions
{
    public static class ExternalSelectionExtensions
    {
        public static bool IsInstanceSelection(this ExternalSelection selection)
        {
            return selection.Item.ExternalElement.GetType() == typeof(RevitInstance);
        }

        public static bool IsElementTypeSelection(this ExternalSelection selection)
        {
            return selection.Item.ExternalElement.GetType() == typeof(RevitElementType);
        }

        public static bool IsSpatialElementSelected(this ExternalSelection selection)
        {
            return selection.Item.ExternalElement.GetType() == typeof(RevitSpatialElement);
        }

    }

}
