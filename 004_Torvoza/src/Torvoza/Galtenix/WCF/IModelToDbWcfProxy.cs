/*
 * WCF service contract whose operations open a window for a room, a standard room, an equipment
 * list or an article. Each operation returns a success flag and passes out a process id and error
 * text.
 */
using System.ServiceModel;

namespace Torvoza.Galtenix.WCF {
  [ServiceContract]	public interface IModelToDbWcfProxy {
    [OperationContract] bool TryOpenRDSByRoomId(int roomId, out int processId, out string errMsg);
    [OperationContract] bool TryOpenRDSByStandardRoomId(int roomId, out int processId, out string errMsg);
    /// <summary>
    /// Unlike OpenEquipmentWindowAndSelectOccurrence, this takes no quantityId, so it selects by
    /// room, equipment list and article alone.
    /// </summary>
    [OperationContract] bool OpenEquipmentWindowAndSelectOccurrences(int roomId, int equipmentListId, int articleId, out int processId, out string errMsg);
    [OperationContract] bool OpenEquipmentWindowAndSelectOccurrence(int roomId, int equipmentListId, int articleId, int quantityId,out int processId, out string errMsg);
    [OperationContract] bool OpenEquipmentWindow(int roomId, int equipmentListId, out int processId, out string errMsg);
    [OperationContract] bool OpenFFETypeWindow(int articleId, out int processId, out string errMsg);
  }
}
