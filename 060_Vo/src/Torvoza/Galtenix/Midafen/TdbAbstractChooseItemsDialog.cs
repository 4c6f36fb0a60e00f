/*
 * Base modal chooser: the constructor builds a record list with OK and Cancel buttons, Search asks
 * the virtual DoSearch for records and puts them in the list, and Ok gathers the user's choice
 * into aSelected, which SelectedItems hands back once the dialog has closed. How Ok reads that
 * choice depends on the flags set through UseCheckBoxes and UseMultipleSelect, and both setters
 * act at once on the list the constructor created. Subclasses replace _CreateListWindow to change
 * the list and DoSearch to supply the results.
 */
using System.Runtime.InteropServices;using Vulcan;
using Vulcan.VO;
using Vo.Library;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;
using static global::Library.Functions;
using static VulcanRTFuncs.Functions;

namespace Torvoza.Galtenix.Midafen
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class TdbAbstractChooseItemsDialog : ResizableDialog
	{
		/// <summary>
		/// VO's Init(oOwner, oProject) as the TDB choosers make it: a modal dialog, its result list (Search fills
		/// it through DoSearch, Ok reads its selection or ticks) over the OK (1) and Cancel (2) buttons; the
		/// subclass draws its search fields and search button (100) above the list.
		/// </summary>
		public TdbAbstractChooseItemsDialog(params Vulcan.__Usual[] args) : base(args[0], __Usual._NIL, true)
		{
			// oProject must be set before _CreateListWindow runs, because both the base list
			// builder and the override pass it to the list window.
			oProject = (Project)__Usual.ToObject(args[1]);
			// Starts empty, so SelectedItems returns an empty array when the dialog is cancelled.
			aSelected = new __Array();
			Size = new Dimension(650, 500);
			// This virtual call runs an override before the subclass constructor body, so the
			// override can rely only on fields set above, such as oProject.
			oListWin = _CreateListWindow();
			oListWin.Origin = new Point(5, 40);
			oListWin.Size = new Dimension(640, 420);
			oListWin.OwnerAlignment = 10;
			oListWin.Show();
			oOKButton = new PushButton(this, 1, new Point(460, 9), new Dimension(80, 20), "", 65537);
			oOKButton.HyperLabel = new HyperLabel(new __Symbol("OK"), Languages.Language.GetLang("LANG_OK"));
			PushButton oCancelButton = new PushButton(this, 2, new Point(550, 9), new Dimension(80, 20), "", 65536);
			oCancelButton.HyperLabel = new HyperLabel(new __Symbol("CANCEL"), Languages.Language.GetLang("LANG_CANCEL"));
		}

		/// <summary>
		/// The result list: the TDB list's columns for systems and components; the type and standard-component
		/// choosers give their own list.
		/// </summary>
		protected virtual DBRecordListWindow2 _CreateListWindow()
		{
			DBRecordListWindow2 oList = new DBRecordListWindow2(this, __Usual.op_Implicit(oProject));
			DBRecordListWindowProperties oProperties = new DBRecordListWindowProperties();
			// The saved column layout is keyed by the concrete class name, so each chooser
			// subclass keeps its own columns.
			oProperties.cUniqueSavedListColumnsKey = AsString(ClassName(this));
			oList.SetProperties(oProperties);
			oList.AddColumns(((TdbManager)oProject.TdbManager).DbRecordColumns(new __Array()));
			oList.BuildListView();
			return oList;
		}

	protected PushButton oOKButton;

	protected Project oProject;
	protected DBRecordListWindow2 oListWin;
	protected PushButton oSearchPB;
	protected __Array aSelected;
	protected bool lUseCheckboxes;
	protected bool lUseMultipleSelect;
	protected bool lOkSuccess;
	public virtual void Cancel(params __Usual[] args) { 
		this.EndDialog(0);
		return;
	}
	public virtual void Search(params __Usual[] args) { 
		ShowWaitCursor();
		// The list is replaced even by an empty result, which clears earlier hits.
		__Array aItems=DoSearch();
		oListWin.Items=aItems;
		if (ALen(aItems)!=0)
		{
			oListWin.SetFocus();
			// With hits, OK (1) becomes the default button so Enter accepts from the focused list;
			// with none, the default button is left as it was.
			DialogWindow_ChangeDefaultPB(this,1);
		}
		ShowNormalCursor();
		return;
	}
	/// <summary>
	/// The base version only logs and returns an empty array, so Search shows nothing unless a
	/// subclass overrides this.
	/// </summary>
	public virtual __Array DoSearch(params __Usual[] args) { 
		__Array aTypes;
		DebugOutput("ERROR: Must be overwritten");
		aTypes=new __Array();
		return aTypes;
	}
	public virtual bool UseCheckBoxes {
		set { 
			lUseCheckboxes=value;
			// Only true turns checkboxes on; false just clears the flag, which makes Ok read the
			// selection instead of the ticks.
			if (value)
			{
				oListWin.EnableCheckBoxes();
			}
			return;
		}
	}
	public virtual void Ok(params __Usual[] args) { 
		lOkSuccess=false;
		// Checkboxes take precedence: with both flags set, the ticked items are returned and the
		// multiple selection is ignored.
		if (lUseCheckboxes==true)
		{
			aSelected=oListWin.ItemsChecked;
		}
		else
		if (lUseMultipleSelect==true)
		{
			aSelected=oListWin.GetSelectedDBRecords();
		}
		else
		{
			DBRecord oRecord=oListWin.GetSelectedDBRecord();
			// In single-selection mode the selected record is wrapped in a one-element array, and
			// no selection gives an empty array.
			aSelected=!Empty(__Usual.op_Implicit(oRecord))?new __Array(new __Usual[] { __Usual.op_Implicit(oRecord) }):new __Array();
		}
		if (ALen(aSelected)!=0)
		{
			lOkSuccess=true;
			this.EndDialog(1);
		}
		else
		if (YesNoBox(Languages.Language.GetLang("LANG_CONFIRM_CONTINUE"),Languages.Language.GetLang("LANG_NO_ITEMS_SELECTED_DO_YOU_WANT_TO_ABORT"),this))
		{
			// Yes to the abort question closes with result 0 and an empty aSelected; No leaves the
			// dialog open for another choice.
			this.EndDialog(0);
		}
		return;
	}
	public override __Array SelectedItems {
		get { 
			__Array cRet=aSelected;
			return cRet;
		}
	}
	public virtual bool UseMultipleSelect {
		set { 
			lUseMultipleSelect=value;
			oListWin.MultipleSelect=lUseMultipleSelect;
			return;
		}
	}

}
}
