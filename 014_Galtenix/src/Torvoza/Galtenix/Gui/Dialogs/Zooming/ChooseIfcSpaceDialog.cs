using Vo.ProjectLibrary;
using Vulcan;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Gui.ListWindow.Combines_Galtenix;
using ChooseIfcSpaceListWindow = Torvoza.Galtenix.Gui.ListWindow.Combines_Galtenix.ChooseIfcSpaceListWindow;

namespace Torvoza.Galtenix.Gui.Dialogs.Zooming
{
	/// <summary>
	/// Dialog for choosing one space from a list; the result is read through SelectedItem after it
	/// closes.
	/// </summary>
	public class ChooseIfcSpaceDialog : Vo.Library.ResizableDialog
	{
		/// <summary>
		/// VO's Init(oOwner, oProject), as RoomItemListWindow.IfcAssignRoomToSpace makes it: the spaces it is given
		/// (Items, OK), beside the chosen space's model properties, over OK (default) and Cancel.
		/// </summary>
		public ChooseIfcSpaceDialog(params Vulcan.__Usual[] args) : base(args)
		{
			Project oProject = (Project)__Usual.ToObject(args[1]);
			Caption = Language.Language.GetLang("LANG_IFC_SPACES");
			Size = new Vulcan.VO.Dimension(700, 450);
			oIfcPropertiesWindow = new IfcPropertiesListFloatWindow(this, __Usual.op_Implicit(oProject));
			oIfcPropertiesWindow.Origin = new Vulcan.VO.Point(440, 10);
			oIfcPropertiesWindow.Size = new Vulcan.VO.Dimension(240, 360);
			oIfcPropertiesWindow.Show();
			oList = new ChooseIfcSpaceListWindow(this, __Usual.op_Implicit(oProject), __Usual.op_Implicit(oIfcPropertiesWindow));
			oList.Origin = new Vulcan.VO.Point(10, 10);
			oList.Size = new Vulcan.VO.Dimension(420, 360);
			oList.Show();
			Vulcan.VO.PushButton oOkButton = new Vulcan.VO.PushButton(this, 1, new Vulcan.VO.Point(510, 385), new Vulcan.VO.Dimension(80, 24));
			oOkButton.HyperLabel = new Vulcan.VO.HyperLabel(new __Symbol("OK"), Language.Language.GetLang("LANG_OK"));
			oOkButton.Show();
			Vulcan.VO.PushButton oCancelButton = new Vulcan.VO.PushButton(this, 2, new Vulcan.VO.Point(600, 385), new Vulcan.VO.Dimension(80, 24));
			oCancelButton.HyperLabel = new Vulcan.VO.HyperLabel(new __Symbol("CANCEL"), Language.Language.GetLang("LANG_CANCEL"));
			oCancelButton.Show();
		}

		/// <summary>
		/// The ifc properties list window
		/// </summary>
		protected IfcPropertiesListFloatWindow oIfcPropertiesWindow;

		/// <summary>
		/// The item
		/// </summary>
		protected DBRecord oSelected;

		/// <summary>
		/// The list window
		/// </summary>
		protected ChooseIfcSpaceListWindow oList;

		/// <summary>
		/// Cancel the dialog
		/// </summary>
		/// <param name="a">List of arguments</param>
		public virtual void Cancel(params __Usual[] a)
		{
			// A result of 0 means nothing was chosen.
			EndDialog(0);
		}

		/// <summary>
		/// Confirm the dialog
		/// </summary>
		/// <param name="a">List of arguments</param>
		public virtual void OK(params __Usual[] a)
		{
			// The selection is stored before the dialog closes, so SelectedItem still returns it
			// afterwards.
			oSelected = oList.GetSelectedDBRecord();
			if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oSelected)))
			{
				EndDialog(1);
				return;
			}

			// With nothing selected the user is asked whether to abort; answering no keeps the
			// dialog open.
			if (global::Library.Functions.YesNoBox(
				Language.Language.GetLang("LANG_CONFIRM_CONTINUE"),
				Language.Language.GetLang("LANG_NO_ITEMS_SELECTED_DO_YOU_WANT_TO_ABORT"),
				this)
			)
			{
				EndDialog(0);
			}
		}

		/// <summary>
		/// Set the items
		/// </summary>
		public virtual __Array Items
		{
			set
			{
				// The items are handed straight to the inner list; this property has no getter.
				oList.Items = value;
			}
		}

		/// <summary>
		/// Get the selected item
		/// </summary>
		public virtual DBRecord SelectedItem
		{
			get
			{
				return oSelected;
			}
		}
	}
}
