/*
 * Filters a date attribute by casting the filter expression to date with PostgreSQL's ::date, so a
 * timestamp is compared by its day only.
 */
namespace Infrastructure.ORM.Attribute
{
  public class DbDateFilterAttribute : DbFilterAttribute
  {
    public DbDateFilterAttribute(DbAttributeDefinition definition, string compareOperator, object value)
      : base(definition, compareOperator, value)
    {
    }

    public override string FilterSelectAttrib
    {
      get
      {
        return base.FilterSelectAttrib + "::date";
      }
    }
  }
}
