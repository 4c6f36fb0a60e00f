namespace Evrevel.Enterprise
{
	public delegate void BrowserEventHandler(object sender, BrowserEventArgs e);

	/// <summary>
	/// RelaseAll is spelled this way, and callers must use that name.
	/// </summary>
	public interface Browser
	{
		event BrowserEventHandler BrowserChanged;

		Model GetModel();

		void ReplaceModel(Model model);

		/// <summary>
		/// The release flag chooses whether the model being replaced is released.
		/// </summary>
		void ReplaceModel(Model model, bool release);

		Model CreateModelFromURL(string url);

		void LoadURL(string url);

		void LoadURL(string url, bool release);

		void MergeURL(string url);

		void RelaseAll();
	}

	/// <summary>
	/// BrowserChanged reports load and connection failures as well as lifecycle steps.
	/// </summary>
	public enum BrowserEventType
	{
		Initialized,
		Updated,
		Shutdown,
		UrlError,
		ConnectionError,
		/// <summary>A model has loaded (raised as Initialized).</summary>
		LoadFinished = Initialized,
		Success = Initialized,
		/// <summary>A model could not be loaded (raised as UrlError).</summary>
		Error = UrlError
	}
}
