// Stand-in for the VO GUI and system class libraries: their function and constant classes that
// the code names (VulcanVOSystemClasses.Functions, VulcanVOGUIClasses.Globals/GUIClasses), and
// the namespaces that its files import.
namespace VulcanVOSystemClasses
{
	public static class Functions { }
}

namespace VulcanVOGUIClasses
{
	public static class Globals
	{
		public const int IDOK = 1;
		public const int IDCANCEL = 2;
	}
	public static class GUIClasses { }
}

namespace Vulcan.VOGUIClasses { public static class BrowseCursors { } }
namespace Vulcan.VO.Helpers { internal static class _Ns { } }
namespace Vulcan.VO.ErrorBuilder { internal static class _Ns { } }
namespace Vulcan.VO.DelegateSupport { internal static class _Ns { } }
namespace Vulcan.VO.BlockTransition { internal static class _Ns { } }
namespace Vulcan.VO.MenuClasses { internal static class _Ns { } }
namespace Vulcan.VO.FormEngine { internal static class _Ns { } }
namespace Vulcan.VO.BrowserClasses { internal static class _Ns { } }
namespace Vulcan.VO.DataBrowserClasses { internal static class _Ns { } }
