/*
 * A fixed Excel export level built from an existing configuration: it remembers its id as ExportId
 * but cannot be copied, edited, saved or removed, and offers no context menu entries.
 */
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
        /// <summary>
        /// The base constructor already sets the same parent id; the id is kept separately so
        /// ExportId can return it.
        /// </summary>
        public MIDAFEN2ExcelExport(int nID, ExportConfiguration oConfig) : base(nID, oConfig)
        {
            this.nExportId = nID;
            this.cParentStrId = "PROJECT_EXCEL_EXPORT_LEVEL";
        }

        public override ExcelExport CreateCopy()
        {
            return null;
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
                return null;
            }
        }

        public override string TypeText
        {
            get
            {
                return Languages.Language.GetLang("LANG_EXCEL_EXPORT");
            }
        }

        public override bool Editable
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Save here, and Remove below, return false without touching the configuration, so a
        /// stored export of this kind stays as it is.
        /// </summary>
        public override bool Save()
        {
            return false;
        }

        public override int TreeImageIndex
        {
            get
            {
                return 5;
            }
        }

        public override bool Remove()
        {
            return false;
        }

        private int nExportId;
    }
}
