/*
 * Wraps model systems in containers that supply a label, description and group label for display,
 * and that can pair the system with a database record. The generic base holds the element and
 * exposes its UniqueId for matching against stored ids. The electrical and mechanical/piping
 * containers differ only in which properties feed the three texts. AsLinkedTo is the inverse of
 * the linked view models' AsUnlinked and builds a linked entry over the same model objects.
 */
using Domain;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Revit.Systems.ViewModel
{
    public abstract class GenericModelElementContainer<TElement> where TElement : Element
    {
        protected GenericModelElementContainer(TElement modelItem)
        {
            ModelItem = modelItem;
        }

        public string UniqueId { get { return ModelItem.UniqueId; } }

        /// <summary>
        /// Set only by the constructor; UniqueId and every text property read through it.
        /// </summary>
        public TElement ModelItem { get; private set; }
        public abstract string Label { get; }
        public abstract string Description { get; }
        public abstract string GroupLabel { get; }
    }

    public class ElectricalSystemContainer : GenericModelElementContainer<ElectricalSystem>, ISystemContainer
    {
        public ElectricalSystemContainer(ElectricalSystem modelItem) : base(modelItem)
        {
        }

        public override string Label
        {
            // Circuit "3" with load "Lights" gives "3 (Lights)", and a blank load leaves just "3".
            get { return ModelItem.CircuitNumber + (string.IsNullOrWhiteSpace(ModelItem.LoadName) ? string.Empty : string.Format(" ({0})", ModelItem.LoadName)); }
        }

        public override string Description
        {
            get { return ModelItem.get_Parameter(BuiltInParameter.RBS_ELEC_CIRCUIT_NAME).AsString(); }
        }

        public override string GroupLabel
        {
            // Circuits without a panel name all fall into one localized unassigned group.
            get { return string.IsNullOrWhiteSpace(ModelItem.PanelName) ? Language.Language.GetLang("LANG_UNASSIGNED") : ModelItem.PanelName; }
        }

        public MEPSystem System
        {
            get { return ModelItem; }
        }

        public LinkedSystemViewModel AsLinkedTo(Domain.System systemInDb)
        {
            return new LinkedElectricalSystemViewModel(systemInDb, ModelItem);
        }
    }

    public class MechanicalPipingSystemContainer<TSystem, TSystemType> : GenericModelElementContainer<TSystem>, ISystemContainer where TSystem : MEPSystem where TSystemType : MEPSystemType
    {
        public MechanicalPipingSystemContainer(TSystem modelItem, TSystemType modelItemType) : base(modelItem)
        {
            ModelItemType = modelItemType;
        }

        public override string Label
        {
            get { return ModelItem.Name; }
        }

        public override string Description
        {
            get { return ModelItem.get_Parameter(BuiltInParameter.SYMBOL_NAME_PARAM).AsString(); }
        }

        public override string GroupLabel
        {
            // Groups by the type's calculated system type, so systems that share it are listed
            // together.
            get { return ModelItemType.get_Parameter(BuiltInParameter.RBS_DUCT_PIPE_CALC_SYSTEM_TYPE_PARAM).AsString(); }
        }

        /// <summary>
        /// Kept so that AsLinkedTo can pass the same type on to the linked view model.
        /// </summary>
        public TSystemType ModelItemType { get; private set; }

        public MEPSystem System { get { return ModelItem; } }

        public LinkedSystemViewModel AsLinkedTo(Domain.System systemInDb)
        {
            return new LinkedMechanicalPipingSystemViewModel<TSystem, TSystemType>(systemInDb, ModelItem, ModelItemType);
        }
    }
}
