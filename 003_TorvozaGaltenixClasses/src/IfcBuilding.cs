/*
 * Building node of the spatial structure. It adds nothing to its base except localized texts for
 * its own type and for the type of its children.
 */
using Vulcan;

using Vo.Library;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// Gebäude - IFCType IfcBuilding
    /// </summary>
    public class IfcBuilding : IfcSpatialStructureElement
    {
        public IfcBuilding(int     nID,
             string  cGUID,
             int     nParentID,
             string  cName,
             string  cDescription,
             string  cLongName,
             Project oProject)
            : base(nID, cGUID, nParentID, cName, cDescription, cLongName, oProject)
        {
        }


        /// <summary>
        /// A non-empty child type lets the container context menu offer a "new" entry naming this
        /// type in lower case.
        /// </summary>
        public override string ChildType
        {
            get { return Language.Language.GetLang("LANG_STOREY"); }
        }

        public override string TypeText
        {
            get { return Language.Language.GetLang("LANG_BUILDING"); }
        }


    }
}
