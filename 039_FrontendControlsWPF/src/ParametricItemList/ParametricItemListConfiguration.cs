using Infrastructure.ORM;

namespace Frontend.Controls.WPF.ParametricItemList
{
	public class ParametricItemListConfiguration
	{
        public int DefaultPageSize { get; set; }

		public DbFilter ContextFilter { get; set; }

		/// <summary>
		/// Multiselect and CanClose default to true. DefaultPageSize defaults to 0 unless it is
		/// set.
		/// </summary>
		public bool Multiselect { get; set; } = true;
		public bool CanClose { get; set; } = true;

		/// <summary>
		/// Gets or sets the by column identifier.
		/// </summary>
		/// <value>
		/// The by column identifier.
		/// </value>
		public string SortByColumnId { get; set; }
	}
}
