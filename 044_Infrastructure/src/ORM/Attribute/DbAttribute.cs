/*
 * Holds the value of one database-backed attribute on an item. The constructor registers the new
 * attribute with the item through AddAttribute, so creating it is enough to attach it.
 * SetValueIsSaved records the current Value as the last persisted one.
 */
using System.Reflection;

namespace Infrastructure.ORM.Attribute
{
  public class DbAttribute : Attribute<DbAttributeDefinition>
  {
    public DbAttribute(DbAttributeDefinition definition, DbParametricItem forItem)
      : base(definition)
    {
      this.Item = forItem;
      forItem.AddAttribute(this);
    }

    protected DbParametricItem Item { get; private set; }

    public override string ToString()
    {
      return string.Format("{0}. val: '{1}' item: '{2}' definition: {3}", this.GetType().Name, this.FormattedValue, this.Item, this.Definition);
    }

    public void SetValueIsSaved()
    {
      this.LastPersistedValue = this.Value;
    }
  }
}
