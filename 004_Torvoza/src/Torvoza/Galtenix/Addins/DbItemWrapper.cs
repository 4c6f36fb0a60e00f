/*
 * Adapts a DbParametricItem to IParametricItem by forwarding value reads, writes and attribute
 * checks to it. The generic subclass keeps a typed reference to the same item and adds editability
 * and saving.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Torvoza.Galtenix.Addins
{
  public class DbItemWrapper : IParametricItem
  {
    public DbItemWrapper(DbParametricItem item)
    {
      ParametricItem = item;
    }

    private DbParametricItem ParametricItem { get; set; }

    /// <summary>
    /// The definition is cast to AttributeDefinition, so passing any other IAttributeDefinition
    /// throws InvalidCastException; SetValue does the same.
    /// </summary>
    public object GetValue(IAttributeDefinition attributeDefinition)
    {
      return ParametricItem.GetValue((Infrastructure.ORM.Attribute.AttributeDefinition)attributeDefinition);
    }

    public void SetValue(IAttributeDefinition attributeDefinition, object value)
    {
      ParametricItem.SetValue((Infrastructure.ORM.Attribute.AttributeDefinition)attributeDefinition, value);
    }

    public bool CanSetValue(IAttributeDefinition attributeDefinition, object value)
    {
      return ParametricItem.CanSetValue(attributeDefinition, value);
    }

    /// <summary>
    /// Definitions that are not DbAttributeDefinition count as valid without asking the item; only
    /// plain database definitions are checked with HasAttribute.
    /// </summary>
    public bool IsValidFor(IAttributeDefinition attributeDefinition)
    {
      var dbDef = attributeDefinition as DbAttributeDefinition;
      return dbDef == null ||
             dbDef is IWrappedDbAttributeDefinitionProxy || // In this case the ParametricItem is a wrapper as well and not always containing all attributes of the object
             ParametricItem.HasAttribute(dbDef);
    }

    public DbAttribute GetAttribute(DbAttributeDefinition attributeDefinition)
    {
      return ParametricItem.GetAttribute(attributeDefinition);
    }
  }

  public abstract class DbItemWrapper<TItem> : DbItemWrapper
    where TItem : DbParametricItem, new()
  {
    /// <summary>
    /// The base keeps the item as DbParametricItem for forwarding, and Item holds the same object
    /// with its concrete type.
    /// </summary>
    protected DbItemWrapper(TItem item) : base(item)
    {
      Item = item;
    }

    public TItem Item { get; private set; }

    public abstract bool IsEditable { get; }

    /// <summary>
    /// Each call builds a new persister with a null argument; subclasses such as SystemSyncItem
    /// override this with their own persister.
    /// </summary>
    public virtual bool Save()
    {
      var persister = new Torvoza.Galtenix.ORM.Persistence.DbItemPersister<TItem>(null);
      return persister.Save(Item);
    }
  }
}
