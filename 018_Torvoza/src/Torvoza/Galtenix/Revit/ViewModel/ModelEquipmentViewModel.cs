/*
 * Equipment row view model that links each row to its owning ModelEquipmentListViewModel. That
 * list view model serves as the shared list-command provider and supplies the article attribute
 * configuration. The room, Revit room, key-value function and preview-image function pass
 * unchanged to EquipmentViewModelBase.
 */
using System;
using AddIns;
using Infrastructure.Syntax;
using Integration.Concepts;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Addins.Classes;
using System.Drawing;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    public class ModelEquipmentViewModel : EquipmentViewModelBase, IEquipmentViewModel<ModelEquipmentViewModel>
    {
        private readonly ModelEquipmentListViewModel equipmentListViewModel;
        public ModelEquipmentViewModel(ModelEquipmentListViewModel vm, AbstractRoom room, RoomRead revitRoom, Func<ModelledItem, Maybe<ElementValue>> getKeyValue, Func<ModelledItem, Size, Bitmap> getPreviewImage) : base(room, revitRoom, getKeyValue, getPreviewImage)
        {
            this.equipmentListViewModel = vm;
        }
        protected override ISharedListCommandsProvider RevitEquipmentListVM { get { return equipmentListViewModel; } }
        /// <summary>
        /// Read through on every access, so it returns whatever configuration the list view model
        /// holds at that moment.
        /// </summary>
        protected IAttributeConfigurationPersisted ArticleConfiguration { get { return equipmentListViewModel.ArticleAttributeConfiguration; } }
    }
}
