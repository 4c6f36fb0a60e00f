using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Vo.ProjectLibrary;

namespace Torvoza.Galtenix.Gui.ListWindow.Combines_Galtenix
{
	/// <summary>
	/// The ChooseIfcSpaceListWindow list window.
	/// </summary>
	public class ChooseIfcSpaceListWindow : RoomItemListWindow
	{
		/// <summary>
		/// The properties list window
		/// </summary>
		protected IfcPropertiesListFloatWindow oPropertiesWin;

		/// <summary>
		/// Delete the selected item
		/// </summary>
		/// <param name="a">List of arguments</param>
		public override void Delete(params __Usual[] a)
		{
		}

		/// <summary>
		/// Open the selected item
		/// </summary>
		/// <param name="oItem">The item</param>
		public override void DoOpen(DBRecord oItem)
		{
		}

		/// <summary>
		/// Update the room properties window
		/// </summary>
		/// <param name="a">List of arguments</param>
		public override __Usual ListViewSelectionChanged(params __Usual[] a)
		{
			// Ignores selection changes with no space selected, for example when the selection is
			// cleared.
			if (!VulcanRTFuncs.Functions.Empty(GetSelectedIfcSpace()))
			{
				var oIfcSpace = GetSelectedIfcSpace();
				oPropertiesWin.FillByIfcObject(oIfcSpace);
			}

			return __Usual._NIL;
		}
	}
}
