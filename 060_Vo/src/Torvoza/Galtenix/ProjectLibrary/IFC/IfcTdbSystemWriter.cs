/*
 * Writes the selected systems into the connected EDM model. `IfcSyncSystems` first sets a
 * "tdb-classification-code" session option on the project's connection, then runs `_DoIfcSync`,
 * and finally clears the session options. `_DoIfcSync` checks the connection and the input, and
 * can update the project first. `_IfcSyncSystems` then limits a core query to the selected system
 * ids, sends it through `_IfcSyncSystemCore`, and writes each system's specification data in turn.
 * The progress steps it advances, one for the core query and one per system, are the count that
 * `GetProgressSteps` returns.
 */
using System;
using Vulcan;
using IProgress = Integration.Concepts.IProgress;
using VulcanRTFuncs;
using Vo.Library;
using Torvoza.Galtenix.Classes;
using Vulcan.VO;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.ProjectLibrary.IFC
{
	public class IfcTdbSystemWriter : IFCWriter
	{
		public IfcTdbSystemWriter(Torvoza.Galtenix.Classes.Project oProject) : base(oProject)
		{
		}
		// Exports and syncronizes systems with IFC objects
		private bool _IfcSyncSystems(__Array aSystems, IProgress oProgress)
		{
			string cLimitWhereClause = "";

			cLimitWhereClause = "";
			__Array aParams = new __Array();
			// There is one placeholder per system, and each one is bound to that system's Id
			// property. `_IfcSyncSystemCore` uses the resulting clause against s.id.
			cLimitWhereClause += " (s.id=? " + Functions.Replicate(" OR s.id=?", Functions.ALen(aSystems) - 1) + ")";
			aSystems.AEval((b) => aParams.AAdd(b.IVarGet("Id")));

			if (Functions.ALen(aSystems) == 0)
			{
				// Nothing to export, so exit WITHOUT returning any error
				return true;
			}

			oProgress.AdvanceAndProgress(Language.Language.GetLang("LANG_CORE_INFORMATION"));
			if (_IfcSyncSystemCore(cLimitWhereClause, aParams) == false)
			{
				return false;
			}

			// If the _IfcSyncSystemsCore method succeeded, the record has the correct IFC id

			// Get all the flags
			__Array aFlagsToDelete = _GetSpecFlagsToDelete("tdb");

			// Sync data
			for (int nCount = 1; nCount <= Functions.ALen(aSystems); nCount++)
			{
				TdbSystem oItem = (TdbSystem)__Usual.ToObject(aSystems[nCount - 1]);
				if (Functions.Empty(__Usual.op_Implicit(oProgress)) == false)
				{
					oProgress.AdvanceAndProgress(Language.Language.GetLang("LANG_SPESIFICATION"));
				}
				// Export user defined data to IFC
				if (_UpdateSpecData("tdb_system", aFlagsToDelete, oItem.ID, oItem.Guid, false) == false)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// One step covers the core query and one step covers each system. For example, four
		/// systems give 5.
		/// </summary>
		public virtual int GetProgressSteps(__Array aSystems)
		{
			int nSteps = 1;

			// Systems
			nSteps += (int)aSystems.Length;

			return nSteps;
		}

		public virtual bool UpdateProject(IProgress oProgress)
		{
			oProgress.AdvanceAndProgress(Language.Language.GetLang("LANG_PROJECT"));
			if (_UpdateProject(false) == false)
			{
				return false;
			}
			return true;
		}

		private bool _DoIfcSync(__Array aSystems, EDMIConnection oEDMIConnection, IProgress oProgress, bool lSyncProject)
		{
			if (Functions.Empty(__Usual.op_Implicit(oEDMIConnection)) || Functions.Empty(__Usual.op_Implicit(oEDMIConnection.Query)))
			{
				new ErrorBox(__Usual._NIL, "Not connected to EDM").Show();
				return false;
			}

			if (Functions.Empty(aSystems))
			{
				global::Library.Functions.DebugOutput("ERROR: No data to export");
				return false;
			}

			if (lSyncProject == true)
			{
				// The extra step accounts for the project update that comes next.
				oProgress.Initialize(0, GetProgressSteps(aSystems) + 1, 1);
				oProgress.AdvanceAndProgress(Language.Language.GetLang("LANG_PROJECT"));
				if (_UpdateProject(false) == false)
				{
					return false;
				}
			}
			if (_IfcSyncSystems(aSystems, oProgress) == false)
			{
				return false;
			}
			return true;
		}

		public virtual bool IfcSyncSystems(__Array aSystems, IProgress oProgress, bool lSyncProject = true)
		{
			// This is a helper to only set the tdb-classification-code and does not own the connection
			EDMIConnection oEDMIConnection = oProject.EDM;
			// Falls back to "TFM" when the project has no classification type name.
			string cTdbClassification = Functions.Empty(oProject.TdbClassificationTypeName) ? "TFM" : oProject.TdbClassificationTypeName;

			if (oEDMIConnection != null)
			{
				oEDMIConnection.AddSessionOption("tdb-classification-code", cTdbClassification, true);
			}
			// The result is stored before the options are cleared, so the cleanup runs whether the
			// sync succeeded or failed.
			bool sync = _DoIfcSync(aSystems, oEDMIConnection, oProgress, lSyncProject);
			if (oEDMIConnection != null)
			{
				oEDMIConnection.ClearSessionOptions();
			}
			return sync;
		}

		private bool _IfcSyncSystemCore(string cLimitWhereClause, __Array aWhereParams)
		{
			string cQuery = "";


			cQuery = "SELECT s.guid, s.system_number, s.name, s.description, sc.system_number as system_group_code, sc.name as system_group_name FROM tdb_system s JOIN tdb_system_classification sc ON (s.classification_id = sc.id)";
			cQuery += "WHERE s.guid IS NOT NULL ";

			if (Functions.Empty(cLimitWhereClause) == false)
			{
				cQuery += " AND (" + cLimitWhereClause + ")";
			}

			cQuery += "ORDER BY s.system_number";

			// Only systems that have a guid are selected, ordered by system number.
			if (_UpdateModelUsingQueryFunction(cQuery, aWhereParams, "galteNix.galteNix_system", new __Array(), "UpdateIfcSystems") == false)
			{
				return false;
			}
			return true;
		}
	}
}
