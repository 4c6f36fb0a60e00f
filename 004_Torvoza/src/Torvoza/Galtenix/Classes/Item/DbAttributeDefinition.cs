/*
 * Adds the SQL select fragments and load flags that database-backed attribute definitions need.
 * SelectPart joins the column expression and its alias, so SelectAttrib t.name with SelectAs name
 * gives "t.name as name". Subclasses can override the returning fragment and the kind of attribute
 * created per item.
 */
namespace Torvoza.Galtenix.Classes.Item
{
    public abstract class DbAttributeDefinition : AttributeDefinition
    {
        public abstract string SelectAttrib { get; }
        public abstract string SelectAs { get; }

        public bool IsSelected { get; set; }
        public string SelectPart { get { return SelectAttrib + " as " + SelectAs; } }

        public bool IsReturningAttribute { get; set; }
        public virtual string ReturningSelectPart { get { return this.SelectPart; } }

        public bool IsDefaultIncludedInLoad { get; set; }

        public virtual DbAttribute CreateAttribute(DbItem forItem)
        {
            return new DbAttribute(this, forItem);
        }

        public override string ToString()
        {
            return $"{GetType().Name}. Label: '{Label}' StrId: '{StringId}', UnitType: {AttributeType.UnitType}" +
                   $", StorageType: {AttributeType.StorageType}";
        }
    }
}
