/*
 * WCF service contract mirroring the client's three selection calls, where each returns a success
 * flag and passes error text back through errMsg.
 */
using System.Collections.Generic;
using System.ServiceModel;

namespace Desktop.Common.Wcf
{
	[ServiceContract]
	public interface IDbToModelWcfProxy
	{
		[OperationContract]
		bool SelectRoomById(int roomId, out string errMsg);

		[OperationContract]
		bool SelectOccurrenceByRoomAndArticle(int roomId, int articleId, out string errMsg);

		[OperationContract]
		bool SelectOccurrenceByIfcGuid(int? roomId, int articleId, IEnumerable<string> ifcGuids, out string errMsg);
	}
}
