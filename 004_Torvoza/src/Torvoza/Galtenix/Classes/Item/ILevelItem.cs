/*
 * An item that carries its own id and its parent's id.
 */
namespace Torvoza.Galtenix.Classes.Item
{
  public interface ILevelItem
  {
    int Id { get; }
    int ParentId { get; }
  }
}
