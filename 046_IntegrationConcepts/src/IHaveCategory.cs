/*
 * Exposes an item's type and category, with its parent category name and a sub-category flag.
 */
namespace Integration.Concepts
{
    public interface IHaveCategory
    {
        string Type { get; }

        bool IsCategorySubCategory { get; }

        string CategoryName { get; }

        string ParentCategoryName { get; }

        int CategoryId { get; }
    }
}
