/*
 * Client contract for a CAD instance: ask whether it is running, then select a room or an
 * occurrence by room, article or IFC GUIDs.
 */
using System.Collections.Generic;

namespace Desktop.Common.Wcf
{
	public interface IDbToModelWcfClient
	{
		string CadName { get; }
		
		bool CadInstanceIsRunning();

		void SelectRoomById(int roomId);

		void SelectOccurrenceByRoomAndArticle(int roomId, int articleId);

		void SelectOccurrenceByIfcGuid(int? roomId, int articleId, IEnumerable<string> ifcGuids);
	}
}
