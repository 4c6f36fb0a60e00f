using System.Collections.Generic;
using System.Windows.Media;
using Domain;
using Frontend.Controls.WPF.ParametricItemList;
using Integration.Concepts;
using Infrastructure.ORM;
using Integration.Concepts.ExternalDataSources.Articles;
using Integration.Concepts.ExternalDataSources.MatchResult.ResultTypes;
using Integration.Concepts.ExternalDataSources.Occurrences;

namespace SYVARO.ExternalSystems.OccurrenceComparison.Rows.RowImplementations
{
	/// <summary>
	/// Read-only base row for the occurrence comparison list. Subclass constructors fill the
	/// protected-set properties from either a match result, external instances only, or a planned
	/// occurrence only.
	/// </summary>
	public class BaseRowViewModel<TItem> : ParametricItemListItemViewModelBase<TItem> where TItem : DbParametricItem
	{
		public BaseRowViewModel()
		{
			// Both collections start empty, so a row whose constructor does not assign one of them
			// exposes an empty sequence instead of null.
			Occurrences = new List<Occurrence>();
			ExternalInstances = new List<IExternalOccurrence>();
		}

		/// <summary>
		/// Every comparison row reports itself as read-only.
		/// </summary>
		public override bool IsReadOnly => true;

		public IOccurrenceMatchResult MatchResult { get; protected set; }
		/// <summary>
		/// Planned quantity on the database side; subclasses that never set it leave it at 0.
		/// </summary>
		public int CountInDb { get; protected set; }
		/// <summary>
		/// Number of instances found in the external model; it stays 0 unless a subclass sets it.
		/// </summary>
		public int CountInModel { get; protected set; }
		public IExternalArticle ExternalArticle { get; protected set; }
		public IEnumerable<IExternalOccurrence> ExternalInstances { get; protected set; }
		public ImageSource Icon { get; protected set; }
		public IEnumerable<Occurrence> Occurrences { get; protected set; }
		public Domain.Article PlannedArticle { get; protected set; }
		public IAttributeConfiguration RoomConfiguration { get; protected set; }
		public int StatusCode { get; protected set; }
		public string StatusMessage { get; protected set; }
	}
}
