/*
 * Pairs a database system with a Revit MEP system and its system type. Being generic over both
 * lets one class serve either kind. Display names come from the system and its type, and
 * AsUnlinked rebuilds the model-side container from the same two objects.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;

namespace Torvoza.Galtenix.Revit.Systems.ViewModel
{
    using Domain = global::Domain;
	public class LinkedMechanicalPipingSystemViewModel<TSystem, TSystemType> : LinkedSystemViewModel
		where TSystem : MEPSystem
		where TSystemType : MEPSystemType
	{
		#region Private fields

		private readonly TSystem modelItem;
		private readonly TSystemType modelItemType;


		#endregion

		#region Constructors

		public LinkedMechanicalPipingSystemViewModel(Domain.System dbItem, TSystem modelItem, TSystemType modelItemType) : base(dbItem)
		{
			this.modelItem = modelItem;
			this.modelItemType = modelItemType;
		}

		#endregion

		#region Public properties

		public override MEPSystem System
		{
			get { return modelItem; }
		}

		#endregion

		#region Public methods

		public override string ModelItemName
		{
			get { return modelItem.Name; }
		}

		public override string ModelItemTypeName
		{
			// The type text is the system type's family name parameter, a colon, then its system
			// classification parameter.
			get { return modelItemType.get_Parameter(BuiltInParameter.SYMBOL_FAMILY_NAME_PARAM).AsString() + ": " + modelItemType.get_Parameter(BuiltInParameter.RBS_SYSTEM_CLASSIFICATION_PARAM).AsString(); }
		}

		public override ISystemContainer AsUnlinked()
		{
			// The type is passed along because the model-side container groups items by the type's
			// classification.
			return new MechanicalPipingSystemContainer<TSystem, TSystemType>(modelItem, modelItemType);
		}

		#endregion
	}
}
