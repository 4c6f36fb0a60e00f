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
	/// <summary>
	/// Fills the list from DoSearch; focus and the default button move to the list only when there
	/// are hits, otherwise the search field keeps them.
	/// </summary>
	public virtual void Search(params __Usual[] args) { 
		ShowWaitCursor();
		__Array aItems=DoSearch();
		oListWin.Items=aItems;
		if (ALen(aItems)!=0)
		{
			oListWin.SetFocus();
			DialogWindow_ChangeDefaultPB(this,1);
		}
		ShowNormalCursor();
		return;
	}
	/// <summary>
	/// Base version returns an empty array; subclasses supply the actual query.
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
			if (value)
			{
				oListWin.EnableCheckBoxes();
			}
			return;
		}
	}
	/// <summary>
	/// Selection source order: checkboxes win over multiple select, which wins over single select.
	/// A single empty record yields an empty array.
	/// </summary>
	public virtual void Ok(params __Usual[] args) { 
		lOkSuccess=false;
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
			this.EndDialog(0);
		}
		return;
	}
	/// <summary>
	/// Returns the array captured by the last Ok; before any Ok it holds whatever aSelected was
	/// initialised to.
	/// </summary>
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
