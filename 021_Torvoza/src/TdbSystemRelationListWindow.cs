/*
 * Lists the relations of the selected system with their relating system, role and related system.
 * Load fills the rows from the system's Relations and returns early when the same system is loaded
 * again without force. Systems can be added by dropping them on the list or by choosing them in a
 * dialog. Both paths go through _AddRelations, which asks for a role once and saves one connection
 * per system. GoTo selects in the view window the system at the other end of the chosen
 * connection.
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
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class TdbSystemRelationListWindow : TdbRelationListWindow
{
	/// <summary>
	/// VO's Init(oOwner, oProject) as TdbSystemTabWindow makes its RELATION page: the system's relations (Load), each
	/// by its relating system, role and related system.
	/// </summary>
	public TdbSystemRelationListWindow(params Vulcan.__Usual[] args) : base(args)
	{
		// The middle column reads Role directly; the outer ones read Name through Relating and
		// through Related.
		aListViewColumFields = new __Array(new __Usual[] { new __Array(new __Usual[] { 2, "Relating", "Name" }), "Role", new __Array(new __Usual[] { 2, "Related", "Name" }) });
		aListViewColumNames = new __Array(new __Usual[] { Language.GetLang("LANG_FROM"), Language.GetLang("LANG_ROLE"), Language.GetLang("LANG_TO") });
		aListViewColumWidth = new __Array(new __Usual[] { 30, 15, 30 });
		BuildListView();
	}

	public virtual void _AddRelations(__Array aItems)
	{
		uint nI;
		uint nLen;
		TdbSystemConnection oConn;
		var cRole = "";
		// Nothing is added when the list is read-only or the array is empty. An empty role from
		// the prompt cancels the whole batch.
		if ((lIsReadOnly ? true : ALen(aItems) == 0))
		{
			return;
		}
		cRole = _GetConnectionRole();
		if (Empty(cRole))
		{
			return;
		}
		nLen = ALen(aItems);
		for (nI = 1; nI <= nLen; nI += 1)
		{
			// Only systems other than the loaded one get a connection, and only while a system is
			// loaded. All of them share the one role, and each connection is listed only if it
			// saves.
			if (((IsInstanceOfUsual(aItems[(int) nI - 1], "TDBSYSTEM") ? aItems[(int) nI - 1] != oItem : false) ? !Empty(__Usual.op_Implicit(oItem)) : false))
			{
				oConn = new TdbSystemConnection((DBItem)__Usual.ToObject(aItems[(int) nI - 1]), oItem, cRole, oProject);
				if (oConn.Save())
				{
					Add(oConn);
				}
			}
		}
		return;
	}
	public override void DropObjects(__Array a)
	{
		__Array aToAdd;
		uint nI;
		uint nLen;
		aToAdd = new __Array();
		nLen = ALen(a);
		for (nI = 1; nI <= nLen; nI += 1)
		{
			// Dropped objects that are not systems are ignored, and so is everything when no
			// system is loaded.
			if ((IsInstanceOfUsual(a[(int) nI - 1], "TDBSYSTEM") ? !Empty(__Usual.op_Implicit(oItem)) : false))
			{
				AAdd(aToAdd, a[(int) nI - 1]);
			}
		}
		_AddRelations(aToAdd);
		return;
	}
	public override int GetImageIndex(DBRecord oItem)
	{
		var aImgIndex = 0;
		TdbConnection oTdbConn;
		oTdbConn = (TdbConnection) oItem;
		// Icon 1 marks connections where the loaded system is the relating end; all others get 2.
		if ((object) oTdbConn.Relating == (object) this.oItem)
		{
			aImgIndex = 1;
		}
		else
		{
			aImgIndex = 2;
		}
		return aImgIndex;
	}
	public override void NewRelation(params __Usual[] a)
	{
		TdbChooseSystemDialog oDlg;
		__Array aSel;
		oDlg = new TdbChooseSystemDialog(Vulcan.__Usual.op_Implicit(this), Vulcan.__Usual.op_Implicit(oProject));
		oDlg.Show(3);
		if (oDlg.Result == 1)
		{
			aSel = oDlg.SelectedItems;
			_AddRelations(aSel);
		}
		return;
	}
	public override void GoTo(params __Usual[] a)
	{
		DBRecord oRec;
		TdbSystem oSys = default;
		TdbConnection oConn;
		oRec = GetSelectedDBRecord();
		if (IsInstanceOfUsual(__Usual.op_Implicit(oRec), "TDBSYSTEMCONNECTION"))
		{
			oConn = (TdbConnection) oRec;
			// The target is the end that is not the loaded system. A selection that is not a
			// system connection leaves oSys empty, so nothing happens.
			if ((object) oConn.Related == (object) oItem)
			{
				oSys = (TdbSystem) oConn.Relating;
			}
			else
			{
				oSys = (TdbSystem) oConn.Related;
			}
		}
		if ((!Empty(__Usual.op_Implicit(oSys)) ? !oTdbViewWindow.SelectLevelItem(oSys) : false))
		{
			Library.Functions.InformationBox(Language.GetLang("LANG_UNABLE_TO_FIND_ELEMENT"), Language.GetLang("LANG_UNABLE_TO_GO_TO_SYSTEM"), this);
		}
		return;
	}
	public override bool Load(DBRecord oItem, bool lForceReload)
	{
		var aRes = false;
		TdbSystem oSys;
		oSys = (TdbSystem) oItem;
		// Loading the same system again without force returns true and keeps the current rows.
		if (((!Empty(__Usual.op_Implicit(this.oItem)) ? (object) this.oItem == (object) oSys : false) ? !lForceReload : false))
		{
			return true;
		}
		// An empty item clears the rows but keeps the previous system in this.oItem. Every path
		// returns true.
		if (Empty(__Usual.op_Implicit(oItem)))
		{
			aItems = new __Array();
		}
		else
		{
			this.oItem = oSys;
			aItems = oSys.Relations;
		}
		base.RefreshListView();
		aRes = true;
		return aRes;
	}
}
