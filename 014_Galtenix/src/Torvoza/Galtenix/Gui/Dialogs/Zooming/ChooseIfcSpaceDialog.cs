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
		public ChooseIfcSpaceDialog(params Vulcan.__Usual[] args) : base(args) { }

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
