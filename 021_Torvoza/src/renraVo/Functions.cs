/*
 * Writes a debug line for a VO window and for each of its children, recursing with depth plus one
 * into children that are themselves windows. Each line holds the depth, a handle and the object's
 * string form. A non-window child prints its handle only if it has a Handle method, and XX
 * otherwise.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using Vulcan;
using Vulcan.VO;
namespace renraVo
{
	[CompilerGlobalScope]
	public sealed class Functions
	{
		private Functions()
		{
		}
		
		public static unsafe void DebugAllChildren(Vulcan.VO.Window oWin, int nDepth)
		{
			uint nChild;
			uint nChildCount;
			Library.Functions.DebugOutput(new __Usual[]
			{
				"akl " + VulcanRTFuncs.Functions.AsString((__Usual)nDepth),
				(int)oWin.Handle(new __Usual[0]),
				VulcanRTFuncs.Functions.AsString(oWin)
			});
			__Array aChildren = (__Array)oWin.GetAllChildren(new __Usual[0]);
			nChildCount = VulcanRTFuncs.Functions.ALen(aChildren);
			// The counter runs 1-based, while __GetElement takes a 0-based index, hence nChild - 1
			// on every access.
			for (nChild = 1U; nChild <= nChildCount; nChild++)
			{
				if (VulcanRTFuncs.Functions.IsInstanceOfUsual(aChildren.__GetElement(unchecked((int)nChild) - 1), "WINDOW"))
				{
					checked
					{
						renraVo.Functions.DebugAllChildren((Vulcan.VO.Window)__Usual.ToObject(aChildren.__GetElement(unchecked((int)nChild) - 1)), nDepth + 1);
					}
				}
				else
				{
					Library.Functions.DebugOutput(new __Usual[]
					{
						"akl " + VulcanRTFuncs.Functions.AsString((__Usual)nDepth),
						VulcanRTFuncs.Functions.IsMethod(__Usual.ToObject(aChildren.__GetElement(unchecked((int)nChild) - 1)), "HANDLE") ? VulcanRTFuncs.Functions.AsString((__Usual)(int)VulcanRTFuncs.Functions.__InternalSend(aChildren.__GetElement(unchecked((int)nChild) - 1), "Handle", new __Usual[0])) : "XX",
						VulcanRTFuncs.Functions.AsString(aChildren.__GetElement(unchecked((int)nChild) - 1))
					});
				}
			}
		}
	}
}
