/*
 * Shared base for the list panes of a TdbViewWindow. It copies selected records after a rights
 * check and a confirmation, picks row icons by component kind, and forwards selection changes to
 * the owner window. When the user view type changes, it builds a TdbUserViewCacheFilter and hands
 * it to SetDynamicFieldCacheFilter, which rebuilds the dynamic columns. oLastChangedItem keeps the
 * owner from hearing twice about the same single selection.
 */
using System.Runtime.InteropServices;
using Vulcan.Internal;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Vo.Library;
using Vo.ProjectLibrary;
using Languages;
using static VulcanRTFuncs.Functions;
using static VulcanVOWin32APILibrary.Functions;
using static VulcanRTFuncs.Functions;
using static VulcanVOSystemClasses.Functions;
using Vo;
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class AbstractTdbListWindow : DynDbRecordListWindow
{
	/// <summary>
	/// VO's Init(oTdbViewWindow, oProject) as TdbViewWindow makes its list panes: the view window they report to;
	/// the Midafen window cache whose fields a user view adds as columns (UserViewTypeChanged).
	/// </summary>
	public AbstractTdbListWindow(params __Usual[] args) : base(args)
	{
		// A first argument that is not a TdbViewWindow leaves the field null; _Copy checks for
		// that before adding system copies to the view.
		oTdbViewWindow = args.Length > 0 ? __Usual.ToObject(args[0]) as TdbViewWindow : null;
		if (oProject != null)
		{
			oWindowCache = oProject.MidafenWindowCache;
		}
	}

	protected TdbViewWindow oTdbViewWindow;
	protected bool lUserViewFilterOn;
	protected DBRecord oLastChangedItem;
	public virtual void _Copy(__Array aRecords, int nTimes)
	{
		if (Empty(aRecords))
		{
			return;
		}
		// A rights value above 2 ends the copy without asking; at 2 or below the user must
		// confirm, and answering No ends it.
		if (((int)oProject.User.TdbRights > 2 ? true : !Library.Functions.YesNoBox(Language.GetLang("LANG_CONFIRM_CONTINUE"), Language.GetLang("LANG_CONFIRM_COPY_ELEMENTS"), this)))
		{
			return;
		}
		// Each neighbouring pair is compared, so all records must share one class. For A, A, B the
		// second pair differs, so the message shows and nothing at all is copied.
		if (ALen(aRecords) > 1u)
		{
			for (uint nI = 2u; nI <= ALen(aRecords); nI += 1)
			{
				if (ClassName(__Usual.ToObject(aRecords[(int) nI - 2])) != ClassName(__Usual.ToObject(aRecords[(int) nI - 1])))
				{
					Library.Functions.InformationBox(Language.GetLang("LANG_ERROR"), Language.GetLang("LANG_CAN_ONLY_COPY_SAME_TYPE_OF_OBJECTS"), this);
					return;
				}
			}
		}
		Library.Functions.ShowWaitCursor();
		// Every record is copied nTimes. For example, 2 records with nTimes 3 give up to 6 saves.
		// Only copies that are non-empty and saved are added to the list.
		for (uint nT = 1u; nT <= ALen(aRecords); nT += 1)
		{
			DBRecord oRecordToCopyFrom;
			uint i;
			oRecordToCopyFrom = (DBRecord) __Usual.ToObject(aRecords[(int) nT - 1]);
			for (i = 1u; i <= nTimes; i += 1)
			{
				DBRecord oNew;
				oNew = oRecordToCopyFrom.Copy();
				if ((!Empty(__Usual.op_Implicit(oNew)) ? oNew.Save() : false))
				{
					Add(oNew);
					// System copies also go into the view window's level items, so the copy shows
					// up there as well as in this list.
					if ((IsInstanceOf(oNew, "TDBSYSTEM") ? !Empty(__Usual.op_Implicit(oTdbViewWindow)) : false))
					{
						oTdbViewWindow.AddLevelItem((TdbLevelItem) oNew);
					}
				}
			}
		}
		Library.Functions.ShowNormalCursor();
		return;
	}
	public virtual void Clear(params __Usual[] a)
	{
		aItems = new __Array();
		RefreshListView();
		return;
	}
	public override void Copy(params __Usual[] a)
	{
		_Copy(GetSelectedDBRecords(), 1);
		return;
	}
	public override int GetImageIndex(DBRecord oItem)
	{
		// A standard component gets 2, any other component 1, and anything that is not a component
		// 3.
		var nIndex = 0;
		TdbComponent oTdbComponent;
		if (IsInstanceOfUsual(__Usual.op_Implicit(oItem), "TDBCOMPONENT"))
		{
			oTdbComponent = (TdbComponent) oItem;
			if (oTdbComponent.IsStandard)
			{
				nIndex = 2;
			}
			else
			{
				nIndex = 1;
			}
		}
		else
		{
			nIndex = 3;
		}
		return nIndex;
	}
	public override __Usual ListViewSelectionChanged(params __Usual[] a)
	{
		DBRecord oItem;
		// With several rows selected, the owner gets the whole array only if it has the
		// multiple-selection method. Otherwise the code falls through and reports the single
		// selected record.
		if ((oListView.SelectedCount > 1 ? IsMethod(__Usual.ToObject(Owner), "LISTSELECTIONCHANGEDMULTIPLE") : false))
		{
			Library.Functions.ShowWaitCursor();
			Send(Owner, new __Symbol("LISTSELECTIONCHANGEDMULTIPLE"), GetSelectedDBRecords());
			oListView.SetFocus();
			Library.Functions.ShowNormalCursor();
			return __Usual._NIL;
		}
		oItem = GetSelectedDBRecord();
		if ((object) oLastChangedItem == (object) oItem)
		{
			return __Usual._NIL;
		}
		// The owner is told when a non-empty new record is selected or when the list is empty. An
		// empty selection in a non-empty list keeps the old oLastChangedItem and sends nothing.
		if ((!Empty(__Usual.op_Implicit(oItem)) ? (object) oItem != (object) oLastChangedItem : false) || oListView.ItemCount == 0)
		{
			oLastChangedItem = oItem;
			if (IsMethod(__Usual.ToObject(Owner), "LISTSELECTIONCHANGED"))
			{
				Library.Functions.ShowWaitCursor();
				Send(Owner, new __Symbol("LISTSELECTIONCHANGED"), __Usual.op_Implicit(oItem));
				Library.Functions.ShowNormalCursor();
			}
		}
		return __Usual._NIL;
	}
	public virtual void UserViewTypeChanged(string cToType)
	{
		DynamicCacheFilter oFilter;
		oFilter = new TdbUserViewCacheFilter(oProject);
		oFilter.SetViewType(cToType);
		// A non-empty view type turns the user view filter flag on. An empty one turns it off, but
		// the filter is still passed on and the columns are still rebuilt.
		if (!Empty(cToType))
		{
			lUserViewFilterOn = true;
		}
		else
		{
			lUserViewFilterOn = false;
		}
		SetDynamicFieldCacheFilter(oFilter);
		return;
	}
}
