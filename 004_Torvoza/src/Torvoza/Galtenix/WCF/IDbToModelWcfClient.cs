/*
 * Client calls that check for a single running CAD instance, or select a room or an occurrence by
 * room, article and quantity id.
 */
namespace Torvoza.Galtenix.WCF {
  public interface IDbToModelWcfClient
  {
    bool SingleCadInstanceIsRunning();
    void SelectRoomById(int roomId);
    void SelectOccurrenceByRoomAndArticle(int roomId, int articleId);
    void SelectOccurrenceByQuantityId(int roomId, int articleId, int quantityId);
  }
}
