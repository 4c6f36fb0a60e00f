/*
 * Uploads a saved model file to the cloud service and records the resulting URN. Execute runs a
 * fixed sequence on one adapter: obtain a token, make sure the bucket exists, upload the file
 * under its link name, attach link references when there are dependencies, register the URN, and
 * store it under the model name. Each step relies on the ones before it.
 */
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.Revit.Cloud
{
    public class CloudWorkflow
    {
        private readonly CloudApiAdapter cloudApiAdapter;

        public CloudWorkflow(string documentPath, string modelName, string linkName, 
            IList<LinkedFile> dependencies)
        {
            DocumentPath = documentPath;
            ModelName = modelName;
            LinkName = linkName;
            Dependencies = dependencies;

            cloudApiAdapter = new CloudApiAdapter();
        }

        public string DocumentPath { get; private set; }

        public string ModelName { get; private set; }

        public string LinkName { get; private set; }

        public IList<LinkedFile> Dependencies { get; private set; }

        public void Execute()
        {
            cloudApiAdapter.GenerateToken();

            // The bucket is named from the current project; for example, server "srv", database
            // "main" and number 5 give "galtenix_srv_main_5".
            var bucketKey = string.Format("galtenix_{0}_{1}_{2}", 
                ProjectBase.CurrentInstance.ServerName, 
                ProjectBase.CurrentInstance.DatabaseName,
                ProjectBase.CurrentInstance.Number);
            
            cloudApiAdapter.VerifyBucket(bucketKey);

            var urn = cloudApiAdapter.UploadFile(bucketKey, DocumentPath, LinkName);

            // An empty dependency list skips setting references, and registration still runs.
            if (Dependencies.Any())
            {
                cloudApiAdapter.SetReferences(LinkName, urn, Dependencies);
            }

            var translationResponse = cloudApiAdapter.Register(urn);

            DataPersister.PersistUrn(urn, ModelName);
        }
    }
}
