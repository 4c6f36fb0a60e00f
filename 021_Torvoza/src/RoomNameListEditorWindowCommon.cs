/*
 * The shared base of the room-name and description list panes. The constructor keeps the owning
 * editor window, sets default list properties and clears the columns so that a subclass can add
 * its own. PostInit builds the Edit/Add/Delete context menu, and MenuInit enables or disables Add
 * and Edit by the selection count. A single selection is forwarded to the editor window. _DoEdit
 * renames a record and, when the new value is already in the list, merges it into that record with
 * SQL updates. Delete asks for confirmation first and lists the records that still have rooms.
 */
using Vulcan.Internal;
using Torvoza.Galtenix.Library;
using Vulcan.VO;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;
using Vo.Library;
using Vulcan;
using VulcanRTFuncs;
using Languages;

public class RoomNameListEditorWindowCommon : DBRecordListWindow2
{
	/// <summary>
	/// (oViewWin, oProject), as RoomNameEditorViewWindow makes its name and description panes: the editor it reports
	/// selections to; the subclass gives its columns, then its context menu is made (PostInit).
	/// </summary>
	public RoomNameListEditorWindowCommon(params __Usual[] args) : base(args)
	{
		oViewWin = (RoomNameEditorViewWindow)__Usual.ToObject(args[0]);
		SetProperties(new DBRecordListWindowProperties());
		ClearColumns();
	}

	protected RoomNameEditorViewWindow oViewWin;
	/// <summary>
	/// Both menu ids are set in PostInit and read in MenuInit.
	/// </summary>
	protected int nAddMenuId;
	protected int nEditMenuId;
	/// <summary>
	/// lName is true for the name pane and false for the description pane
	/// (RoomNameListEditorWindowDesc.Edit passes false). Any rights value greater than Write ends
	/// the edit. For example, renaming name "Lab" to "Office" when "Office" is listed moves Lab's
	/// rooms to Office, copies Lab's descriptions that Office lacks, removes Lab, and saves the
	/// drawing name on Office.
	/// </summary>
	public virtual void _DoEdit(bool lName)
	{
		RoomNameRecordCommon oNameRec;
		RoomNameRecordCommon oTestRec;
		string cName = "";
		string cTmpName = "";
		string cTestName = "";
		string cMsgTmp = "";
		__Array aNameDrawingName;
		Torvoza.Galtenix.SQL.cSQLConnection oConn;
		SQLQuery oQuery;
		if ((int) oProject.User.RoomRights > (int) Domain.PermissionLevel.Write) return;
		oNameRec = (RoomNameRecordCommon) GetSelectedDBRecord();
		if (Functions.Empty(__Usual.op_Implicit(oNameRec))) return;
		cName = oNameRec.Val;
		aNameDrawingName = _GetName(cName, oNameRec.DrawingName);
		if (Functions.Empty(aNameDrawingName)) return ;
		cTmpName = (string) aNameDrawingName[0];
		string cTmpDrawingName;
		cTmpDrawingName = (string) aNameDrawingName[1];
		// If the name is unchanged, the merge is skipped and only the drawing name is saved.
		if (cName != cTmpName)
		{
			oTestRec = GetNameRecord(cTmpName);
			int i;
			if (!Functions.Empty(__Usual.op_Implicit(oTestRec)))
			{
				i = 1;
			}
			else
			{
				i = 0;
			}
			if (i != 0)
			{
				if (lName==true)
				{
					cMsgTmp = cTmpName;
					cTestName = cName;
				}
				else
				{
					// For a description, the message shows the owning name first, e.g. "Office,
					// North".
					cMsgTmp = oTestRec.Name + ", " + cTmpName;
					cTestName = oTestRec.Name + ", " + cName;
				}
				if (Library.Functions.YesNoBox(Language.GetLang("LANG_ROOM_NAME_EXISTS"),Library.Functions.StringMergeArray(Language.GetLang("LANG_ROOM_NAME_EXISTS_CONFIRM_CHANGE"),new __Array(cTestName, cMsgTmp)),this))
				{
					oConn = oProject.Connection;
					if (lName==true)
					{
						oQuery = new SQLQuery(oConn, "UPDATE room SET name=? WHERE name=?", new __Array(cTmpName, cName));
						if (!oQuery.Success)
						{
							oQuery.Close();
							return;
						}
						oQuery.Close();
						// Copies every description of the old name to the new name, except those
						// the new name already has, so no name/description pair is duplicated.
						oQuery = new SQLQuery(oConn,
							"INSERT INTO room_name_description (name, description) " +
							"SELECT ?, description FROM room_name_description d " +
							"WHERE name = ? AND NOT EXISTS (SELECT * FROM room_name_description sub WHERE sub.name=? AND sub.description=d.description)",
							new __Array(cTmpName, cName, cTmpName));
						if (!oQuery.Success)
						{
							oQuery.Close();
							return;
						}
						oQuery.Close();
					}
					else
					{
						// The description is renamed only on rooms of the owning name, from the
						// old description to the new one.
						oQuery = new SQLQuery(oConn, "UPDATE room SET description=? WHERE name=? AND description=?", new __Array(cTmpName, oTestRec.Name, cName));
						if (!oQuery.Success)
						{
							oQuery.Close();
							return;
						}
						oQuery.Close();
					}
					// The edited record leaves the list and the existing record takes its place,
					// so the drawing name and Save below apply to the record that remains.
					Remove(oNameRec);
					oNameRec = oTestRec;
				}
				else
				{
					return;
				}
			}
			else
			{
				// With no clash, the record is renamed in place.
				oNameRec.Val = cTmpName;
			}
		}
		oNameRec.DrawingName = cTmpDrawingName;
		oNameRec.Save();
		oProject.RoomPreferencesManager.InvalidateRoomNamesAndDescriptions();
		_UpdateItem(oNameRec, new __Symbol("UPDATE"));
		SelectDbRecord(oNameRec);
	}

	/// <summary>
	/// The write check uses lEnableDelete. Each record that has rooms adds a line such as "Lab - 3
	/// rooms" to the question. If no record has rooms, a single record is named and several get a
	/// general question.
	/// </summary>
	public override void Delete(params __Usual[] a)
	{
		__Array aRecords;
		RoomNameRecordCommon oRecord;
		uint i;
		uint l;
		string cQuestion = "";
		if (!_CanUserDoWriteOperation(oProperties.lEnableDelete)) return;
		aRecords = GetSelectedDBRecords();
		l = Functions.ALen(aRecords);
		if (l==0u) return ;
		cQuestion = "";
		for (i = 1; i<=l; i++)
		{
			oRecord = (RoomNameRecordCommon)__Usual.ToObject(aRecords[i - 1]);
			if (oRecord.NoOccurrences > 0u)
			{
				cQuestion = cQuestion + "\r\n   " + oRecord.Val + " - " + Functions.AsString(oRecord.NoOccurrences) + " " + Language.GetLang("LANG_ROOMS");
			}
		}
		if (!Functions.Empty((__Usual) cQuestion))
		{
			cQuestion = Language.GetLang("LANG_CONFIRM_ROOM_NAME_DELETE") + cQuestion;
		}
		else if (l == 1u)
		{
			oRecord = (RoomNameRecordCommon)__Usual.ToObject(aRecords[0]);
			cQuestion = Language.GetLang("LANG_CONFIRM_DELETE") + " " + oRecord.Val;
		}
		else
		{
			cQuestion = Language.GetLang("LANG_CONFIRM_DELETE_MARKED_ELEMENTS");
		}
		if (Library.Functions.YesNoBox(Language.GetLang("LANG_DELETE"),cQuestion,this))
		{
			for (i = 1; i<=l; i++)
			{
				oRecord = (RoomNameRecordCommon)__Usual.ToObject(aRecords[i - 1]);
				Remove(oRecord);
				// Names and descriptions are invalidated once for each removed record, inside the
				// loop.
				oProject.RoomPreferencesManager.InvalidateRoomNamesAndDescriptions();
			}
		}
	}

	/// <summary>
	/// Shows the dialog again until the trimmed name is non-empty. Cancel returns null; otherwise
	/// it returns {name, drawing name}, both trimmed, and the drawing name may be empty. The title
	/// is Edit when cOrgName is non-empty and Add otherwise.
	/// </summary>
	public virtual __Array _GetName(string cOrgName, string cDrawingName)
	{
		__Array result;
		ErrorBox oBox;
		DynamicGUIDialog oDialog;
		__Array aData;
		string cName = "";
		string cTitle = "";
		while (true)
		{
			cTitle = (string) ((!Functions.Empty((__Usual) cOrgName)) ? Language.GetLang("LANG_EDIT") : Language.GetLang("LANG_ADD"));
			oDialog=new DynamicGUIDialog(this,
1,
cTitle,
new __Array(Language.GetLang("LANG_NAME"), Language.GetLang("LANG_DRAWING_NAME")),
new __Array("C", "C"),
new __Array(cOrgName, cDrawingName),
__Usual._NIL,
new __Array(250,250));
			oDialog.Show();
			if (oDialog.Result==1) {
				aData=oDialog.Values;
				cName=Functions.AllTrim(Functions.AsString(aData[0]));
				cDrawingName=Functions.AllTrim(Functions.AsString(aData[1]));
				if (Functions.Empty((__Usual) cName))
				{
					oBox=new ErrorBox(__Usual._NIL,Language.GetLang("LANG_YOU_MUST_ENTER_NAME")
);
					oBox.Show();
				}
				else
				{
					break;
				}
			}
			else
			{
				result = null;
				return result;
			}
		}
		result = new __Array(cName, cDrawingName);
		return result;
	}

	public override __Usual PostInit(params __Usual[] a)
	{
		base.PostInit();
		Vo.ProjectLibrary.ContextMenu oMenu;
		__Usual oRes;
		oMenu =new Vo.ProjectLibrary.ContextMenu(new __Array(),__Usual.op_Implicit(oProject)
,2,3);
		// The symbols match the Edit, AddMenuCommand and Delete methods of the panes; Edit is made
		// the default item.
		nEditMenuId=oMenu.AddItem(Language.GetLang("LANG_EDIT"),new __Symbol("EDIT"),1,true);
		nAddMenuId=oMenu.AddItem(Language.GetLang("LANG_ADD"),new __Symbol("ADDMENUCOMMAND"),1,true);
		oMenu.AddItem(Language.GetLang("LANG_DELETE"),new __Symbol("DELETE"),1,true);
		oMenu.AddAID(1271);
		oMenu.SetDefault((uint) nEditMenuId);
		oListView.ContextMenu = (__Usual) oMenu;
		oRes = __Usual.op_Implicit(this);
		return oRes;
	}

	/// <summary>
	/// A linear scan of aItems for an exact Val match; returns the first match, or null when there
	/// is none.
	/// </summary>
	public virtual RoomNameRecordCommon GetNameRecord(string cName)
	{
		RoomNameRecordCommon result;
		uint i;
		uint l;
		result = null;
		l = Functions.ALen(aItems);
		for (i = 1u; i<=l; i++)
		{
			RoomNameRecordCommon oName;
			oName = (RoomNameRecordCommon) __Usual.ToObject(aItems[i - 1]);
			if (oName.Val == cName)
			{
				result = oName;
				break;
			}
		}
		return result;
	}

	public override __Usual ListViewSelectionChanged(params __Usual[] a)
	{
		__Usual result;
		__Usual oEvent = default(__Usual);
		if (a!=null && a.Length>0)
		{
			oEvent = a[0];
		}
		base.ListViewSelectionChanged(oEvent);
		// A multi-selection does not change the room pane; an empty selection passes null, which
		// RoomNameChanged ignores because lForce is false.
		if (oListView.SelectedCount <= 1)
		{
			oViewWin.RoomNameChanged((RoomNameRecordCommon) GetSelectedDBRecord(), false);
		}
		result = __Usual._NIL;
		return result;
	}

	public override __Usual MenuInit(params __Usual[] a)
	{
		__Usual result;
		__Usual oMenuInitEvent = default(__Usual);
		if (a!=null && a.Length>0)
		{
			oMenuInitEvent = a[0];
		}
		base.MenuInit(oMenuInitEvent);
		Vulcan.VO.Menu oMenu;
		int i;
		// Add and Edit are toggled only for users whose rights are exactly Write and only when the
		// event has a menu; with more than one row selected both are disabled.
		if ((int) oProject.User.RoomRights==(int) Domain.PermissionLevel.Write && !Functions.Empty(oMenuInitEvent) && !Functions.Empty(Functions.IVarGet(__Usual.ToObject(oMenuInitEvent),"Menu")))
		{
			i = 1;
		}
		else
		{
			i = 0;
		}
		if (i != 0)
		{
			oMenu = (Vulcan.VO.Menu) Functions.IVarGet(__Usual.ToObject(oMenuInitEvent), "Menu");
			if (oListView.SelectedCount > 1)
			{
				oMenu.DisableItem((__Usual) nAddMenuId);
				oMenu.DisableItem((__Usual) nEditMenuId);
			}
			else
			{
				oMenu.EnableItem((__Usual) nAddMenuId);
				oMenu.EnableItem((__Usual) nEditMenuId);
			}
		}
		result = __Usual._NIL;
		return result;
	}

	public virtual void Refresh(params __Usual[] a)
	{
		RefreshListView();
	}
}
