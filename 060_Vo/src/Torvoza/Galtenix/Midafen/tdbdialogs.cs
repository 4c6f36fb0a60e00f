/*
 * Opens two modal pickers for a project and turns their outcome into a plain value: a field cache
 * or null, and a component classification or an empty string. Only a Result of 1 counts as a
 * confirmed choice.
 */
using Domain.DynGui;

using Vulcan;

using RT = VulcanRTFuncs.Functions;

namespace Torvoza.Galtenix.Midafen
{
	public class TdbDialogs
	{
		public static FieldCache ShowSelectFieldCacheDialog(Torvoza.Galtenix.Classes.Project oProject)
		{
			Vo.ProjectLibrary.TdbFieldTreeSelectorDialog oSelectFieldDialog = new Vo.ProjectLibrary.TdbFieldTreeSelectorDialog(oProject.ShellWindow, oProject, null, "component", "");

			oSelectFieldDialog.Show(3);
			// A Result of 1 is not enough on its own: a field cache must also be set, or null
			// comes back.
			if (oSelectFieldDialog.Result == 1 && oSelectFieldDialog.SelectedFieldCache != null)
			{
				return oSelectFieldDialog.SelectedFieldCache;
			}
			else
			{
				return null;
			}
		}

		public static string ShowTypeDialog(Torvoza.Galtenix.Classes.Project oProject, Torvoza.Galtenix.Classes.TdbSystem oSystem)
		{
			TdbChooseComponentTypeDialog oDialog = new TdbChooseComponentTypeDialog(new __Usual(oProject.ShellWindow), new __Usual(oProject), new __Usual(oSystem));
			Torvoza.Galtenix.Classes.TdbComponentClassificationRecord oItem;
			__Array aItems;
			string cType = "";

			oDialog.Show(3);

			if (oDialog.Result == 1)
			{
				aItems = oDialog.SelectedItems;
				// When several records are selected, only the first one's classification is
				// returned.
				if (RT.ALen(aItems) != 0)
				{
					oItem = (Torvoza.Galtenix.Classes.TdbComponentClassificationRecord)__Usual.ToObject(aItems.__GetElement(0));
					cType = oItem.Classification;
				}
			}

			return cType;
		}
	}
}
