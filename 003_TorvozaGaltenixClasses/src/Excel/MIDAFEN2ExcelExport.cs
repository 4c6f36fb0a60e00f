using Library;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using VulcanRTFuncs;

namespace Torvoza.Galtenix.Classes.Excel
{
    [StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
    public class MIDAFEN2ExcelExport : ExcelExport
    {
        public MIDAFEN2ExcelExport(int nID, ExportConfiguration oConfig) : base(nID, oConfig)
        {
            this.nExportId = nID;
            this.cParentStrId = "PROJECT_EXCEL_EXPORT_LEVEL";
        }

        public override ExcelExport CreateCopy()
        {
            // Always returns null, so callers of CreateCopy must handle a missing copy.
            ExcelExport oClone = null;
            return oClone;
        }

        public virtual int ExportId
        {
            get
            {
                return this.nExportId;
            }
        }

        public override __Array ContextMenuAIDs
        {
            get
            {
                __Array aRet = null;
                return aRet;
            }
        }

        public override string TypeText
        {
            get
            {
                string cText = Languages.Language.GetLang("LANG_EXCEL_EXPORT");
                return cText;
            }
        }

        public override bool Editable
        {
            get
            {
                bool lRet = false;
                return lRet;
            }
        }

        public override bool Save()
        {
            bool lRet = false;
            return lRet;
        }

        public override int TreeImageIndex
        {
            get
            {
                int nImage = 5;
                return nImage;
            }
        }

        public override bool Remove()
        {
            // Reports failure without touching the configuration or calling the base removal, so
            // the node stays in the tree.
            bool lRet = false;
            return lRet;
        }

        private int nExportId;
    }
}
