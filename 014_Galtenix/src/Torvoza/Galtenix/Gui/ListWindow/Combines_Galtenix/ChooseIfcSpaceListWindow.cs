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
		/// (oOwner, oProject, oPropertiesWin), as ChooseIfcSpaceDialog makes it: the spaces (the number and name a
		/// space gives as a room), one selectable, whose chosen one fills the dialog's model properties pane.
		/// </summary>
		public ChooseIfcSpaceListWindow(params __Usual[] args)
		{
			this.Owner = args[0];
			this.oProject = (Project)__Usual.ToObject(args[1]);
			this.oPropertiesWin = (IfcPropertiesListFloatWindow)__Usual.ToObject(args[2]);
			ClearColumns();
			AddSimpleColumnCON(Languages.Language.GetLang("LANG_ROOM"), new __Symbol("ROOMFUNCTIONNUMBER"), 10);
			AddSimpleColumnCON(Languages.Language.GetLang("LANG_NAME"), new __Symbol("NAME"), 20);
			BuildListView();
		}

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
