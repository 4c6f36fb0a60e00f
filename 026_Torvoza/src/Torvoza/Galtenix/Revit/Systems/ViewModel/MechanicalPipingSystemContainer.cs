/*
 * Wraps a Revit MEP system together with its system type for the model-side list. The label is the
 * system name, the description is its comments parameter, and the group is the type's
 * classification. AsLinkedTo pairs it with a database system, and the linked view model's
 * AsUnlinked rebuilds this container.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;

namespace Torvoza.Galtenix.Revit.Systems.ViewModel
{
    using Domain = global::Domain;
	public class MechanicalPipingSystemContainer<TSystem, TSystemType> : GenericModelElementContainer<TSystem>, ISystemContainer
		where TSystem : MEPSystem
		where TSystemType : MEPSystemType
	{
		#region Constructors

		public MechanicalPipingSystemContainer(TSystem modelItem, TSystemType modelItemType) : base(modelItem)
		{
			ModelItemType = modelItemType;
		}

		#endregion

		#region Public properties

		public override string Label
		{
			get { return ModelItem.Name; }
		}

		public override string Description
		{
			get { return ModelItem.get_Parameter(BuiltInParameter.RBS_DUCT_SYSTEM_COMMENTS_PARAM).AsString(); }
		}

		public override string GroupLabel
		{
			// Systems whose types share the same classification value land in the same group of
			// the model items list.
			get { return ModelItemType.get_Parameter(BuiltInParameter.RBS_SYSTEM_CLASSIFICATION_PARAM).AsString(); }
		}

		public TSystemType ModelItemType { get; private set; }

		public MEPSystem System
		{
			get { return ModelItem; }
		}


		/// <summary>
		/// The system type is handed on so that the linked view model can build its type name and
		/// later rebuild this container.
		/// </summary>
		public LinkedSystemViewModel AsLinkedTo(Domain.System systemInDb)
		{
			return new LinkedMechanicalPipingSystemViewModel<TSystem, TSystemType>(systemInDb, ModelItem, ModelItemType);
		}

		#endregion
	}
}
