/*
 * Whether none, some or all linked items carry images.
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
