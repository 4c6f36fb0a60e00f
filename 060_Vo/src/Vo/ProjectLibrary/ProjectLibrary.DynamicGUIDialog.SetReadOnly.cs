/*
 * Stores the read-only flag. DrawControls reads it to disable OK and mark elements, so set it
 * before the first Show.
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
		public virtual void SetReadOnly(bool l)
		{
			lReadOnly = l;
		}

	}
}
