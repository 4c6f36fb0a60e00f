/*
 * Records which version an occurrence was copied from, as two required integer columns in
 * occurrence_copied_from.
 */
using Infrastructure.ORM;

namespace Domain
{
  public class OccurrenceCopiedFrom : DbParametricItem
  {
    public int OccurrenceId { get; set; }

    public int FromVersionId { get; set; }
  }

  public class OccurrenceCopiedFromMapper : DbItemMapper<OccurrenceCopiedFrom>
  {
    public OccurrenceCopiedFromMapper()
      : base("occurrence_copied_from")
    {
      Value("occurrence_id")
        .BindTo(x => x.OccurrenceId)
        .NotNullable();
      Value("from_version_id")
        .BindTo(x => x.FromVersionId)
        .NotNullable();
    }
  }
}
