namespace Desktop.Common.Filter.Views.ValueSelectors
{
	using System.Collections.Generic;

	/// <summary>
	/// Provides the "related" values for a given attribute definition id.
	/// </summary>
	public interface IValueViewModelProvider
	{
		/// <summary>
		/// Returns every related value view model.
		/// </summary>
		IEnumerable<MultiSelectRelationValueViewModel> GetAll();
	}
}
