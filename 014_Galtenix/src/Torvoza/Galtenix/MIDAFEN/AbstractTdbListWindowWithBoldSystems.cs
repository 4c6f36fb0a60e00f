/*
 * Extends the list window with a protected bold font field and a virtual method that returns the
 * database record behind a list view item.
 */
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Language;
namespace Torvoza.Galtenix.MIDAFEN {
	public class AbstractTdbListWindowWithBoldSystems : AbstractTdbListWindow {

		protected Vulcan.VO.Font ptrFontBold;

		#region Access/Assign
		public virtual DBRecord __GetTdbItem(Vulcan.VO.ListViewItem oLVI) {
			DBRecord oTdb;
			oTdb = GetDBRecord(oLVI);
			return oTdb;
		}
		#endregion
	}
}
