namespace Evrevel.Enterprise
{
    /// <summary>
    /// Public static class for management of various information on a given url object.
    /// </summary>
    public static class UrlInfo
    {
        /// <summary>
        /// Compares two Urls
        /// </summary>
        /// <param name="url1">The left-hand-side Url object to compare</param>
        /// <param name="url2">The right-hand-side Url object to compare</param>
        /// <returns>True if and only if url1 and url2 are considered to be 'Equal'</returns>
        public static bool Equal(string url1, string url2)
        {
            return Evrevel.Enterprise.Private.Native.Enterprise_UrlEqual(url1, url2);
        }
    }
}
