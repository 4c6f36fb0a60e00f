/*
 * A savable, parametric database item with a gross quantity, an optional article id and an
 * optional list type.
 */
using Infrastructure.ORM;
using Integration.Concepts;

namespace Torvoza.Galtenix.Classes.Item
{
  public interface IArticleOccurrence: IDbItem, IParametricItem, ICanSave
  {
    int GrossQuantity { get; }
    int? ArticleId { get; }
    int? ListType { get; }
  }
}
