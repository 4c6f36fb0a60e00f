namespace Desktop.Common.Dialogs
{
	using System.CodeDom;

	/// <summary>
	/// This service is responsible for launching some dialogs which should be common across the application- but which are
	/// not included in the standard.net ones
	/// </summary>
	public interface ISimpleDialogService
	{
		/// <summary>
		/// Prompts the user to ask for a numeric value
		/// </summary>
		/// <param name="title">The title of the dialog</param>
		/// <param name="label">The prompt you want to give to the user</param>
		/// <param name="initialValue">The initial value</param>
		/// <param name="minValue">The minimum value they're allowed to choose</param>
		/// <param name="maxValue">The maximum value they're allowed to choose</param>
		/// <returns>The number they've chosen, or null</returns>
		int? AskForNumber(string title, string label, int initialValue, int minValue, int maxValue);


		/// <summary>
		/// Ask the user for some multiline text
		/// </summary>
		/// <param name="title">The title of the dialog, if required</param>
		/// <param name="label">The label for the textbox, if required</param>
		/// <param name="text">The text that the user entered (or null)</param>
		/// <returns>true if they entered some text, false if they cancelled the entry</returns>
		bool AskForMultilineText(string title, string label, out string text);

		/// <summary>
		/// Like AskForMultilineText, but also returns the state of a checkbox through isChecked.
		/// </summary>
		bool AskForMultilineTextAndFlag(string title, string subTitle, string checkBoxTitle, out bool isChecked, out string text);
	}
}
