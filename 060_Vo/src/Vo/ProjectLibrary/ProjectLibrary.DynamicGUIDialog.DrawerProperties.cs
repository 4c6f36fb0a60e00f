/*
 * Write-only property that forwards the value straight to the current drawer, so it needs the
 * drawer set by the constructor.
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
		public virtual DrawerProperties DrawerProperties
		{
			set
			{
				oDrawer.DrawerProperties = value;
			}
			// No get nessesary
		}
	}
}
