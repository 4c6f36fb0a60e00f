/*
 * Possible answers from a prompt offering Yes/No and their to-all variants, plus Cancel.
 */
namespace Torvoza.Galtenix.Revit.Views
{
	public enum MemoryBoxResult
	{
		Yes,
		YesToAll,
		No,
		NoToAll,
		Cancel
	}
}
