/*
 * Describes a selected value that needs its own FROM part and can be pointed at another relation
 * alias. Both the select expression and the from part are functions of an alias. The constructors
 * evaluate the select function with the base alias to give the base class its SelectAttrib.
 * Assigning FromPartFunc evaluates the from-part function with the same base alias and stores the
 * result in FromPart.
 */
using System;
using System.Collections.Generic;
using Languages;

namespace Infrastructure.ORM.Attribute
{
  public class DbContextExternalSelectAttributeDefinition : DbSelectAttributeDefinition, IContextDbAttributeDefinition, IDbExternalFromAttributeDefinition
  {
    private readonly Func<string, string> selectQueryFunc;
    private readonly string baseRelationAlias;
    private Func<string, string> fromPartFunc;

    public DbContextExternalSelectAttributeDefinition(FormattableString labelFormat, string baseRelationAlias, Func<string, string> selectQueryFunc, string selectAsId, AttributeType attributeType)
      : this(labelFormat, Language.Empty, baseRelationAlias, selectQueryFunc, selectAsId, attributeType)
    {
      this.selectQueryFunc = selectQueryFunc;
      this.baseRelationAlias = baseRelationAlias;
    }

    public DbContextExternalSelectAttributeDefinition(FormattableString labelFormat, FormattableString labelDescriptionFormat, string baseRelationAlias, Func<string, string> selectQueryFunc, string selectAsId, AttributeType attributeType)
      : base(labelFormat, labelDescriptionFormat, selectQueryFunc(baseRelationAlias), selectAsId, attributeType)
    {
      this.selectQueryFunc = selectQueryFunc;
      this.baseRelationAlias = baseRelationAlias;
    }

    public Func<string, string> FromPartFunc
    {
      get
      {
        return this.fromPartFunc;
      }
      set
      {
        this.fromPartFunc = value;
        // The function runs immediately when assigned, so it must be non-null at this point.
        this.FromPart = this.GetFromPart(this.baseRelationAlias);
      }
    }

    public string FromPart { get; private set; }

    public Dictionary<string, object> JoinParameters { get; private set; }

    public string GetFromPart(string relationAlias)
    {
      return this.FromPartFunc(relationAlias);
    }

    public string GetSelectAttrib(string relationAlias)
    {
      return this.selectQueryFunc(relationAlias);
    }

    public string GetSelectAs(string relationAlias)
    {
      // Alias "r1" with SelectAs "price" gives "r1_price", which keeps the same column apart when
      // it is selected under several aliases.
      return string.Format("{0}_{1}", relationAlias, this.SelectAs);
    }
  }
}
