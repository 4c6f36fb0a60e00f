/*
 * Write-only property storing the alignment array that DrawControls passes to the drawer, so it
 * only matters if set before the controls are drawn.
 */
using Vulcan;
using Vulcan.VO;
using static VulcanVOWin32APILibrary.Functions;
using System;
using Vo.Library;
using Languages;
using Array = Vulcan.__Array;
namespace Vo.ProjectLibrary
{
	#pragma warning disable 219
	
	#region defines
	
	#endregion

	#region Structures
	
	#endregion

	public partial class DynamicGUIDialog
	{
		public virtual Array ElementAlignment
		{
			set
			{
				this.aElementAlignment = value;
			}
		}
	}
}
