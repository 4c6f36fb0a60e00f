/*
 * Three states telling whether all, some or none of the linked items have images.
 */
namespace Torvoza.Galtenix.Revit.ViewModel
{
    public enum LinkedItemState
    {
        AllHaveImages,
        SomeHaveImages,
        NoneHaveImages
    }
}
