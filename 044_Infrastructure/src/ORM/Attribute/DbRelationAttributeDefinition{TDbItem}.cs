/*
 * Builds a typed relation attribute definition: the relation goes to the base constructor, then
 * the label and group formats are stored on it.
 */
using System;
using Languages;
using Infrastructure.ORM.Relations;

namespace Infrastructure.ORM.Attribute
{
  /// <summary>
  /// Typed relation definition; the labels default to empty text.
  /// </summary>
  public class DbRelationAttributeDefinition<TDbItem> : DbRelationAttributeDefinition where TDbItem : DbParametricItem
  {
    public DbRelationAttributeDefinition(IRelatedItemDefinition relation)
      : this(relation, Language.Empty, Language.Empty)
    {
    }

    /// <summary>
    /// The formats are assigned after the base constructor has run, so they replace any values the
    /// base set.
    /// </summary>
    public DbRelationAttributeDefinition(IRelatedItemDefinition relation, FormattableString labelFormat, FormattableString attributeGroupFormat)
      : base(relation)
    {
      this.LabelFormat = labelFormat;
      this.AttributeGroupFormat = attributeGroupFormat;
    }
  }
}
