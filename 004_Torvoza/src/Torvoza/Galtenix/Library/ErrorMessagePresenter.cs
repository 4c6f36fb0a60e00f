/*
 * Shows a database error to the user, choosing between a plain WPF message box and a richer task
 * dialog depending on how much text the SqlErrorMessage carries, with the caption falling back to
 * a localized error title.
 */
using System.Windows;

using Infrastructure.Data;

namespace Torvoza.Galtenix.Library
{
	using Language = Languages.Language;
	using Languages;

	public class ErrorMessagePresenter
	{
		/// <summary>
		/// Zeigt eine Information mit Titel an.
		/// </summary>
		/// <param name="caption">
		/// Fenstertitel, falls Parameter = "" dann "Fehler"
		/// </param>
		/// <param name="message">Fehler Meldung</param>
		public void ShowErrorMessage(string caption, SqlErrorMessage message)
		{
			// Only an empty caption is replaced; a null caption is passed through unchanged.
			if (caption == string.Empty)
			{
				caption = Language.GetLang("LANG_ERROR");
			}

			// With neither short text nor details there is nothing to expand, so the main
			// description alone goes into a simple message box.
			if (string.IsNullOrEmpty(message.SmallText) && string.IsNullOrEmpty(message.DetailedDescription))
			{
				MessageBox.Show(message.MainDescription, caption, MessageBoxButton.OK, MessageBoxImage.Error);
				return;
			}

			TaskDialogInterop.TaskDialogOptions options = new TaskDialogInterop.TaskDialogOptions
														  {
															  Title = caption,
															  MainIcon = TaskDialogInterop.VistaTaskDialogIcon.Error
														  };

			if (!string.IsNullOrEmpty(message.MainDescription))
			{
				options.MainInstruction = message.MainDescription;
			}

			if (!string.IsNullOrEmpty(message.SmallText))
			{
				options.Content = message.SmallText;
			}

			if (!string.IsNullOrEmpty(message.DetailedDescription))
			{
				options.ExpandedInfo = $"{Language.GetLang("LANG_DETAILS")}: {message.DetailedDescription}";
			}

			TaskDialogInterop.TaskDialog.Show(options);
		}
	}
}
