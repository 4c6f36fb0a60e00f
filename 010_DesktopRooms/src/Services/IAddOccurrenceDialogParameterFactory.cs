/*
 * Builds parameters for the add-occurrence dialog: tree-and-search parameters keyed by category or
 * by list type, and a pre-populated article list for an optional article level and a list type.
 */
using Domain;
using Desktop.Common.Lists;
using Desktop.Common.Search;

namespace Desktop.Rooms.Services
{
    public interface IAddOccurrenceDialogParameterFactory
    {
        TreeListSelectionDialogParameters<ArticleLevel, Article> BuildSearchAndTreeViewParameters(EquipmentListCategory category);
        NamedEntityParameters<Article> BuildPrePopulatedListParameters(int? articleLevelId, EquipmentListType equipmentListType);
        TreeListSelectionDialogParameters<ArticleLevel, Article> BuildSearchAndTreeViewParameters(EquipmentListType equipmentListType);
    }
}
