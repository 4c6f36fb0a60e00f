/*
 * A concrete model-list row. It returns the owning ModelEquipmentListViewModel as the command
 * provider and passes on that list's attribute configuration, and Clone builds another row for the
 * same galteNix room and list but a different Revit room.
 */
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Revit.ViewModel;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Revit.Classes;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    public class ModelEquipmentViewModel: EquipmentViewModelBase, IEquipmentViewModel<ModelEquipmentViewModel>
    {
        private readonly ModelEquipmentListViewModel equipmentListViewModel;
        public ModelEquipmentViewModel(ModelEquipmentListViewModel vm, AbstractRoom room, SpatialElement revitRoom)
            : base(vm, room, revitRoom)
        {
            this.equipmentListViewModel = vm;
        }
        protected override ISharedListCommandsProvider RevitEquipmentListVM { get { return equipmentListViewModel; }}
        protected override AttributeConfiguration ArticleConfiguration { get { return equipmentListViewModel.ArticleAttributeConfiguration; } }
        
        /// <summary>
        /// The clone starts with empty id lists and counts, since the constructor copies none of
        /// this row's Revit info.
        /// </summary>
        public ModelEquipmentViewModel Clone(SpatialElement revitRoom)
        {
            return new ModelEquipmentViewModel(equipmentListViewModel, GaltenixRoom, revitRoom);
        }
    }
}
