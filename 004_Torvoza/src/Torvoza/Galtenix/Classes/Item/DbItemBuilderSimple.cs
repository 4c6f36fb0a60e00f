/*
 * Loads items from a single relation in a fixed sort order. The relation and the sort attribute
 * are given to the constructor, and the base builder's GetItemsHelper runs the query.
 */
namespace Torvoza.Galtenix.Classes.Item
{
  using System.Collections.Generic;

  using Npgsql;

  #region Helper classes

  public abstract class DbItemBuilderSimple<TDbItem>: DbItemBuilder<TDbItem> where TDbItem: DbItem, new()
  {
    #region Constructors
    
    public DbItemBuilderSimple(IProject project, string relationName, string orderByAttribute): base(project)
    {
      this.relationName = relationName;
      this.orderByAttribute = orderByAttribute;
    }

    #endregion

    #region Methods
    
    protected override void DoGetItems(IList<TDbItem> listToPopulate, ICollection<DbAttributeDefinition> attributesToLoad, DbFilter filter)
    {
      // Resolves the sort attribute name to its definition on each call.
      DbAttributeDefinition orderByAttributeDef = this.GetAttributeDefinition(this.orderByAttribute);

      // Passes a FROM clause made from the relation name and no extra query parameters.
      base.GetItemsHelper(listToPopulate, attributesToLoad, string.Format(" FROM {0} ", this.relationName), string.Empty, filter, orderByAttributeDef, new NpgsqlParameter[0]);
    }

    #endregion

    #region Other fields and properties
    
    private readonly string relationName;
    
    private readonly string orderByAttribute;
    
    #endregion
  }
  
  #endregion
}
