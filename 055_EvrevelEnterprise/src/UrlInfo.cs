namespace Evrevel.Enterprise
{
    /// <summary>
    /// Provides access to utility functions concerning Evrevel URL objects.
    /// </summary>
	public static class UrlInfo
	{
		/// <summary>
		/// Compares if two URLs refer to the same object. The URL specifications need not be equal if the URLs point to the same object.
		/// </summary>
		/// <param name="url1">A reference object</param>
		/// <param name="url2">The object to compare with the reference object.</param>
		public static bool Equal(string url1, string url2)
		{
			// The comparison is done natively, so two differently written URLs can still compare
			// equal.
			return Evrevel.Enterprise.Private.Native.Enterprise_UrlEqual(url1, url2);
		}
	}
}
