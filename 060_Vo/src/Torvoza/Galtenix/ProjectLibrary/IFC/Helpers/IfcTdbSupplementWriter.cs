/*
 * Drives a two-phase export of supplementary data for systems and components. Subclasses supply
 * the export step and the binding step. IfcSyncMidafenObjectSupplements validates the EDM
 * connection and the input, sorts the objects into system and component Ids, and runs export
 * before binding. Progress advances once before each phase, which is why GetProgressSteps reports
 * 2.
 */
using System;
using Vulcan;
using IProgress = Integration.Concepts.IProgress;
using Vo.Library;
using Functions = VulcanRTFuncs.Functions;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.ProjectLibrary.IFC.Helpers
{
    public abstract class IfcTdbSupplementWriter : IFCWriter
    {

        protected abstract bool _IfcExportSupplementCore(__Usual aSystemIds, __Array aComponentIds);
        protected abstract string GetProgressDescription { get; }

        public IfcTdbSupplementWriter(Project oProject) : base(oProject)
        {
        }

        /// <summary>
        /// Fixed at 2 whatever the input, one for each AdvanceAndProgress call in
        /// IfcSyncMidafenObjectSupplements; the argument is not read.
        /// </summary>
        public virtual int GetProgressSteps(__Array aObjects)
        {
            int nResult = 2;
            return nResult;
        }

        /// <summary>
        /// Returns false with an error box when the project has no EDM connection or query, and
        /// false with a debug message when aObjects is empty. Otherwise it returns the combined
        /// result of the two phases.
        /// </summary>
        public virtual Boolean IfcSyncMidafenObjectSupplements(__Array aObjects, IProgress oProgress)
        {
            Boolean result;
            int i;
            __Array aSystemIds = new __Array();
            __Array aComponentIds = new __Array();

            if (Functions.Empty(__Usual.op_Implicit(oProject.EDM)) || Functions.Empty(__Usual.op_Implicit(oProject.EDM.Query)))
            {
                new Vulcan.VO.ErrorBox(__Usual._NIL, "Not connected to EDM").Show();
                result = false;
            }
            else if (Functions.Empty(aObjects))
            {
                global::Library.Functions.DebugOutput("ERROR: No data to export");
                result = false;
            }
            else
            {
                // The loop counts from 1 and reads aObjects[i-1]; objects that are neither
                // TDBSYSTEM nor TDBCOMPONENT instances are skipped without notice.
                for (i = 1; i <= Convert.ToInt64(aObjects.Length); i++)
                {
                    if (Functions.IsInstanceOfUsual(aObjects[i-1], "TDBSYSTEM"))
                    {
                        Functions.AAdd(aSystemIds, Functions.IVarGet(__Usual.ToObject(aObjects[i - 1]), "Id"));
                    }
                    else if (Functions.IsInstanceOfUsual(aObjects[i - 1], "TDBCOMPONENT"))
                    {
                        Functions.AAdd(aComponentIds, Functions.IVarGet(__Usual.ToObject(aObjects[i - 1]), "Id"));
                    }
                }

                oProgress.AdvanceAndProgress(GetProgressDescription);

                // Binding runs only after a successful export, so a failed export also skips the
                // second progress step.
                if (!_IfcExportSupplementCore(aSystemIds, aComponentIds))
                {
                    result = false;
                }
                else
                {
                    oProgress.AdvanceAndProgress(GetProgressDescription);

                    if (!_IfcBindSupplementToMidafenObjects(aSystemIds, aComponentIds))
                    {
                        result = false;
                    }
                    else
                    {
                        result = true;
                    }
                }
            }

            return result;
        }

        protected abstract Boolean _IfcBindSupplementToMidafenObjects(__Usual aSystemIds, __Array aComponentIds);
    }
}
