/*
 * Asks the user whether to save when this resizable user-and-project dialog closes. On a save
 * answer it sends SAVE to each object in aWin and refreshes the notify window; on the third answer
 * it stops the close.
 */
using System.Windows;
using System.Windows.Controls;

using VulcanRTFuncs;

using Torvoza.Galtenix.Classes;

using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using ResizableDialog = Vo.Library.ResizableDialog;
namespace Torvoza.Galtenix {
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
public class UserPropWindow : ResizableDialog
{
	public UserPropWindow(params Vulcan.__Usual[] args) : base(args) { }

public Domain.User oUser;
public Project oProject;
protected __Array aWin;
protected UserAdminWindow oNotifyWindow;
protected MyTabControl oTabBox;
protected PushButton oClosePB;
#region Methods
[ClipperCallingConvention(new string[] { "oE" })]
public override __Usual QueryClose
( params __Usual[] args )
{
 __Usual oE=default(__Usual);
if (args!=null && args.Length>0)
{
oE=args[0];
}
 int dlgResult;
// A result of 1 saves, 3 returns early, and any other result closes without saving.
dlgResult =global::Library.Functions.YesNoCancelBox(Language.Language.GetLang("LANG_SAVE"),Language.Language.GetLang("LANG_CONFIRM_SAVE"),this);
if (dlgResult == 1)
{
{ VulcanRTFuncs.Functions.ASend(aWin,"SAVE");
}
{ oNotifyWindow.FillData();
}
}
else
{
if (dlgResult == 3)
{
// Returns false without reaching the base QueryClose.
return (__Usual) false;
};
}
// Passes oE on, which stays default when no arguments were given.
return base.QueryClose(new __Usual[] { oE });
}

#endregion
}
}
