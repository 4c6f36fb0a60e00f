/*
 * Holds one GUID string for an occurrence; ToString returns that string unchanged.
 */
using Infrastructure.ORM;

namespace Domain
{
  public class OccurrenceGuid : DbParametricItem
  {
    public string Guid { get; set; }

    public int OccurrenceId { get; set; }

    public override string ToString()
    {
      return Guid;
    }
  }
}
