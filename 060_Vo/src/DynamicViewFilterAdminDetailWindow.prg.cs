/*
 * Manages a list of named view types kept as rows of a database table, whose table and key column
 * names are in cTypeTable and cPrimaryKey. The names are shown in a combobox, and the buttons add,
 * rename, delete or save them. Each write runs a parameterised SQL statement on
 * oProject.Connection, then calls Load so the combobox matches the table, then tells the owning
 * oViewWin which type is now current. Rename and delete are also passed to the optional
 * ViewFilterManager. Because Load always puts a blank entry first and selects it, a blank combobox
 * value means that no type is chosen.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.ProjectLibrary;
using static VulcanRTFuncs.Functions;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class DynamicViewFilterAdminDetailWindow : DialogWindow
{
	protected ComboBox oViewsCB;
	protected Project oProject;
	protected DynamicViewFilterAdminWindow oViewWin;
	protected string cViewTable;
	protected string cTypeTable;
	protected string cPrimaryKey;
	protected PushButton oPBSave;
	protected PushButton oPBNew;
	protected PushButton oPBDelete;
	protected PushButton oPBEdit;
	protected FixedText oFT;
	private IViewFilterManager oViewFilterManager;

	public virtual IViewFilterManager ViewFilterManager
	{
		set { oViewFilterManager = value; }
	}

	public virtual void Delete(params __Usual[] args)
	{
		// The confirm prompt ends with the selected name. The name is bound as the single ?
		// parameter, so only the row whose key equals it is removed.
		string cValue = "";
		cValue = AsString(oViewsCB.Value);
		if (!Empty((__Usual)cValue) && Library.Functions.YesNoBox(Language.GetLang("LANG_DELETE"),
			Language.GetLang("LANG_CONFIRM_DELETE") + cValue, this))
		{
			new SQLQuery(new __Usual[] { __Usual.op_Implicit(oProject.Connection),
				"DELETE FROM " + cTypeTable +
				" WHERE " + cPrimaryKey + "=?", (__Usual)new __Array(new __Usual[] { cValue }),
				oProject.Debug, false }).Close();
			// Load resets the combobox to its blank first entry, so the owner is told that no type
			// is selected.
			Load();
			oViewWin.UserViewTypeChanged(""); /* Reset */
			if (oViewFilterManager != null)
			{
				oViewFilterManager.NotifyViewFilterRemoved(cValue);
			}
		}
	}

	public virtual bool Load(params __Usual[] args)
	{
		SQLQuery SQuery;
		bool lRetVal = true;
		// Seeding with "" makes item 1 a blank entry. For example, rows "A" and "B" give the items
		// "", "A", "B".
		__Array aData = new __Array(new __Usual[] { "" });
		SQuery = new SQLQuery(new __Usual[] { __Usual.op_Implicit(oProject.Connection),
			"SELECT * FROM " + cTypeTable, (__Usual)new __Array(new __Usual[0]),
			oProject.Debug, false });
		if (SQuery.Success)
		{
			while (!SQuery.EOF)
			{
				AAdd(aData, Library.Functions.FromDBToString(SQuery.FieldGetByName(cPrimaryKey)));
				SQuery.Skip(1);
			}
		}
		else
		{
			// On failure the combobox is still filled, holding only the blank entry, and the
			// method returns false.
			Library.Functions.DebugOutput("ERROR: Unable to build userviews combobox");
			lRetVal = false;
		}
		SQuery.Close();
		oViewsCB.FillUsing((__Usual)aData);
		oViewsCB.CurrentItemNo = 1;
		return lRetVal;
	}

	public virtual void Edit(params __Usual[] args)
	{
		SQLQuery SQuery;
		string cFrom = "", cTo = "";
		cFrom = AsString(oViewsCB.Value);
		if (!Empty((__Usual)cFrom))
		{
			// Opens a one-field character dialog prefilled with the current name. A Result of 1 is
			// taken as confirmation.
			DynamicGUIDialog oDialog = new DynamicGUIDialog(new __Usual[] { this, 1, Language.GetLang("LANG_VIEW_FILTER"),
				(__Usual)new __Array(new __Usual[] { Language.GetLang("LANG_NAME") }),
				(__Usual)new __Array(new __Usual[] { "C" }),
				(__Usual)new __Array(new __Usual[] { cFrom }) });
			oDialog.Show(3);
			if (oDialog.Result == (__Usual)1)
			{
				// The new name is trimmed, so a name made only of spaces counts as empty and is
				// rejected.
				cTo = AllTrim((string)oDialog.Values.__GetElement(0));
				if (Empty((__Usual)cTo))
				{
					Library.Functions.InformationBox(Language.GetLang("LANG_ERROR"),
						Language.GetLang("LANG_NAME_CAN_NOT_BE_EMPTY"),
						this);
				}
				else
				{
					// The parameter order {cTo, cFrom} matches the SET placeholder followed by the
					// WHERE placeholder.
					SQuery = new SQLQuery(new __Usual[] { __Usual.op_Implicit(oProject.Connection),
						"UPDATE " + cTypeTable + " SET " +
						cPrimaryKey + "=? WHERE " + cPrimaryKey + "=?", (__Usual)new __Array(new __Usual[] { cTo, cFrom }),
						oProject.Debug, false });
					SQuery.Close();
					Load();
					// Load has just selected the blank entry, so the renamed item is selected
					// again here before the owner and the filter manager are notified.
					oViewsCB.Value = cTo;
					oViewWin.UserViewTypeChanged(cTo);
					if (oViewFilterManager != null)
					{
						oViewFilterManager.NotifyViewFilterRenamed(cFrom, cTo);
					}
				}
			}
		}
	}

	/// <summary>
	/// Hides Edit as well as New and Delete. Only the combobox, its label and Save stay visible.
	/// </summary>
	public virtual void HideNewDelete(params __Usual[] args)
	{
		oPBNew.Hide();
		oPBEdit.Hide();
		oPBDelete.Hide();
	}

	public virtual void HideSelect(params __Usual[] args)
	{
		oFT.Hide();
		oViewsCB.Hide();
		oPBNew.Hide();
		oPBEdit.Hide();
		oPBDelete.Hide();
	}

	public override __Usual ListBoxSelect(params __Usual[] args)
	{
		__Usual oControlEvent = args != null && args.Length > 0 ? args[0] : default(__Usual);
		object oEvent = __Usual.ToObject(oControlEvent);
		// The source control is read late-bound from the event's Control property. A missing event
		// gives null, and null never matches the combobox.
		Control oCtrl = oEvent == null ? null : (Control)__Usual.ToObject(IVarGet(oEvent, "Control"));
		base.ListBoxSelect(oControlEvent);
		// The owner is notified only for selections made in the views combobox, after base
		// handling.
		if (oCtrl == oViewsCB)
		{
			oViewWin.UserViewTypeChanged(AsString(oViewsCB.Value));
		}
		return __Usual._NIL;
	}

	public virtual void NewViewType(params __Usual[] args)
	{
		SQLQuery SQuery;
		string cTo = "";
		// Same dialog as in Edit, but with no initial value. Unlike rename and delete, creation is
		// not reported to the filter manager.
		DynamicGUIDialog oDialog = new DynamicGUIDialog(new __Usual[] { this, 1, Language.GetLang("LANG_NEW_USER_VIEW_TYPE"),
			(__Usual)new __Array(new __Usual[] { Language.GetLang("LANG_NAME") }),
			(__Usual)new __Array(new __Usual[] { "C" }) });
		oDialog.Show(3);
		if (oDialog.Result == (__Usual)1)
		{
			cTo = AllTrim((string)oDialog.Values.__GetElement(0));
			if (Empty((__Usual)cTo))
			{
				Library.Functions.InformationBox(Language.GetLang("LANG_ERROR"),
					Language.GetLang("LANG_NAME_CAN_NOT_BE_EMPTY"),
					this);
			}
			else
			{
				SQuery = new SQLQuery(new __Usual[] { __Usual.op_Implicit(oProject.Connection),
					"INSERT INTO " + cTypeTable +
					" (" + cPrimaryKey + ") VALUES (?)", (__Usual)new __Array(new __Usual[] { cTo }), oProject.Debug, false });
				SQuery.Close();
				Load();
				oViewsCB.Value = cTo;
				oViewWin.UserViewTypeChanged(cTo);
			}
		}
	}

	public override __Usual Resize(params __Usual[] args)
	{
		__Usual oRE = args != null && args.Length > 0 ? args[0] : default(__Usual);
		base.Resize(oRE);
		if (oViewWin != null)
		{
			__Usual nWidth = IVarGet(__Usual.ToObject(oViewWin.CanvasArea), "Width");
			// Keeps pane 1 of the owner 30 units tall and 30 narrower than its canvas. For
			// example, a width of 800 gives Dimension(770, 30).
			oViewWin.SetPaneSize(new Dimension(nWidth - 30, 30), 1);
		}
		return __Usual._NIL;
	}

	public virtual void Save(params __Usual[] args)
	{
		string cTypeFrom = "";
		cTypeFrom = AsString(oViewsCB.Value);
		// The selected type is overwritten only when a name is chosen and the user confirms. A
		// blank selection, or a "no" answer, falls through to SaveCurrentTYpe.
		if (!Empty((__Usual)cTypeFrom) && Library.Functions.YesNoBox(Language.GetLang("LANG_SAVE") + " " + cTypeFrom + "?",
			Language.GetLang("LANG_OVERRIDE_TDB_USER_VIEW"), this))
		{
			oViewWin.SaveUserView(cTypeFrom);
		}
		else
		{
			oViewWin.SaveCurrentTYpe();
		}
	}
}
