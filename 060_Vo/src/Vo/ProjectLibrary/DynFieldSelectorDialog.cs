/*
 * Base for modal dialogs in which a subclass-supplied tree selection window lets the user pick
 * fields above OK and Cancel buttons. The constructor builds that window through the abstract
 * factory. Ok collects the chosen items into an array, which SelectedFields then exposes to the
 * caller after the dialog ends.
 */
using Languages;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

using Torvoza.Galtenix.Classes;
using Library;
using Vo.Library;

namespace Vo.ProjectLibrary
{
	public abstract class DynFieldSelectorDialog : ResizableDialog
	{
		public DynFieldSelectorDialog(params Vulcan.__Usual[] args) : base(args) { }

		/// <summary>
		/// VO's Init as the subclasses call it: the subclass's selection window (CreateSelectionWindow)
		/// above the OK/Cancel buttons (Ok, Cancel).
		/// </summary>
		public DynFieldSelectorDialog(Window oOwner, Project oProject) : base(__Usual.op_Implicit(oOwner), __Usual._NIL, true)
		{
			// Assigned before CreateSelectionWindow is called, so an override can already use the
			// project.
			this.oProject = oProject;
			this.Size = new Dimension(720, 480);
			this.oFieldDialog = this.CreateSelectionWindow();
			this.oFieldDialog.Origin = new Point(0, 40);
			this.oFieldDialog.Show();
			new OKCancelButtonDrawer(this);
		}

						  
		protected Project oProject;

		protected DynamicGUIElemsTreeSelectionWindow oFieldDialog;

		protected __Array aSelectedFields;

		protected abstract DynamicGUIElemsTreeSelectionWindow CreateSelectionWindow();

		[ClipperCallingConvention(new string[0] {})]
		public virtual void Ok(params __Usual[] args)
		{
			// A fresh empty array is made on each press and filled in place by GetSelectedFields;
			// before the first Ok, the field stays unassigned.
			aSelectedFields = new __Array(new __Usual[0] {});
			this.oFieldDialog.GetSelectedFields(this.aSelectedFields, (TreeViewItem) null);
			// Any selection closes the dialog with result 1. With no selection, a yes answer
			// closes it with 0 and a no answer leaves it open.
			if (VulcanRTFuncs.Functions.ALen(aSelectedFields) != 0U)
				this.EndDialog(1);
			else if (global::Library.Functions.YesNoBox(Language.GetLang("LANG_CONFIRM_CONTINUE"), Language.GetLang("LANG_NO_ITEMS_SELECTED_DO_YOU_WANT_TO_ABORT"), (Window) this))
				this.EndDialog(0);
		}

		[ClipperCallingConvention(new string[0] {})]
		public virtual void Cancel(params __Usual[] args)
		{
			this.EndDialog(0);
		}              

		public virtual __Array SelectedFields
		{
			get
			{
				return aSelectedFields;
			}
		}
	}
}
