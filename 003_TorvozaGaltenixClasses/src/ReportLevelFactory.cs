/*
 * Creates a new, unsaved ReportLevel as the child of a given parent, with id 0, the parent's ID as
 * ParentID and the localized "new" label as its name.
 */
using Vulcan;
using Vulcan.VO;
using Library;
using Usual = Vulcan.__Usual;

namespace Torvoza.Galtenix.Classes
{
	public class ReportLevelFactory : LevelItemFactory
	{
        public ReportLevelFactory(Project oProject):base (oProject)
		{
		}

        /// <summary>
        /// a[0] is the parent object, read through its ID instance variable, and a[1] is the
        /// project; missing arguments stay as empty Usual values.
        /// </summary>
        public override LevelItem CreateChild(params Usual[] a) 
		{
			LevelItem result;
			Usual oParent = new Usual();
			Usual oProject = new Usual();
			
			if (a != null && a.Length > 0) {
				oParent = a[0];
				if (a.Length > 1) {
					oProject = a[1];
				}
			}

			ReportLevel oLevel = new ReportLevel(0,"",(Project)Usual.ToObject(oProject));
			oLevel.ParentID = (int)VulcanRTFuncs.Functions.IVarGet(Usual.ToObject(oParent),"ID");
			oLevel.Name = Languages.Language.GetLang("LANG_NEW");
			result = oLevel;
			return result;
		}
	}
}
