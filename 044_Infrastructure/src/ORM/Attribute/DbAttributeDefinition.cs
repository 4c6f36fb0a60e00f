/*
 * Base for attribute definitions backed by a database select expression. Subclasses supply the SQL
 * expression and its alias, and this class builds the "expression AS alias" part and loads stored
 * values into per-item attributes. A non-empty id set through OverridePublicId takes precedence
 * over the base PublicId.
 */
using System.Collections.Generic;
using System.Reflection;

namespace Infrastructure.ORM.Attribute
{
  public abstract class DbAttributeDefinition : AttributeDefinition, IPersistedAttribute
  {
    protected DbAttributeDefinition(string stringId)
      : base(stringId)
    {
    }

    public abstract string SelectAttrib { get; }

    public abstract string SelectAs { get; }

    public override string PublicId
    {
      get
      {
        if (!string.IsNullOrEmpty(this.PublicIdOverride))
          return this.PublicIdOverride;
        return base.PublicId;
      }
    }

    public bool IsReturningAttribute { get; protected internal set; }

    public virtual string ReturningSelectPart
    {
      get
      {
        // For SelectAttrib "t.name" and SelectAs "name" this gives "t.name AS name".
        return this.SelectAttrib + " AS " + this.SelectAs;
      }
    }

    public bool IsDefaultIncludedInLoad { get; protected internal set; }

    internal string PublicIdOverride { get; private set; }

    public virtual bool LoadPersistedValue(object value, DbParametricItem onItem)
    {
      // Reuses the attribute already on the item or creates one. The default DbAttribute adds
      // itself to the item in its constructor, so a later load on the same item finds it.
      IValueAttribute valueAttribute = !onItem.HasAttribute(this) ? this.CreateAttribute(onItem) : onItem.GetAttribute(this);
      if (valueAttribute != null)
        return valueAttribute.LoadValue(value);
      // When CreateAttribute yields null, nothing is loaded and the load still counts as
      // successful.
      return true;
    }

    public virtual IValueAttribute CreateAttribute(DbParametricItem forItem)
    {
      return new DbAttribute(this, forItem);
    }

    public override string ToString()
    {
      return string.Format("{0}. Label: '{1}' StrId: '{2}', PubId: '{3}', DataType: {4}, StorageType: {5}, PublicId: {6}", this.GetType().Name, this.Label, this.StringId, this.PublicId, this.AttributeType.DataType, this.AttributeType.StorageType, this.PublicId);
    }

    public override IEnumerable<DbAttributeDefinition> ToDbAttributes()
    {
      // A plain database definition maps to exactly one database attribute: itself.
      return new List<DbAttributeDefinition>()
      {
        this
      };
    }

    internal void OverridePublicId(string publicId)
    {
      this.PublicIdOverride = publicId;
    }
  }
}
