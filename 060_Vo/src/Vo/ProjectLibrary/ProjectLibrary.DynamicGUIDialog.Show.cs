/*
 * Draws the controls on the first call only, guarded by lControlsDrawn. It then shows the dialog
 * through the base class, using show state 3 when the value passed is missing or empty.
 */
using Vulcan;
using Vulcan.VO;
using static VulcanVOWin32APILibrary.Functions;
using Vo.Library;
using Languages;
using Functions = VulcanRTFuncs.Functions;
namespace Vo.ProjectLibrary
{
	#pragma warning disable 219
	
	#region defines
	
	#endregion

	#region Structures
	
	#endregion

	public partial class DynamicGUIDialog
	{
		[Vulcan.Internal.ClipperCallingConvention(new string[] { "kShowState" })]
		public override Vulcan.__Usual Show(params Vulcan.__Usual[] a)
		{
			Vulcan.__Usual result = Vulcan.__Usual._NIL,kShowState  = (a != null && a.Length>0) ? a[0] : Vulcan.__Usual._NIL;
			if (lControlsDrawn == false)
			{
				DrawControls();
			}
			if (Functions.Empty(kShowState))
			{
				kShowState = 3;
			}
			result = base.Show(new Vulcan.__Usual[]{ kShowState});
			return result;
		}
	}
}
