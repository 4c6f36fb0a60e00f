/*
 * IfcProject is a spatial structure element that only supplies localized text: it names itself
 * with the LANG_PROJECT entry and its children with LANG_SITE. All construction arguments are
 * passed unchanged to the base class.
 */
using Library;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
namespace Torvoza.Galtenix.Classes
{
    using Vulcan;

    public class IfcProject : IfcSpatialStructureElement
    {
        public override string ChildType
        {
            get
            {
                string result = Language.Language.GetLang("LANG_SITE");
                 
                return result;
            }
        }

        public IfcProject(int nID, string cGUID, int nParentID, string cName, string cDescription, string cLongName, Project oProject) 
            : base(nID, cGUID, nParentID, cName, cDescription, cLongName, oProject)
        {

        }

        public override string TypeText
        {
            get
            {
                string result = Language.Language.GetLang("LANG_PROJECT");
                 
                return result;
            }
        }
    }
}
