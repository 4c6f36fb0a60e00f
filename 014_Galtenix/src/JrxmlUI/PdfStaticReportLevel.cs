/*
 * A built-in report level like its StaticReportLevel base that also keeps the project passed in
 * and supplies a context menu with one entry.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Vulcan;

namespace JrxmlUI
{
    public class PdfStaticReportLevel : StaticReportLevel
    {
        public PdfStaticReportLevel(string cName, string cDesc, string cStrId, Project oProject)
            : base(cName, cDesc, cStrId)
        {
            this.oProject = oProject;
        }

        /// <summary>
        /// The list holds one three-element entry: id 1365, the localized LANG_NEW caption and a
        /// true flag.
        /// </summary>
        public override __Array ContextMenuAIDs
        {
            get
            {
                __Array result = new __Array(new __Usual[1]
                {
                    new __Array(new __Usual[3]
                    {
                        1365,
                        (__Usual)Language.GetLang("LANG_NEW"),
                        true
                    })
                });
                return result;
            }
        }
    }
}
