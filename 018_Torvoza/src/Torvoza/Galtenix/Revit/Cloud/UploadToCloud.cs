/*
 * Revit command that uploads the active model to the cloud viewer after preparing a throwaway
 * copy. Execute checks the user's rights, asks for confirmation, and maps the known upload
 * exceptions to message boxes with Result.Failed. ExecuteThrow copies the model and its links into
 * a fresh temp folder, opens the copy and reads its model name. It writes ids and room markers in
 * one transaction, saves the copy and hands it to CloudWorkflow. The copy is closed and the folder
 * deleted whether or not this succeeds. Exceptions of other types are not caught here.
 */
using System;
using System.IO;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Infrastructure;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.ProjectInformation;
using Torvoza.Galtenix.Revit.ExternalCommands;

namespace Torvoza.Galtenix.Revit.Cloud
{
    [Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
    public class UploadToCloud : GaltenixCommand
    {
        protected override Result Execute(IRevitCommandData data, ExternalCommandData commandData)
        {
            // do not allow viewer
            var user = ProjectBase.CurrentInstance.CurrentUser;
            if ( user.EquipmentRights>Domain.PermissionLevel.Read && user.RoomRights>Domain.PermissionLevel.Read)  // 4 equals to Viewer
            {
                TaskDialog.Show("Insufficient permissions",
                    "You do not have permission to access this function");
                return Result.Succeeded;
            }

            try
            {
                var confirmation = System.Windows.MessageBox.Show(
                    "This will upload the model to the Autodesk Cloud Viewer API. Continue?",
                    "Upload to Web Viewer", System.Windows.MessageBoxButton.OKCancel,
                    System.Windows.MessageBoxImage.Question);

                // Cancelling skips the upload but still returns Succeeded.
                if (confirmation == System.Windows.MessageBoxResult.OK)
                {
                    ExecuteThrow(commandData);
                }

                return Result.Succeeded;
            }
            catch (MissingModelNameException)
            {
                System.Windows.MessageBox.Show(
                    "A model name is not set of this document. It is important to name all documents " +
                    "in order to be able to distinguish them. Please go to galteNix tab on ribbon / Options dialog and set the model name.",
                    "Model name is required", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);

                return Result.Failed;
            }
            catch (NotUploadedDependenciesException ex)
            {
                System.Windows.MessageBox.Show(
                    string.Format("Some of the linked documents are not yet uploaded. Please upload them first before uploading the master document. Linked documents to be uploaded:\n" + 
                    "{0}", string.Join("\n", ex.DocumentPaths)),
                    "Upload of linked documents", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);

                return Result.Failed;
            }
            catch (CloudApiException ex)
            {
                System.Windows.MessageBox.Show(
                    string.Format("An unexpected error occured during the cloud operation: {0}", ex.Message),
                    "Upload to cloud", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);

                return Result.Failed;
            }
        }

        private static void ExecuteThrow(ExternalCommandData commandData)
        {
            var activeModelDoc = commandData.Application.ActiveUIDocument.Document;
            // The link name comes from the original path; the copy keeps the same file name.
            var linkName = Path.GetFileName(activeModelDoc.PathName);

            var dependencies = LinkHelper.GetDependencies(activeModelDoc);

            // Dependencies are checked only when the model has links.
            if (dependencies.Any())
            {
                LinkHelper.CheckDependencies(dependencies);
            }

            // The temp path ends with a separator, so this yields a folder such as
            // "...\Temp\galtenix-upload-<ticks>", and the tick count gives each run its own
            // folder.
            var workingDirectory = string.Format("{0}galtenix-upload-{1}", Path.GetTempPath(), DateTime.Now.Ticks);

            Directory.CreateDirectory(workingDirectory);
            Document inBackgroundDoc = DocumentCopier.OpenBackgroundCopy(commandData.Application.Application,
                activeModelDoc.PathName, workingDirectory, dependencies);

            try
            {
                // The model name is read before any change, so a missing name aborts before the
                // transaction while the finally block still cleans up.
                string modelName = GetModelName(inBackgroundDoc);

                // Both writers share one transaction; if either throws, the transaction is
                // disposed without Commit and its changes are rolled back.
                using (Transaction transaction = new Transaction(inBackgroundDoc, "Writing room Ids, article Ids and add room centers"))
                {
                    transaction.Start();

                    new ParameterExporter(inBackgroundDoc).Export();
                    new RoomMarker(inBackgroundDoc).PlaceMarkers();

                    transaction.Commit();
                }

                try
                {
                    // Saving writes the changes into the copy in the working folder, which is the
                    // file CloudWorkflow then uploads; the open model is not modified.
                    inBackgroundDoc.Save();
                }
                catch (Autodesk.Revit.Exceptions.InvalidOperationException ex)
                {
                    // Only the read-only application mode is turned into a GaltenixException;
                    // other save errors are rethrown unchanged.
                    if (ex.Message == "Saving is not allowed in the current application mode.")
                    {
                        throw new GaltenixException("Unable to upload in Viewer mode", ex);
                    }
                    else
                    {
                        throw;
                    }
                }
                

                // Dependencies keep their original paths here; only the model itself is uploaded
                // from the copy.
                var workflow = new CloudWorkflow(inBackgroundDoc.PathName, modelName, linkName, dependencies);
                workflow.Execute();
            }
            finally
            {
                // The copy is closed without saving before its folder is deleted, since the folder
                // holds its file.
                inBackgroundDoc.Close(false);

                Directory.Delete(workingDirectory, true);
            }
        }

        private static string GetModelName(Document document)
        {
            var attributeManager =
                new RevitExternalProjectInformationAttributeManager(new RevitIdelingCommandData(document));

            var modelName = attributeManager.GetModelName();

            // A null, empty or whitespace name raises MissingModelNameException, which Execute
            // reports as a warning.
            if (string.IsNullOrWhiteSpace(modelName))
            {
                throw new MissingModelNameException();
            }

            return modelName;
        }
    }
}
