/*
 * Tells whether all, some or none of the linked items have images.
 */
namespace Torvoza.Galtenix.Revit.ArticleSync
{
    public enum LinkedItemState
    {
        AllHaveImages,
        SomeHaveImages,
        NoneHaveImages
    }
}
