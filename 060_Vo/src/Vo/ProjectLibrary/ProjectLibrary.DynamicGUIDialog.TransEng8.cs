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
		public override void SetReadOnly(bool l)
		{
			// Takes effect only when DrawControls runs, which applies it to each element and
			// disables OK.
			lReadOnly = l;
		}

	}
}
