/*
 * Tree window of level items with no menu of its own. When a focus-change event reports GotFocus,
 * it tells its owner by sending CHILDGOTFOCUS with #TREE and the selected level item. It does this
 * only if the owner exists and has that method.
 */
using Torvoza.Galtenix.Classes;
using Vo.ProjectLibrary;
using Vulcan;
using Vulcan.Internal;
using Languages;
using Vulcan.VO;
using Desktop.Common.Dialogs.Legacy;

namespace renraVo
{
    public class ZoneTreeView : LevelItemTreeWindow
    {
      [ClipperCallingConvention("oME")]
      public override __Usual MenuInit( params __Usual[] a)
      {
        return __Usual._NIL;
      }

      [ClipperCallingConvention("oTreeView", "oFocusChangeEvent")]
      public virtual __Usual TreeViewFocusChanged( params __Usual[] a)
      {
        // The event is the second argument. A null or shorter argument array leaves it at the
        // default, which counts as empty and skips notification.
        __Usual oFocusChangeEvent = (a != null && a.Length > 1) ? a[1] : default(__Usual);
        if (!VulcanRTFuncs.Functions.Empty(oFocusChangeEvent) &&
            (bool)VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oFocusChangeEvent), "GotFocus"))
        {
          // Checked with IsMethod first, so owners without CHILDGOTFOCUS are skipped rather than
          // sent an unknown message.
          if (!VulcanRTFuncs.Functions.Empty(this.Owner) &&
              VulcanRTFuncs.Functions.IsMethod(__Usual.ToObject(this.Owner), "CHILDGOTFOCUS"))
            VulcanRTFuncs.Functions.Send(this.Owner, new __Symbol("CHILDGOTFOCUS"), new __Symbol("TREE"), __Usual.op_Implicit(GetSelectedLevelItem()));
        }
        return __Usual._NIL;
      }
    }
}
