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
        public DBRecordListColumnEditor(params Vulcan.__Usual[] args) : base(args) { }

        protected DBRecordListColumnEditorListWin oListWin;
        protected Project oProject;
        protected bool lHasMandatoryColumns;

        [ClipperCallingConvention(new string[] { })]
        public virtual void Cancel(params __Usual[] aArgs)
        {
            EndDialog((__Usual)0);
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void RestoreDefault(params __Usual[] aArgs)
        {
            DBRecordListColumn oCol;
            __Array aColumns = oListWin.Items;
            uint nCount = VulcanRTFuncs.Functions.ALen(aColumns);
            // The loop counts from 1 while the array index is i - 1.
            for (uint i = 1; i <= nCount; i++)
            {
                oCol = (DBRecordListColumn)__Usual.ToObject(aColumns.__GetElement((int)i - 1));
                oCol.RestoreDefaultSettings();
            }
            EndDialog((__Usual)2);
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void Ok(params __Usual[] aArgs)
        {
            DBRecordListColumn oCol;
            bool lShowOneCol;
            // Without mandatory columns, at least one column must be ticked, or the list would
            // show none; the dialog stays open with an error.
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
                        break;
                    }
                }
                if (!lShowOneCol)
                {
                    global::Library.Functions.ErrorMsgBox(Language.GetLang("LANG_ERROR"), Language.GetLang("LANG_ERROR_MUST_CHOOSE_AT_LEAST_ONE_COLUMN"), this);
                    return;
                }
            }
            EndDialog((__Usual)1);
        }
    }
}
