/*
 * WCF service contract for selecting a room or an occurrence. Each operation returns a success
 * flag and passes error text out through errMsg.
 */
using System.ServiceModel;

namespace Torvoza.Galtenix.WCF {
  [ServiceContract] public interface IDbToModelWcfProxy  {
    [OperationContract] bool SelectRoomById(int roomId, out string errMsg);
    [OperationContract] bool SelectOccurrenceByRoomAndArticle(int roomId, int articleId, out string errMsg);
    [OperationContract] bool SelectOccurrenceByQuantityId(int roomId, int articleId, int quantityId, out string errMsg);
  }
}
