/*
 * Row for a full match result, combining both sides' counts, instances and occurrences. Cells read
 * the planned room's attributes when it exists. Without one, a room attribute configuration maps
 * each requested attribute onto the external room's attribute instead.
 */
using System.Linq;
using System.Windows.Media;
using Domain;
using Infrastructure.ORM.Attribute;
using Integration.Concepts;
using Integration.Concepts.ExternalDataSources.MatchResult.ResultTypes;

namespace SYVARO.ExternalSystems.OccurrenceComparison.Rows.RowImplementations
{
	public class OccurrenceMatchResultRowViewModel : BaseRowViewModel<Room>
	{
		public OccurrenceMatchResultRowViewModel(
			IOccurrenceMatchResult matchResult,
			IAttributeConfiguration roomConfiguration,
			int statusCode, string statusMessage, ImageSource icon)
		{
			MatchResult = matchResult;
			Item = matchResult.PlannedRoom;
			RoomConfiguration = roomConfiguration;

			// CountInDb and CountInModel come straight from the match result, so a mismatch such
			// as 3 against 2 shows both figures side by side.
			CountInDb = matchResult.CountInGaltenix;
			CountInModel = matchResult.CountInExternalSource;
			ExternalInstances = matchResult.ExternalInstances;
			Occurrences = matchResult.Occurrences;
			PlannedArticle = matchResult.PlannedArticle;

			StatusCode = statusCode;
			StatusMessage = statusMessage;
			Icon = icon;
		}

		/// <summary>
		/// The lookup falls back in stages: planned room first, then configuration, then mapping
		/// element, then external room. Whichever stage is missing yields an empty string.
		/// </summary>
		public override object GetValue(AttributeDefinition definition)
		{
			if (Item != null)
				return base.GetValue(definition);

			if (RoomConfiguration == null)
				return string.Empty;

			// Only the first configuration element whose attribute definition equals the requested
			// one is used.
			var roomElementConfiguration =
				RoomConfiguration.Elements.FirstOrDefault(e => e.GaltenixAttributeDefinition.Equals(definition));

			if (roomElementConfiguration == null)
				return string.Empty;

			// Reads the mapped external attribute from the external room, or returns empty when
			// there is no external room.
			return MatchResult.ExternalRoom == null
				? string.Empty
				: MatchResult.ExternalRoom.GetElementValue(roomElementConfiguration.ExternalAttributeDefinition).Value;
		}
	}
}
