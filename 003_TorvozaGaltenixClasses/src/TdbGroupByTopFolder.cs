/*
 * A top-level variant of the group folder whose context menu adds action 1305, with a NIL label,
 * after the refresh entry.
 */
using Array = Vulcan.__Array;

namespace Torvoza.Galtenix.Classes
{
	public class TdbGroupByTopFolder : TdbGroupByFolder
	{
		public TdbGroupByTopFolder(int nId, string cName, Project oProject) : base(nId, cName, oProject)
		{
		}


		#region Overridden methods
		public override Array ContextMenuAIDs
		{
			get
			{
				return new Array(new Array(1271, Languages.Language.GetLang("LANG_REFRESH") + " F5", true),
								 new Array(1305, Vulcan.__Usual._NIL, true));
			}
		}
		#endregion
	}
}
