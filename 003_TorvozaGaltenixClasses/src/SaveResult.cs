namespace Torvoza.Galtenix.Classes
{
	/// <summary>
	/// What FieldDataManager.SaveOptimized did: nothing to save, the save failed, or it was saved.
	/// The importers and windows that call it test the same three outcomes under their own names
	/// (nothing saved first, then the row marked as affected, else the error).
	/// </summary>
	public enum SaveResult
	{
		NO_CHANGES,
		SAVE_FAILURE,
		SAVE_SUCCESS,

		NoChanges = NO_CHANGES,
		NothingToSave = NO_CHANGES,
		NothingChanged = NO_CHANGES,
		NoValuesModified = NO_CHANGES,
		Done = NO_CHANGES,
		Ok = NO_CHANGES,
		SAVE_OK = NO_CHANGES,
		InserOperationExecutedButNoChnagesWereApplied = NO_CHANGES,
		DidNotHaveData = NO_CHANGES,

		Error = SAVE_FAILURE,
		Problem = SAVE_FAILURE,
		PartialSave = SAVE_FAILURE,

		Success = SAVE_SUCCESS,
		Saved = SAVE_SUCCESS,
		Rows = SAVE_SUCCESS,
		AffectedRows = SAVE_SUCCESS,
		SAVE_ROWS_AFFECTED = SAVE_SUCCESS,
		ValuesAdded = SAVE_SUCCESS,
		SuccessOptional = SAVE_SUCCESS,
		InserOperationExecutedAndChnagesWereApplied = SAVE_SUCCESS,
		HadData = SAVE_SUCCESS
	}
}
