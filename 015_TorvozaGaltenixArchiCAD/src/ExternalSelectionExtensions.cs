/*
 * Classifies an ExternalSelection by the type of its first external item only. An empty selection
 * makes all three checks false because FirstOrDefault yields null.
 */
using System.Linq;
using AddIns.Frontend.WPF;
using AddIns.Frontend.WPF.Panel;
using Torvoza.Galtenix.ArchiCAD.Classes;

namespace Torvoza.Galtenix.ArchiCAD
{
    public static class ExternalSelectionExtensions
    {
        public static bool IsZoneSelection(this ExternalSelection selection)
            => selection.Item.AllExternalItems.FirstOrDefault() is AcZoneItem;

        public static bool IsObjectSelection(this ExternalSelection selection)
            => selection.Item.AllExternalItems.FirstOrDefault() is ACObjectItem;

        public static bool IsFavoriteSelection(this ExternalSelection selection)
            => selection.Item.AllExternalItems.FirstOrDefault() is ACFavoriteItem;
    }
}
