using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Infrastructure.Data;
using Infrastructure.Extensions;

namespace Domain.Services
{
	internal class CompareOccurrencesService : ICompareOccurrencesService
	{
		public CompareOccurrencesService(ISqlExecuter sqlExecuter)
		{
			this.sqlExecuter = sqlExecuter;
		}

		/// <summary>
		/// Checks differences between occurrences from source and target room. Decides whether occurrences are added, changed, in place or removed in target room.
		/// Relies on results of compare_occurrences_in_rooms sql function.
		/// </summary>
		/// <returns>The differences for list of occurrences. Contains also additions and removals.</returns>
		/// <param name="sourceRoom">Source room.</param>
		/// <param name="targetRoom">Target room.</param>
		public IEnumerable<OccurrenceComparisonResult> CompareRoomOccurrences(Room sourceRoom, Room targetRoom)
		{
			return CompareRoomOccurrences(sourceRoom.Id, targetRoom.Id);
		}

		/// <summary>
		/// Checks differences between occurrences from source and target room. Decides whether occurrences are added, changed, in place or missing in target room.
		/// Relies on results of compare_occurrences_in_rooms sql function.
		/// </summary>
		/// <returns>The differences for list of occurrences. Contains also additions and removals.</returns>
		/// <param name="sourceRoomId">Source room identifier.</param>
		/// <param name="targetRoomId">Target room identifier.</param>
		public IEnumerable<OccurrenceComparisonResult> CompareRoomOccurrences(int sourceRoomId, int targetRoomId)
		{
			var occurrenceComparisonResults = new List<OccurrenceComparisonResult>();
			var result = sqlExecuter.ExecuteQuery("SELECT * FROM compare_occurrences_in_rooms(:sourceRoomId, :targetRoomId);",
				new ParamDictionary { { "sourceRoomId", sourceRoomId }, { "targetRoomId", targetRoomId } });

			if (!result.Success || result.EOF)
			{
				return new List<OccurrenceComparisonResult>();
			}

			// The function's result is read as one string of tuples such as
			// "(12,7,changed)(,9,removed)".
			string returnString = result.FieldGetStringByName("compare_occurrences_in_rooms"); //	({OccurrenceId},{sourceOccurrenceId},{state})

			// Each field may be empty. For example, "(,9,removed)" leaves group 1 empty, giving a
			// null occurrence id.
			const string comparisonResultPattern = @"\((\d+)?,(\d+)?,(\w+)?\)";

			MatchCollection comparisonResults = Regex.Matches(returnString, comparisonResultPattern);
			foreach (Match match in comparisonResults)
			{
				if (match.Success && match.Groups.Count == 4)
				{
					// A zero id is treated like an empty field and becomes null.
					bool hasOccurrenceId = !String.IsNullOrEmpty(match.Groups[1].Value) && Convert.ToInt32(match.Groups[1].Value) != 0;
					int? occurrenceId = hasOccurrenceId ? Convert.ToInt32(match.Groups[1].Value) : null;
					bool hasSourceOccurrenceId = !String.IsNullOrEmpty(match.Groups[2].Value) && Convert.ToInt32(match.Groups[2].Value) != 0;
					int? sourceOccurrenceId = hasSourceOccurrenceId ? Convert.ToInt32(match.Groups[2].Value) : null;
					// Enum.Parse throws if the name is empty or unknown, and it matches
					// case-sensitively.
					OccurrenceComparisonStatus status = (OccurrenceComparisonStatus)Enum.Parse(typeof(OccurrenceComparisonStatus), match.Groups[3].Value);

					if (!Enum.IsDefined(typeof(OccurrenceComparisonStatus), status))
					{
						throw new ArgumentException($"Database function compare_room_occurrences returned invalid occurrence_comparison_status: {status}");
					}

					occurrenceComparisonResults.Add(
						new OccurrenceComparisonResult(occurrenceId, sourceOccurrenceId, status)
					);
					// Advances the underlying result set once per parsed tuple while all tuples
					// come from the first row's string.
					result.Skip(1);
				}
				else
				{
					// A match always has exactly four groups with this pattern, so this branch is
					// not reached by the regex itself.
					throw new ArgumentException("Database function compare_room_occurrences returned invalid occurrence_comparison_result: " + returnString);
				}
			}

			return occurrenceComparisonResults;
		}

		private readonly ISqlExecuter sqlExecuter;
	}
}
