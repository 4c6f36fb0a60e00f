/*
 * Wraps a Revit electrical circuit for the model-side list. Its label comes from the circuit
 * number and load name, its group from the panel name and its description from the circuit comment
 * parameter. AsLinkedTo pairs it with a database system to make the linked view model, whose
 * AsUnlinked wraps the same circuit back in a new container of this kind.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Languages;

namespace Torvoza.Galtenix.Revit.Systems.ViewModel
{
    using Domain = global::Domain;
	using Language = Languages.Language;
	public class ElectricalSystemContainer : GenericModelElementContainer<ElectricalSystem>, ISystemContainer
	{
		#region Constructors

		public ElectricalSystemContainer(ElectricalSystem modelItem) : base(modelItem)
		{
		}

		#endregion

		#region Public properties

		public override string Label
		{
			// The label is the circuit number alone when the load name is blank or whitespace;
			// otherwise circuit "3" with load "Pump" gives "3 (Pump)".
			get { return ModelItem.CircuitNumber + (!String.IsNullOrWhiteSpace(ModelItem.LoadName) ? String.Format(" ({0})", ModelItem.LoadName) : String.Empty); }
		}

		public override string Description
		{
			get { return ModelItem.get_Parameter(BuiltInParameter.RBS_ELEC_CIRCUIT_COMMENT_PARAM).AsString(); }
		}

		public override string GroupLabel
		{
			// Circuits with a blank panel name are grouped under the localized unassigned text.
			get { return !String.IsNullOrWhiteSpace(ModelItem.PanelName) ? ModelItem.PanelName : Language.GetLang("LANG_UNASSIGNED"); }
		}

		public MEPSystem System
		{
			get { return ModelItem; }
		}

		public LinkedSystemViewModel AsLinkedTo(Domain.System systemInDb)
		{
			return new LinkedElectricalSystemViewModel(systemInDb, ModelItem);
		}

		#endregion
	}
}
