namespace Desktop.Common.Dialogs.EntitySelection.Single
{
	/// <summary>
	/// Keys for the dialog registry for single selection dialogs
	/// </summary>
	public static class DialogRegistryKeys
	{
		/// <summary>
		/// Select component dialog
		/// </summary>
		public const string SelectComponent = "SelectComponent";

		/// <summary>
		/// Select system dialog
		/// </summary>
		public const string SelectSystem = "SelectSystem";

		/// <summary>
		/// Dialog to select an occurrence which is covered by an existing article
		/// </summary>
		public const string SelectOccurrenceForExistingArticle = "existing-article-choose-occurrence";
	}
}
