/*
 * Closes the dialog with result 0 and leaves the stored values untouched, so Values keeps
 * returning whatever it held before.
 */
using Vulcan;
using Vulcan.VO;
using static VulcanVOWin32APILibrary.Functions;
using Vo.Library;
using Languages;
namespace Vo.ProjectLibrary
{
	#pragma warning disable 219
	
	#region defines
	
	#endregion

	#region Structures
	
	#endregion

	public partial class DynamicGUIDialog
	{
		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public virtual Vulcan.__Usual CancelButton(params Vulcan.__Usual[] a)
		{
			Vulcan.__Usual result = Vulcan.__Usual._NIL;
			EndDialog(new Vulcan.__Usual[]{ 0 });
			return result;
		}

	}
}
