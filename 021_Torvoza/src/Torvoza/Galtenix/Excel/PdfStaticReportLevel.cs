/*
 * Creates a static report level that also keeps a project and offers one context-menu entry. The
 * constructor gives the name, description and string id to the base, then stores the project in
 * the inherited oProject field.
 */
using Torvoza.Galtenix.Classes;
using Languages;
using Torvoza.Galtenix.Dialog.Main;
using Vulcan.VO;

namespace Torvoza.Galtenix.Excel
{
    using Language = Languages.Language;
    public class PdfStaticReportLevel : StaticReportLevel
    {
        #region Constructor
        public PdfStaticReportLevel(string cName, string cDesc, string cStrId, Project oProject)
            : base(cName, cDesc, cStrId)
        {
            this.oProject = oProject;
        }
        #endregion

        #region Accessors
        public override __Array ContextMenuAIDs
        {
            get
            {
                // Builds a fresh array on every read, holding one row of 1365, the localized
                // LANG_NEW text and true.
                __Array a = new __Array(
                     new __Usual[]{ 
                        new __Array(new __Usual[] {1365, Language.GetLang("LANG_NEW"), true})
                    }
                );
                return a;
            }
        }
        #endregion
    }

}
