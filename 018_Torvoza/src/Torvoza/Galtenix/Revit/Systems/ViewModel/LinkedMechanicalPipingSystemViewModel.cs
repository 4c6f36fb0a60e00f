/*
 * Represents a mechanical or piping system, together with its system type, as an entry linked to a
 * database record. The name comes from the system itself, and the type text joins two parameters
 * of the type as "classification: calculated system type". AsUnlinked rebuilds the matching
 * container from the same system and type.
 */
using Autodesk.Revit.DB;

namespace Torvoza.Galtenix.Revit.Systems.ViewModel
{
    public class LinkedMechanicalPipingSystemViewModel<TSystem, TSystemType> : LinkedSystemViewModel where TSystem : MEPSystem where TSystemType : MEPSystemType
    {
        private readonly TSystem modelItem;
        private readonly TSystemType modelItemType;

        public LinkedMechanicalPipingSystemViewModel(Domain.System dbItem, TSystem modelItem, TSystemType modelItemType) : base(dbItem)
        {
            this.modelItem = modelItem;
            this.modelItemType = modelItemType;
        }

        public override MEPSystem System
        {
            get { return modelItem; }
        }

        public override string ModelItemName
        {
            get { return modelItem.Name; }
        }

        public override string ModelItemTypeName
        {
            // Both parameters are read from the type element, not from the system instance.
            get { return modelItemType.get_Parameter(BuiltInParameter.RBS_SYSTEM_CLASSIFICATION_PARAM).AsString() + ": " + modelItemType.get_Parameter(BuiltInParameter.RBS_DUCT_PIPE_CALC_SYSTEM_TYPE_PARAM).AsString(); }
        }

        public override ISystemContainer AsUnlinked()
        {
            return new MechanicalPipingSystemContainer<TSystem, TSystemType>(modelItem, modelItemType);
        }
    }
}
