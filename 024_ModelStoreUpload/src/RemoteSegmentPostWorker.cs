using System;
using EvrevelViewerInterface;

namespace ModelStoreUpload
{
    /// <summary>
    /// The uploader's worker mode (--type=conversionremote URL): after segments were posted to a
    /// model store model, runs that model's server-side 3D conversion, as Main does after its own
    /// upload. The URL names the model: edm://user[;group][:password]@host:port/workspace/model
    /// (user info percent-escaped).
    /// </summary>
    public static class RemoteSegmentPostWorker
    {
        /// <summary>Throws when the URL names no model or the model store refuses it, and when the conversion fails.</summary>
        public static void RunRemoteWorker(string storageUrl)
        {
            var url = new Uri(storageUrl);
            string[] path = url.AbsolutePath.Trim('/').Split('/');
            if (path.Length != 2 || url.Port <= 0 || string.IsNullOrEmpty(url.UserInfo))
                throw new ArgumentException($"Not a model store URL (edm://user:password@host:port/workspace/model): '{storageUrl}'");
            string workspaceName = Uri.UnescapeDataString(path[0]);
            string modelName = Uri.UnescapeDataString(path[1]);
            string[] userAndPassword = url.UserInfo.Split(new[] { ':' }, 2);
            string[] userAndGroup = userAndPassword[0].Split(new[] { ';' }, 2);
            string user = Uri.UnescapeDataString(userAndGroup[0]);
            string group = userAndGroup.Length > 1 ? Uri.UnescapeDataString(userAndGroup[1]) : string.Empty;
            string password = userAndPassword.Length > 1 ? Uri.UnescapeDataString(userAndPassword[1]) : string.Empty;

            var server = new soltaDex.Server();
            server.Connect(url.Host, url.Port, user, group, password);
            if (!server.WorkspacesList.TryGetValue(workspaceName, out soltaDex.Workspace workspace)
                || !workspace.ModelsList.TryGetValue(modelName, out soltaDex.Model model))
                throw new ApplicationException($"Model '{workspaceName}/{modelName}' not found on '{url.Host}:{url.Port}'");

            Console.WriteLine($"Starting 3D convertion serverside of model '{model.ModelName}'");
            var worker = new clsViewerWrapper
            {
                CurModel = new soltaDex.edmiCOM.RemoteQuery { ModelObject = model },
                GenerateWireFrame = clsViewerWrapper.WireFrame.None
            };
            worker.Generate3DModelAsync(true);
            if (!worker.ConversionSucess)
                throw new ApplicationException($"3D conversion of model '{workspaceName}/{modelName}' failed");
            Console.WriteLine("3D convertion finished: " + worker.ConversionModelName);
        }
    }
}
