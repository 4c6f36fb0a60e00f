/*
 * Coordinates a full export of the chosen systems and components through four writers that all
 * share the same project. `PrepareExport` must run first with a non-empty item list. It fills the
 * system and component lists, sizes the progress bar, and stores it for later use. `DoExport` then
 * updates the project once and syncs systems, components, maintenance supplements and documents in
 * that order. It stops at the first writer that fails.
 */
using System;
using Vulcan;
using IProgress = Integration.Concepts.IProgress;
using VulcanRTFuncs;
using Vo.Library;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Vulcan.VO;
using Vulcan.Internal;
using Torvoza.Galtenix.ProjectLibrary.IFC.Helpers;

namespace Torvoza.Galtenix.ProjectLibrary.IFC
{
	public class MidafenExporter
	{
		private IfcTdbSystemWriter oSystemWriter;
		private IfcTdbComponentWriter oComponentWriter;
		private IfcTdbMaintenanceWriter oMaintenanceWriter;
		private IfcTdbDocumentWriter oDocumentWriter;

		/// <summary>
		/// These lists are created in `PrepareExport` and only read by `DoExport`.
		/// </summary>
		private __Array aSystems;
		private __Array aComponents;

		private IProgress oProgressBar;

		public MidafenExporter(Torvoza.Galtenix.Classes.Project oProject)
		{
			oSystemWriter = new IfcTdbSystemWriter(oProject);
			oComponentWriter = new IfcTdbComponentWriter(oProject);
			oMaintenanceWriter = new IfcTdbMaintenanceWriter(oProject);
			oDocumentWriter = new IfcTdbDocumentWriter(oProject);
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual bool DoExport(params __Usual[] a)
		{
			if (oSystemWriter.UpdateProject(oProgressBar) == false)
			{
				return false;
			}
			// Passing false skips a second project update, since it already ran just above.
			if (aSystems.Count > 0 && oSystemWriter.IfcSyncSystems(aSystems, oProgressBar, false) == false)
			{
				return false;
			}
			if (aComponents.Count > 0 && oComponentWriter.IfcSyncComponents(aComponents, oProgressBar, false) == false)
			{
				return false;
			}
			// The maintenance writer and the document writer each get a merged list of systems
			// followed by components.
			if ((aComponents.Count > 0 || aSystems.Count > 0) && oMaintenanceWriter.IfcSyncMidafenObjectSupplements(global::Library.Functions.ArrayMerge(aSystems, aComponents), oProgressBar) == false)
			{
				return false;
			}
			if ((aComponents.Count > 0 || aSystems.Count > 0) && oDocumentWriter.IfcSyncMidafenObjectSupplements(global::Library.Functions.ArrayMerge(aSystems, aComponents), oProgressBar) == false)
			{
				return false;
			}
			return true;
		}

		public virtual void PrepareExport(__Array aMidafenItems, IProgress oProgressBar)
		{
			TdbComponent oComponent = null;
			int nComponentIndex;
			int nSteps;

			if (Functions.Empty(aMidafenItems))
			{
				return;
			}

			aSystems = new __Array();
			aComponents = new __Array();

			// Find all tdb systems and tdb components (as container for systems)
			for (int nIndex = 1; nIndex <= aMidafenItems.Length; nIndex++)
			{
				// Items are sorted by runtime class name. Systems are kept only when they have an
				// IFC object, and components only when they have at least one IFC object.
				if (Functions.IsInstanceOfUsual(aMidafenItems[nIndex - 1], "TDBSYSTEM") == true)
				{
					TdbSystem oItem = (TdbSystem)__Usual.ToObject(aMidafenItems[nIndex - 1]);
					if (oItem.IfcObject != null)
					{
						aSystems.AAdd(__Usual.op_Implicit(oItem));
					}
				}
				else if (Functions.IsInstanceOfUsual(aMidafenItems[nIndex - 1], "TDBCOMPONENT") == true)
				{
					oComponent = (TdbComponent)__Usual.ToObject(aMidafenItems[nIndex - 1]);
					if (oComponent.IfcObjects != null && oComponent.IfcObjects.Count > 0)
					{
						aComponents.AAdd(aMidafenItems[nIndex - 1]);
					}
				}
			}

			// Look for components as containers for selected systems
			for (int nIndex = 1; nIndex <= aSystems.Length; nIndex++)
			{
				__Array aComponentContainers = (__Array)((TdbSystem)__Usual.ToObject(aSystems[nIndex - 1])).Components;
				for (int nIndex2 = 1; nIndex2 <= aComponentContainers.Length; nIndex2++)
				{
					oComponent = (TdbComponent)__Usual.ToObject(aComponentContainers[nIndex2 - 1]);
					// Find out if the container component has been aqdded as a selected component
					nComponentIndex = (int)aComponents.AScan((x) => ((TdbComponent)__Usual.ToObject(x)).ID == oComponent.ID);
					// If the container component has NOT been added as a seperate component, and HAS been a container for a system, add it
					if (nComponentIndex == 0 && oComponent.IfcObjects != null && oComponent.IfcObjects.Count > 0)
					{
						aComponents.AAdd(__Usual.op_Implicit(oComponent));
					}
				}
			}

			// The initial step covers the project update in `DoExport`, and the writers' own
			// counts are added on top of it.
			nSteps = 1;

			nSteps += oSystemWriter.GetProgressSteps(aSystems);
			nSteps += oComponentWriter.GetProgressSteps(aComponents);
			nSteps += oMaintenanceWriter.GetProgressSteps(global::Library.Functions.ArrayMerge(aSystems, aComponents));
			nSteps += oDocumentWriter.GetProgressSteps(global::Library.Functions.ArrayMerge(aSystems, aComponents));

			oProgressBar.Initialize(0, nSteps, 1);
			this.oProgressBar = oProgressBar;
		}
	}
}
