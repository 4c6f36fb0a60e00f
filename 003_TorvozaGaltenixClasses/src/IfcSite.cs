/*
 * IfcSite is a spatial structure element that differs from its base only in text. It names itself
 * with the LANG_SITE entry and its children with LANG_BUILDING, one level below IfcProject, which
 * calls its children sites.
 */
using Library;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
namespace Torvoza.Galtenix.Classes
{
    using Vulcan;

    public class IfcSite : IfcSpatialStructureElement
    {
        public override string ChildType
        {
            get
            {
                string result = Language.Language.GetLang("LANG_BUILDING");
                 
                return result;
            }
        }

        public IfcSite(int nID, string cGUID, int nParentID, string cName, string cDescription, string cLongName, Project oProject) 
            : base(nID, cGUID, nParentID, cName, cDescription, cLongName, oProject)
        {

        }

        public override string TypeText
        {
            get
            {
                string result = Language.Language.GetLang("LANG_SITE");
                 
                return result;
            }
        }
    }
}
