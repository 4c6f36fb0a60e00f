/*
 * Supplies the service base address and the relative resource paths that CloudApiAdapter resolves
 * against it. Bucket keys and file names are inserted exactly as given, so they must already be
 * valid in a URL path.
 */
namespace Torvoza.Galtenix.Revit.Cloud
{
    public static class CloudApiUrls
    {
        #region Constants
        public static string BaseUrl() => "https://developer.api.autodesk.com";
        public static string AuthenticationUrl() => "authentication/v1/authenticate";
        public static string GetBucketUrl(string bucketKey) => string.Format("oss/v2/buckets/{0}/details", bucketKey);
        public static string CreateBucketUrl() => "oss/v2/buckets";
        public static string UploadFileUrl(string bucketKey, string fileName) => string.Format("oss/v2/buckets/{0}/objects/{1}", bucketKey, fileName);
        public static string SetReferenceUrl() => "references/v1/setreference";
        public static string RegisterUrl() => "viewingservice/v1/register";
        #endregion
    }
}
