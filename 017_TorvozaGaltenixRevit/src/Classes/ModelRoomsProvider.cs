/*
 * Collects Revit rooms by passing the filter's mode and the UI selection to
 * RevitUtils.GetRevitElements, then wraps each room as a RevitSpatialElement tied to the same
 * command data.
 */
namespace Torvoza.Galtenix.Revit.Classes
{
    using System.Collections.Generic;
    using System.Linq;

    using Autodesk.Revit.DB.Architecture;

    using Torvoza.Galtenix.Addins.Classes;
    using static Torvoza.Galtenix.Revit.ViewModel.SyncViewModel;

    public class ModelRoomsProvider : IModelItemsProvider<RevitSpatialElement>
    {
        private readonly RevitObjectFilter roomFilter;
        private readonly IRevitCommandData data;
        private readonly Autodesk.Revit.UI.Selection.Selection selection;

        public ModelRoomsProvider(RevitObjectFilter roomFilter, IRevitCommandData data, Autodesk.Revit.UI.Selection.Selection selection)
        {
            this.roomFilter = roomFilter;
            this.data = data;
            this.selection = selection;
        }

        public IEnumerable<RevitSpatialElement> GetModelItems()
        {
            // The filter's Index is cast straight to RevitObjectFilterType, so the filter's index
            // order must line up with the enum's values. Only elements of type Room are requested.
            return RevitUtils.GetRevitElements<Room>((RevitObjectFilter.RevitObjectFilterType)this.roomFilter.Index, data, selection)
                    .Select(r => new RevitSpatialElement(r, data));
        }
    }
}
