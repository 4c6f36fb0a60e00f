/*
 * Reads the current Value of every drawn element, in order, into a new array. That array becomes
 * the dialog's result list, and the dialog closes with result 1. The element list comes from
 * DrawControls, so that must have run first.
 */
using Vulcan;
using Vulcan.VO;
using static VulcanVOWin32APILibrary.Functions;
using System;
using Vo.Library;
using Languages;
using Array = Vulcan.__Array;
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
		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public virtual Vulcan.__Usual OKButton(params Vulcan.__Usual[] a)
		{
			Vulcan.__Usual result = Vulcan.__Usual._NIL;
			uint MaxGUIElementX;
			Array aValues = new Array(new Vulcan.__Usual[]{} );
			uint GUIElementX;
			MaxGUIElementX = Functions.ALen(aGUIElements);
			for(GUIElementX=1;GUIElementX<=MaxGUIElementX;GUIElementX++) 
			{
				var oGUIElement = (GUIElement)Vulcan.__Usual.ToObject(aGUIElements[(int)GUIElementX-1]);
				Functions.AAdd(aValues, oGUIElement.Value);
			}
			this.aValues = aValues;
			EndDialog(new Vulcan.__Usual[]{ 1 });
			return result;
		}
	}
}
