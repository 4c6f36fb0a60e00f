/*
 * Pairs a database system with a Revit electrical circuit for the linked items list. The circuit's
 * panel, number and load make up the display name, and AsUnlinked turns the pair back into a
 * model-side container.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Languages;

namespace Torvoza.Galtenix.Revit.Systems.ViewModel
{
    using Domain = global::Domain;
	using Language = Languages.Language;
	public class LinkedElectricalSystemViewModel : LinkedSystemViewModel
	{
		#region Private fields

		private readonly ElectricalSystem modelItem;

		#endregion

		#region Constructors

		public LinkedElectricalSystemViewModel(Domain.System dbItem, ElectricalSystem modelItem) : base(dbItem)
		{
			this.modelItem = modelItem;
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
			// Panel "P1", circuit "3" and load "Pump" give "P1 - 3 (Pump)". A blank panel drops
			// the "P1 - " prefix, and a blank load drops the bracketed part.
			get { return String.Format("{0}{1}{2}", !String.IsNullOrWhiteSpace(modelItem.PanelName) ? modelItem.PanelName + " - " : String.Empty, modelItem.CircuitNumber, !String.IsNullOrWhiteSpace(modelItem.LoadName) ? String.Format(" ({0})", modelItem.LoadName) : String.Empty); }
		}

		public override string ModelItemTypeName
		{
			// The type text is the localized electrical circuits label, a colon, then the circuit
			// name parameter.
			get { return Language.GetLang("LANG_ELECTRICAL_CIRCUITS") + ": " + modelItem.get_Parameter(BuiltInParameter.RBS_ELEC_CIRCUIT_NAME).AsString(); }
		}


		/// <summary>
		/// Drops the database system and wraps the same circuit again as a model-side container.
		/// </summary>
		public override ISystemContainer AsUnlinked()
		{
			return new ElectricalSystemContainer(modelItem);
		}

		#endregion
	}
}
