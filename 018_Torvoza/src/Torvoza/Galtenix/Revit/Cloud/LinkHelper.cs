using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.ProjectInformation;

namespace Torvoza.Galtenix.Revit.Cloud
{
    public class LinkHelper
    {
        /// <summary>
        /// Gets a list of all dependencies (linked models)
        /// </summary>
        /// <param name="document">The document to get the dependencies from.</param>
        /// <returns>List of linked models.</returns>
        public static IList<LinkedFile> GetDependencies(Document document)
        {
            // Each linked document is identified by its own model name, which is the key for its
            // stored URN.
            var linkedModels = LinkedModelsManager.GetAllLinkedDocumentInstances(new RevitIdelingCommandData(document));

            var linkedFiles = new List<LinkedFile>();

            foreach (var linkedModelData in linkedModels)
            {
                var modelName = new RevitExternalProjectInformationAttributeManager(new RevitIdelingCommandData(linkedModelData.Document)).GetModelName();
                linkedFiles.Add( new LinkedFile
                {
                    Path = linkedModelData.Document.PathName,
                    LinkName = linkedModelData.Name,
                    ModelName = modelName,
                    Urn = DataPersister.ReadUrn(modelName),
                    HasBeenUploaded = DataPersister.IsModelUploaded(modelName)
                });
            }
            return linkedFiles;
        }

        /// <summary>
        /// Checks whether any of the dependencies (linked models) have been uploaded or not
        /// </summary>
        /// <param name="dependencies">List of dependecies to check.</param>
        public static void CheckDependencies(IEnumerable<LinkedFile> dependencies)
        {
            var notUploadedModels = dependencies.Where(d => !d.HasBeenUploaded).ToList();
            if (notUploadedModels.Any())
            {
                throw new NotUploadedDependenciesException
                {
                    DocumentPaths = notUploadedModels.Select(m => m.Path)
                };
            }
        }
    }
}
