namespace Torvoza.Galtenix.Classes
{
	/// <summary>
	/// What FieldDataManager.SaveOptimized did: nothing to save, the save failed, or it was saved.
	/// </summary>
	public enum SaveResult
	{
		NO_CHANGES,
		SAVE_FAILURE,
		SAVE_SUCCESS
	}
}
