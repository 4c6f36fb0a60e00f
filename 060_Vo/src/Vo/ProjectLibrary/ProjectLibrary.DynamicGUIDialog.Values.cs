/*
 * Returns the dialog's result array: the array set at construction until OK replaces it with the
 * entered values.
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
		public override Array Values
		{
			get
			{
				Array result;
				result = this.aValues;
				return result;
			}
		}
	}
}
