/*
 * A dialog that lets the user choose which columns a record list shows. The constructor notes
 * whether any column is both shown and not editable. It hands the columns to a
 * DBRecordListColumnEditorListWin and adds three push buttons whose name symbols OK, CANCEL and
 * RESTOREDEFAULT match the methods Ok, Cancel and RestoreDefault. Each of those methods ends the
 * dialog with its own code. RestoreDefault first resets every column to its defaults.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Languages;
using Vo.Library;
using Torvoza.Galtenix.Classes;

namespace Vo.ProjectLibrary
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class DBRecordListColumnEditor : ResizableDialog
    {
        /// <summary>
        /// (oOwner, oProject, aColumns): the list window's columns, each row checked while the
        /// column is shown, with OK (1), Cancel (0) and Default (2) closing the dialog.
        /// </summary>
        public DBRecordListColumnEditor(params Vulcan.__Usual[] args) : base(args.Length > 0 ? args[0] : __Usual._NIL)
        {
            // Missing arguments fall back to an empty column array and a null project.
            __Array aColumns = args.Length > 2 ? (__Array)args[2] : new __Array();
            oProject = args.Length > 1 ? (Project)__Usual.ToObject(args[1]) : null;
            Caption = Language.GetLang("LANG_COLUMNS");
            Size = new __Usual((object)new Dimension(320, 420));
            // Columns that are always shown (not editable) keep the list from ever being empty.
            foreach (__Usual uCol in aColumns)
            {
                DBRecordListColumn oCol = (DBRecordListColumn)__Usual.ToObject(uCol);
                // The flag is set once here from the opening state and never cleared, so Ok skips
                // its own check whenever such a column was shown when the dialog opened.
                if (oCol.ShowCol && !oCol.CanBeEdited)
                {
                    lHasMandatoryColumns = true;
                }
            }
            // Ok and RestoreDefault later read the columns back from this list window's Items.
            oListWin = new DBRecordListColumnEditorListWin(this, aColumns);
            int nX = 10;
            // Each pair holds the button's name symbol and its language key. Buttons are 90 wide
            // and start 100 apart from x 10, so OK, Cancel and Default sit at 10, 110 and 210.
            foreach (string[] aButton in new[] { new[] { "OK", "LANG_OK" }, new[] { "CANCEL", "LANG_CANCEL" }, new[] { "RESTOREDEFAULT", "LANG_DEFAULT" } })
            {
                var oButton = new PushButton(this, -1, new Point(nX, 10), new Dimension(90, 24));
                oButton.HyperLabel = new HyperLabel(new __Symbol(aButton[0]), Language.GetLang(aButton[1]), "", "");
                oButton.Show();
                nX += 100;
            }
        }

        protected DBRecordListColumnEditorListWin oListWin;
        protected Project oProject;
        protected bool lHasMandatoryColumns;

        [ClipperCallingConvention(new string[] { })]
        public virtual void Cancel(params __Usual[] aArgs)
        {
            // Ends with code 0 without touching any column.
            EndDialog((__Usual)0);
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void RestoreDefault(params __Usual[] aArgs)
        {
            DBRecordListColumn oCol;
            // The loop counts from 1, as the runtime's ALen does, and __GetElement takes the
            // zero-based index i - 1.
            __Array aColumns = oListWin.Items;
            uint nCount = VulcanRTFuncs.Functions.ALen(aColumns);
            for (uint i = 1; i <= nCount; i++)
            {
                oCol = (DBRecordListColumn)__Usual.ToObject(aColumns.__GetElement((int)i - 1));
                oCol.RestoreDefaultSettings();
            }
            // Code 2 follows the reset, so the caller can tell defaults were restored rather than
            // an edited choice accepted.
            EndDialog((__Usual)2);
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void Ok(params __Usual[] aArgs)
        {
            DBRecordListColumn oCol;
            bool lShowOneCol;
            // Without a mandatory column, at least one column must be ticked; with one, the list
            // can never be empty and the scan is skipped.
            if (!lHasMandatoryColumns)
            {
                lShowOneCol = false;
                __Array aColumns = oListWin.Items;
                uint nCount = VulcanRTFuncs.Functions.ALen(aColumns);
                for (uint i = 1; i <= nCount; i++)
                {
                    oCol = (DBRecordListColumn)__Usual.ToObject(aColumns.__GetElement((int)i - 1));
                    if (oCol.ShowCol)
                    {
                        lShowOneCol = true;
                        // One shown column is enough, so the scan stops at the first.
                        break;
                    }
                }
                if (!lShowOneCol)
                {
                    global::Library.Functions.ErrorMsgBox(Language.GetLang("LANG_ERROR"), Language.GetLang("LANG_ERROR_MUST_CHOOSE_AT_LEAST_ONE_COLUMN"), this);
                    // Returning here keeps the dialog open so the user can tick a column.
                    return;
                }
            }
            // Code 1 means the current ShowCol settings were accepted.
            EndDialog((__Usual)1);
        }
    }
}
