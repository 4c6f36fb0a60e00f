/*
 * Connects to an EDM server and loads IFC files into a model as named segments. GetConnection
 * signs on with the given parameters, opens or creates the target workspace and returns a chosen
 * or default model. UploadIfcSegment takes such a model, removes any existing segment of the same
 * name through the "IFCSegmentFunctions" server queries, and merges the file in as a new segment.
 * Failures are raised as ApplicationException with a user-facing message.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using soltaDex;
using Infrastructure.Extensions;
using Conv = System.Convert;

namespace Torvoza.Galtenix.Library
{
    public class EdmSegmentHelper
    {
        public static Model GetConnection(EDMConnectionParameters parms)
        {
            var emdServer = new Server();
            // Port is parsed with Convert.ToInt32, which throws FormatException on a non-numeric
            // string.
            emdServer.Connect(parms.HostName, Conv.ToInt32(parms.Port), parms.UserName, parms.GroupName, parms.Password,
                               soltaDex.edmiContext.edmiDefineServerContextOptions.ORDINARY_SIGN_ON);

            Workspace emdWorkspace;
            // The existence check and the lookup both use TargetWorkSpace, so the
            // lookup finds the entry that the check saw.
            if (!emdServer.WorkspacesList.ContainsKey(parms.TargetWorkSpace))
            {
                emdWorkspace = emdServer.CreateWorkspace(parms.TargetWorkSpace);
            }
            else
            {
                emdWorkspace = emdServer.WorkspacesList[parms.TargetWorkSpace];
            }

            // Information: create always a model with a generic name, if there already is a model defined as preference, this is the one we use.
            Model emdModel;
            // Model choice order: the preferred SelectModel if it exists in the workspace, else an
            // existing "Model", else a new "Model" created with SchemaName. For example, if
            // SelectModel "A" is absent but "Model" exists, "Model" is returned.
            if (!string.IsNullOrEmpty(parms.SelectModel) && emdWorkspace.ModelsList.ContainsKey(parms.SelectModel)) 
            {
                emdModel = emdWorkspace.ModelsList[parms.SelectModel];
            }
            else if (emdWorkspace.ModelsList.ContainsKey("Model"))
            {
                emdModel = emdWorkspace.ModelsList["Model"];
            }
            else
            {
                // create a default model.
                emdModel = emdWorkspace.CreateModel("Model", parms.SchemaName,
                                                    soltaDex.edmiContext.edmiCreatModelOptions.DEFAULT_CREATE_MODEL_OPTIONS);
            }
            return emdModel;
        }

        /// <summary>
        /// Returns true when MergeSegments returns at least one row; message says whether the
        /// segment was added or replaced.
        /// </summary>
        public static bool UploadIfcSegment(soltaDex.Model model, string file, string segmentName, string defaultModelName, out string message)
        {
            if (File.Exists(file) == false)
            {
                // Checked before any server call, so no existing segment is deleted when the file
                // is missing.
                throw new ApplicationException("Given file {0} was not found".FormatWith(file));
            }

            var query = new Query(model);

            var segments = query.Execute("IFCSegmentFunctions", "GetSegments", null);
            var replace = false;

            if (segments.Rows.Count > 0)
            {
                // Search if there already is a segment with the same name.
                var delete = segments.AsEnumerable().FirstOrDefault(r => r.Field<string>("SegmentName") == segmentName);
                if (delete != null)
                {
                    // Both ids must be stored as boxed longs to be passed as EDMLong arguments. A
                    // null or differently typed id aborts the upload with an exception before
                    // anything is merged.
                    if ((delete["ContainerId"] is long) && (delete["SegmentId"] is long))
                    {
                        var q = new Query(model);
                        q.SetArgument(1, soltaDex.edmiContext.EDMDataTypes.EDMLong, delete.Field<long>("SegmentId"));
                        q.SetArgument(2, soltaDex.edmiContext.EDMDataTypes.EDMLong, delete.Field<long>("ContainerId"));

                        // This delete runs outside the try block, so an EDMException raised here
                        // reaches the caller unwrapped.
                        q.Execute("IFCSegmentFunctions", "DeleteSegment", null);
                    }
                    else
                    {
                        throw new ApplicationException("Unable to delete filesegment {0}. Please delete the model and recreate it.".FormatWith(segmentName));
                    }
                    replace = true;
                }
            }

            try
            {
                if (replace)
                {
                    message = "Segment '{0}' replaced".FormatWith(segmentName);
                }
                else
                {
                    message = "New segment '{0}' added".FormatWith(segmentName);
                }

                var q = new Query(model);
                // Maps the local file to the query as "GetArchiveFile"; arguments 1 to 3 pass the
                // model's workspace name, the model name and the segment name.
                q.SetQueryFileMapping(file, "GetArchiveFile", true);
                q.SetArgument(1, soltaDex.edmiContext.EDMDataTypes.EDMString, model.WorkspaceName);
                q.SetArgument(2, soltaDex.edmiContext.EDMDataTypes.EDMString, model.Name);
                q.SetArgument(3, soltaDex.edmiContext.EDMDataTypes.EDMString, segmentName);

                segments = q.Execute("IFCSegmentFunctions", "MergeSegments", null);

                return (segments.Rows.Count > 0);
            }
            catch (EDMException edm)
            {
                    // re throw...
                throw new ApplicationException("Unable to upload segment. Please recreate model and try again", edm);
            }
        }
    }
}
