using Frontend.WPF.Property;

namespace Frontend.Controls.WPF.GridListView
{
	public interface IAttributeDefinition
	{
		string Label { get; set; }

		string HelpText { get; set; }
		string GroupName { get; set; }

		/// <summary>
		/// Whether the column is shown now, within the limits set by IncludeOption.
		/// </summary>
		bool IsIncluded { get; set; }
		ListViewColumnIncludeOption IncludeOption { get; set; }

		/// <summary>
		/// Index where the column is currently shown
		/// </summary>
		int CurrentPosition { get; set; }
		/// <summary>
		/// Index where the column will be shown by default
		/// </summary>
		int DefaultPosition { get; set; }

		/// <summary>
		/// Resets title and includion options to default
		/// </summary>
		void Reset ();
	}
}
