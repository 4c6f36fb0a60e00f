/*
 * A view model for one equipment row in the model list gets all its behaviour from
 * EquipmentViewModelBase, to which it passes the room, key lookup, preview renderer, property
 * mapper and family file service. It adds only the shared list commands provider and the extended
 * article attribute configuration.
 */
using System;
using System.Drawing;
using AddIns;
using Domain;
using Infrastructure.Syntax;
using Integration.Concepts;
using Integration.Concepts.AggregateOccurrences;
using Infrastructure.ORM.Property.Mapper;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.FamilyManagment;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    public class ModelEquipmentViewModel
        : EquipmentViewModelBase,
          IEquipmentViewModel<ModelEquipmentViewModel>
    {
        public ModelEquipmentViewModel(ISharedListCommandsProvider vm,
                                       AbstractRoom room,
                                       RoomRead revitRoom,
                                       Func<ModelledItem, Maybe<ElementValue>> getKeyValue,
                                       Func<ModelledItem, Size, Bitmap> getPreviewImage,
                                       IItemPropertyMapper<FakeAggregateOccurrence> itemPropertyMapper,
                                       IAttributeConfigurationExtended articleAttributeConfigurationExtended,
                                       IDbFamilyFileManager service)
            : base(room, revitRoom, getKeyValue, getPreviewImage, itemPropertyMapper, service)
        {
            RevitEquipmentListVM = vm;
            ArticleConfiguration = articleAttributeConfigurationExtended;
        }

        /// <summary>
        /// Overrides a base member, so the base class reads the commands provider given to the
        /// constructor; it is read-only after construction.
        /// </summary>
        protected override ISharedListCommandsProvider RevitEquipmentListVM { get; }

        /// <summary>
        /// Set once in the constructor and visible only to this class and classes derived from it.
        /// </summary>
        protected IAttributeConfigurationExtended ArticleConfiguration { get; }
    }
}
