/*
 * Row for a single planned occurrence that has no external counterpart. The occurrence's quantity,
 * article and room fill the row, and a planned-only match result is built from the same
 * occurrence.
 */
using System.Collections.Generic;
using System.Windows.Media;
using Domain;
using Infrastructure.ORM.Attribute;
using Integration.Concepts.ExternalDataSources.MatchResult.ResultTypes;

namespace SYVARO.ExternalSystems.OccurrenceComparison.Rows.RowImplementations
{
	public class GaltenixOccurrencesOnlyRowViewModel : BaseRowViewModel<Room>
	{
		public GaltenixOccurrencesOnlyRowViewModel(
			Occurrence occurrence,
			int statusCode, string statusMessage, ImageSource icon)
		{
			// Only the database side is counted, so CountInModel stays at its default of 0.
			CountInDb = occurrence.Quantity;
			PlannedArticle = occurrence.Article;
			Item = occurrence.Room;
			Occurrences = new List<Occurrence>{ occurrence };
			StatusCode = statusCode;
			StatusMessage = statusMessage;
			Icon = icon;

			// This match result gets its own one-element list holding the same occurrence,
			// separate from the Occurrences property.
			MatchResult = new GaltenixOnlyOccurrencesMatchResult
			{
				PlannedArticle = occurrence.Article,
				PlannedRoom = occurrence.Room,
				Occurrences = new List<Occurrence> { occurrence }
			};
		}

		public override object GetValue(AttributeDefinition definition)
		{
			// Attribute values come from the room only when the occurrence has one; otherwise
			// every cell is empty.
			if (Item != null)
				return base.GetValue(definition);

			return string.Empty;
		}
	}
}
