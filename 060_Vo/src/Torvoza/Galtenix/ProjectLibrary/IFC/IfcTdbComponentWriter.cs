/*
 * Pushes TDB component data into an IFC model over the project's EDM connection. IfcSyncComponents
 * sets a classification session option, delegates to _DoIfcSync and clears session options
 * afterwards. _DoIfcSync checks the connection and the input and can update the project first.
 * _IfcSyncComponents then sends core component data in one query and specification data per
 * component. Progress counts one step for the core data, one per component, and one more when the
 * project is synced.
 */
using System;
using System.Collections.Generic;
using Vulcan;
using IProgress = Integration.Concepts.IProgress;
using Vo.Library;
using Functions = VulcanRTFuncs.Functions;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.ProjectLibrary.IFC
{
    public class IfcTdbComponentWriter : IFCWriter
    {
        public IfcTdbComponentWriter(Project oProject) : base(oProject)
        {
        }

        /// <summary>
        /// One step for the core query plus one per component, so 3 components give 4.
        /// </summary>
        public virtual int GetProgressSteps(__Array aComponents)
        {
            int nResult = 1;
            nResult += (int)aComponents.Length;
            return nResult;
        }

        /// <summary>
        /// Stops at the first failing stage. Progress is initialized here only when the project is
        /// synced, with one step added for the project update.
        /// </summary>
        private Boolean _DoIfcSync(__Array aComponents, EDMIConnection oEDMIConnection, IProgress oProgress, __Usual lSyncProject)
        {
            if (Functions.Empty(__Usual.op_Implicit(oEDMIConnection)) || Functions.Empty(__Usual.op_Implicit(oEDMIConnection.Query)))
            {
                new Vulcan.VO.ErrorBox(__Usual._NIL, "Not connected to EDM").Show();
                return false;
            }

            if (Functions.Empty(aComponents))
            {
                global::Library.Functions.DebugOutput("ERROR: No data to export");
                return false;
            }

            if ((bool)lSyncProject)
            {
                oProgress.Initialize(0, GetProgressSteps(aComponents) + 1, 1);
                oProgress.AdvanceAndProgress(Language.Language.GetLang("LANG_PROJECT"));

                if (!_UpdateProject(false))
                {
                    return false;
                }
            }

            return _IfcSyncComponents(aComponents, oProgress);
        }

        public virtual Boolean IfcSyncComponents(__Array aComponents, IProgress oProgress, bool lSyncProject = true)
        {
            EDMIConnection oEDM = oProject.EDM;
            // Falls back to "TFM" when the project has no classification type name.
            string cClassificationType = !Functions.Empty(oProject.TdbClassificationTypeName) ? oProject.TdbClassificationTypeName : "TFM";

            if (oEDM != null)
            {
                oEDM.AddSessionOption("tdb-classification-code", cClassificationType, true);
            }
            Boolean result = _DoIfcSync(aComponents, oProject.EDM, oProgress, lSyncProject);
            // Clearing runs whether the sync succeeded or failed.
            if (oEDM != null)
            {
                oEDM.ClearSessionOptions();
            }

            return result;
        }

        private Boolean _IfcSyncComponents(__Array aComponents, IProgress oProgress)
        {
            string cLimitWhereClause = "";
            var aParams = new __Array();

            // One placeholder per component, filled in the same order by the AEval below; 3
            // components yield " (c.id=?  OR c.id=? OR c.id=?)".
            cLimitWhereClause += " (c.id=? " + Functions.Replicate(" OR c.id=?", Functions.ALen(aComponents) - 1) + ")";
            Functions.AEval(aComponents, new Codeblock(oComponent => Functions.AAdd(aParams, Functions.IVarGet(__Usual.ToObject(oComponent), "Id"))));

            uint nCount = Functions.ALen(aComponents);
            if (nCount == 0)
            {
                return true;
            }

            oProgress.AdvanceAndProgress(Language.Language.GetLang("LANG_CORE_INFORMATION"));

            if (!_IfcSyncComponentCore(cLimitWhereClause, aParams))
            {
                return false;
            }

            // Fetched once and reused for every component's specification update.
            __Array aSpecFlagsToDelete = _GetSpecFlagsToDelete("tdb");

            // Each component sends its own IFC GUIDs with its specification data; the first
            // failure returns false without processing the remaining components.
            for (int i = 1; i <= nCount; i++)
            {
                TdbComponent oComponent = (TdbComponent)__Usual.ToObject(aComponents[i - 1]);
                var aGuids = new __Array();
                IList<string> oGuids = oComponent.IfcGuids;

                for (int j = 0; j < oGuids.Count; j++)
                {
                    Functions.AAdd(aGuids, oGuids[j]);
                }

                if (!Functions.Empty(__Usual.op_Implicit(oProgress)))
                {
                    oProgress.AdvanceAndProgress(Language.Language.GetLang("LANG_SPESIFICATION"));
                }

                if (!_UpdateSpecData("tdb_component", aSpecFlagsToDelete, oComponent.ID, aGuids, false))
                {
                    return false;
                }
            }

            return true;
        }

        private Boolean _IfcSyncComponentCore(string cLimitWhereClause, __Array aWhereParams)
        {
            // Aggregates the import-instance GUIDs per component. The inner joins drop components
            // that lack a matching classification or any import instance. Manufacturer and model
            // fall back to the standard component's values when the component's own are null.
            string cSQL = "SELECT array_agg(imp.instance_guid) as guids, c.component_number, c.name, c.description, " +
                "cc.classification, cc.name as classification_name, " +
                "COALESCE(ss.name, std_ss.name) AS manufacturer, " +
                "COALESCE(c.product_name, stdComp.product_name) AS model_number " +
                "FROM tdb_component c " +
                "JOIN tdb_component_classification cc USING (classification) " +
                "JOIN tdb_component_import_instances imp ON (imp.component = c.id) " +
                "LEFT JOIN supplier ss ON (ss.supplier_id = c.manufacturer) " +
                "LEFT JOIN tdb_standard_component stdComp ON (c.standard_component_id=stdComp.id) " +
                "LEFT JOIN supplier std_ss ON (stdComp.manufacturer=std_ss.supplier_id) ";

            if (!Functions.Empty(cLimitWhereClause))
            {
                cSQL += "WHERE (" + cLimitWhereClause + ") ";
            }

            // Groups by every non-aggregated column by position, giving one row per distinct set
            // of component data.
            cSQL += " GROUP BY 2,3,4,5,6,7,8";

            return _UpdateModelUsingQueryFunction(cSQL, aWhereParams, "galteNix.galteNix_component", new __Array(), "UpdateIfcComponents");
        }
    }
}
