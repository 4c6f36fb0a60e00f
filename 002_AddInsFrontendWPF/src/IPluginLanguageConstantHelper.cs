namespace AddIns.Frontend.WPF
{
	public interface IPluginLanguageConstantHelper
	{
		/// <summary>
		/// Returns the language constant for the Galtenix-to-external direction.
		/// </summary>
		string GetGaltenixToExternalSyncDirectionLanguageConstant();
		string GetExternalToGaltenixSyncDirectionLanguageConstant();
	}
}
