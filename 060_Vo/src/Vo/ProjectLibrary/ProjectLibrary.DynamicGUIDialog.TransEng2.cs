using Vulcan;
using Vulcan.IO;
using Vulcan.Data;
using Vulcan.Sdk;
using Vulcan.VO;
using Vulcan.VOWin32API;
using Vulcan.VOWin32API.Constants;
using static Vulcan.VOWin32API.Functions;
using Vo.Library;
using Vo.ProjectLibrary.Languages;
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
		public override Vulcan.__Usual CancelButton(params Vulcan.__Usual[] a)
		{
			// Closes the dialog with result 0, leaving Values as it was.
			Vulcan.__Usual result = Vulcan.__Usual._NIL;
			EndDialog(new Vulcan.__Usual[]{ 0 });
			return result;
		}

	}
}
