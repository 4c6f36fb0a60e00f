/*
 * Wraps an ExportConfiguration as a report tree level, so an Excel export can be shown, copied,
 * saved and removed; editing rights and storage go through the configuration. One constructor
 * adopts a stored configuration under a given id as a project-level export. The other creates a
 * new configuration for a project and export type with id 0 as a static-level export. Save and
 * Remove first act on the configuration and only then update the level's own state.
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
    public class ExcelExport : ReportLevel
    {
        public ExcelExport(int nID, ExportConfiguration oConfig) : base(nID, oConfig.Name, oConfig.Project)
        {
            this.oConfig = oConfig;
            this.cParentStrId = "PROJECT_EXCEL_EXPORT_LEVEL";
        }

        public ExcelExport(Project oProject, string cName, ExportType oExportType) : base(0, cName, oProject)
        {
            this.oConfig = new ExportConfiguration(oProject, true, oExportType);
            this.oConfig.Name = cName;
            this.cParentStrId = "STATIC_EXCEL_EXPORT_LEVEL";
        }

        /// <summary>
        /// A copy gets a duplicated configuration and id 0 and goes through the first constructor,
        /// so it is tagged as a project-level export even when copied from a static one.
        /// </summary>
        public virtual ExcelExport CreateCopy()
        {
            ExcelExport oClone = null;
            oClone = new ExcelExport(0, this.oConfig.CreateCopy());
            return oClone;
        }

        public virtual ExportConfiguration ExportConfiguration
        {
            get
            {
                return this.oConfig;
            }
        }

        public override __Array ContextMenuAIDs
        {
            get
            {
                __Array aRet;
                // Editable exports offer a single Delete entry with action id 0x556; non-editable
                // ones return null.
                aRet = (__Array) ((!this.Editable) ? null : new __Array(new __Usual[] { new __Array(new __Usual[] { 0x556, Languages.Language.GetLang("LANG_DELETE"), true }) }));
                return aRet;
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
                return this.oConfig.Editable;
            }
        }

        /// <summary>
        /// Built-in levels are never saved. Otherwise a failed configuration save returns false and
        /// leaves the flags untouched, while a successful one clears at most one flag, checking
        /// new, then deleted, then changed.
        /// </summary>
        public override bool Save()
        {
            bool lRet;
            if (this.lBuiltIn)
            {
                lRet = false;
            }
            else
            {
                bool lOK = this.oConfig.Save();
                if (!lOK)
                {
                    lRet = false;
                }
                else
                {
                    if (this.lNew)
                    {
                        this.lNew = false;
                    }
                    else if (this.lDeleted)
                    {
                    }
                    else if (this.lHasChanged)
                    {
                        this.lHasChanged = false;
                    }
                    lRet = lOK;
                }
            }
            return lRet;
        }

        public override int TreeImageIndex
        {
            get
            {
                return 5;
            }
        }

        /// <summary>
        /// The configuration is deleted before the base removal runs, and the result is whatever
        /// base.Remove returns.
        /// </summary>
        public override bool Remove()
        {
            this.oConfig.Delete();
            return base.Remove();
        }

        private ExportConfiguration oConfig;
    }
}
