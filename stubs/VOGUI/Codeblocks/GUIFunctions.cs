// Stand-in for the rest of the VO GUI class library's function class (VulcanVOGUIClasses.Functions,
// whose other piece is 064's VulcanRT.VO.General.cs; compiled into 064's project as a partial
// piece): window class registration, the container paint library and the theme API can't be had
// here (no Win32), so these do nothing and report "not themed"; the list view compare routine
// asks the list view's sort method as the tree view one does.
using Vulcan;
using Vulcan.VO;
using Rt = VulcanRTFuncs.Functions;

namespace VulcanVOGUIClasses
{
	public sealed partial class Functions
	{
		public static void __InitFunctionPointer() { }
		public static void __WCRegisterCustomControl() { }
		public static void __WCRegisterMMContWindow() { }
		public static void __WCUnregisterClasses(params __Usual[] args) { }
		internal static bool InitializeCAPaint() => false;
		internal static void __LoadThemeDll() { }
		internal static bool IsAppThemed() => false;
		internal static uint GetThemeAppProperties() => 0u;
		internal static void SetThemeAppProperties(uint dwFlags) { }

		internal static unsafe int ListViewCompareRoutine(int lParam1, int lParam2, int lHandle)
		{
			ListView oListView = (ListView)__WCGetControlByHandle((void*)lHandle);
			if (oListView != null)
			{
				__Symbol symSortRoutine = oListView.__SortRoutineName;
				if (symSortRoutine != new __Symbol((string)null))
				{
					ListViewItem oItem1 = (ListViewItem)__Usual.ToObject(oListView.GetItemAttributes(new __Usual[] { (__Usual)lParam1 }));
					ListViewItem oItem2 = (ListViewItem)__Usual.ToObject(oListView.GetItemAttributes(new __Usual[] { (__Usual)lParam2 }));
					return (int)Rt.Send(new __Usual[] { (__Usual)oListView, (__Usual)symSortRoutine, (__Usual)oItem1, (__Usual)oItem2 });
				}
			}
			return 0;
		}
	}
}
