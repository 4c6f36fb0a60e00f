/*
 * Shows the level-item tree in a choose dialog's tab and passes the selected item to that dialog
 * when the user presses Enter or double-clicks, both of which run Add.
 */
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using System.Windows.Forms;

using TreeViewItem = System.Windows.Controls.TreeViewItem;
using MouseEvents = System.Windows.Input.MouseButtonEventArgs;
using TreeView = Vulcan.VO.TreeView;
using TextControl = Vulcan.VO.TextControl;

namespace Vo.ProjectLibrary
{
    public class DBItemChooseTreeWindow : PartialLevelItemTreeWindow
    {
        /// <summary>
        /// VO's Init(oOwner, oProject, ...) as the choose dialogs make their CHOOSE tab: the choose dialog (its owner)
        /// that Add, Enter and a double-click hand the selected level item to.
        /// </summary>
        public DBItemChooseTreeWindow(params Vulcan.__Usual[] args) : base(args)
        {
            // If the first argument is missing or of another type, the field stays null.
            oChooseDialog = args.Length > 0 ? __Usual.ToObject(args[0]) as DBItemChooseDialog : null;
        }

        protected DBItemChooseDialog oChooseDialog;

        public virtual void Add()
        {
            // The selected value is cast to LevelItem, so the selection must hold a level item for
            // the cast to succeed.
            oChooseDialog.Add((Torvoza.Galtenix.Classes.LevelItem)__Usual.ToObject(GetSelectedValue()));
        }



        #region Message handling

        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oTreeViewKeyEvent" })]
        public virtual __Usual OnReturnKeyDown(params __Usual[] a)
        {
            __Usual RetCode = __Usual._NIL;
            __Usual oTreeViewKeyEvent = a != null && a.Length > 0 ? a[0] : __Usual._NIL;
            // Enter adds the selected item without using the key event, and NIL is returned.
            Add();
            RetCode = __Usual._NIL;
            return RetCode;
        }
        #endregion
        #region Message handling

        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oTreeViewMouseEvent" })]
        public override __Usual TreeViewMouseButtonDoubleClick(params __Usual[] a)
        {
            __Usual RetCode = __Usual._NIL;
            __Usual oTreeViewMouseEvent = a != null && a.Length > 0 ? a[0] : __Usual._NIL;
            // Overrides the base double-click handling without calling it, so a double-click only
            // hands the selection to Add.
            Add();
            RetCode = __Usual._NIL;
            return RetCode;
        }
        #endregion
    }

}
