using System.Linq;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Torvoza.Galtenix.Classes;
using Language = Torvoza.Galtenix.Language;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class LogFilterGroup {

	/// <summary>
	/// Border group box returned by the drawer in Draw; BoundingBox, Hide and MoveY read it, so
	/// none of them can be used before a subclass's Draw has run.
	/// </summary>
	protected GroupBox oBorder;
	/// <summary>
	/// Two-level array of GUIElements as returned by DynamicGUIDrawer.GUIElements; Hide and MoveY
	/// walk every inner array.
	/// </summary>
	protected __Array aElements;
	protected DrawerProperties oDrawerProperties;
	protected Project oProject;	
	/// <summary>
	/// Held as a usual and cast to __Array on read; only LogFilterGroupDate.Draw assigns it here.
	/// </summary>
	protected __Usual aCBControlsToGetEventsFrom;
	public virtual BoundingBox BoundingBox { 
		get {
			BoundingBox bbRet = null;
			// Built fresh on each read from the border's current origin and size, so it follows
			// any MoveY shift.
			bbRet = new BoundingBox(oBorder.Origin, oBorder.Size);
			return bbRet;
		}
	}

	public virtual __Array CBControlsToGetEventsFrom {
		get {
			return (__Array) this.aCBControlsToGetEventsFrom;
		}
	}

	public virtual void Draw(int nX, int nY, ComboBox oCB, Window oWin) {
		// Base placeholder: subclasses replace this to build their controls and must set aElements
		// and oBorder.
		Library.Functions.DebugOutput((__Usual)"ERROR - must be overwritten");
	}

	public virtual DrawerProperties DrawerProperties {
		set {
			this.oDrawerProperties = value;
		}
	}
	[ClipperCallingConvention(new string[] { "oProject" })]
	public LogFilterGroup(params __Usual[] a) {
		// With no arguments, oProject is taken from a default usual instead of raising an index
		// error.
		__Usual oProject = ((a!=null && a.Length>0) ? a[0] : default(__Usual));
		this.oProject = (Project) __Usual.ToObject(oProject);
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual __Array GetLogs(params __Usual[] a) {
		// Base implementation yields an empty array.
		__Array aRet = new __Array(new __Usual[]{});
		return aRet;
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual void Hide(params __Usual[] a) {
		oBorder.Hide();
		uint nCount; uint i;
		// Loop counters are 1-based, as ALen counts, and are turned into 0-based indices for
		// __GetElement, so i-1 and k-1 address the first element at [0] and [0,0].
		for (i=1, nCount=VulcanRTFuncs.Functions.ALen(aElements); i<=nCount; i+=1) {
			uint nSubCount; uint k;
			for (k=1, nSubCount=VulcanRTFuncs.Functions.ALen((__Array) aElements.__GetElement((int)(i-1))); k<=nSubCount; k+=1) {
				GUIElement oEl = (GUIElement) __Usual.ToObject(aElements.__GetElement(new int[]{(int)(i-1), (int)(k-1)}));
				oEl.Hide();
			}
		}
	}

	public virtual void GetRestriction(SearchViewWindowResult oRestriction) {
		Library.Functions.DebugOutput((__Usual)"ERROR - must be overwritten in ", __Usual.op_Implicit(this));
	}

	public virtual void MoveY(int nPixs) {
		// Rebuilds the origin with the same X and Y moved by nPixs, for example Y 40 and nPixs 25
		// gives Y 65; a negative value moves the group up.
		oBorder.Origin = (__Usual) new Point(((Point) __Usual.ToObject(oBorder.Origin)).X, ((Point) __Usual.ToObject(oBorder.Origin)).Y + nPixs);

		uint nCount; uint i;
		for (i=1, nCount=VulcanRTFuncs.Functions.ALen(aElements); i<=nCount; i+=1) {
			uint nSubCount; uint k;
			// Each element is shifted by the same amount as the border, keeping their relative
			// layout.
			for (k=1, nSubCount=VulcanRTFuncs.Functions.ALen((__Array) aElements.__GetElement((int)(i-1))); k<=nSubCount; k+=1) {
				GUIElement oEl = (GUIElement) __Usual.ToObject(aElements.__GetElement(new int[]{(int)(i-1), (int)(k-1)}));
				oEl.MoveY(nPixs);
			}
		}

	}



}
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class LogFilterGroupChangelist : LogFilterGroup {
	public LogFilterGroupChangelist(params Vulcan.__Usual[] args) : base(args) { }

	protected GUIElementComboBox oGEChangelist;
	public override void Draw(int nX, int nY, ComboBox oCB, Window oWin) {
		DynamicGUIDrawer oGUI;
		ChangeListManager oCLMan = new ChangeListManager(__Usual.op_Implicit(oProject));
		oDrawerProperties.BorderLabel = Language.Language.GetLang("LANG_CHANGE_LIST");

		__Array aChngLists = oCLMan.ChangeLists;
		// Grows the list by one and AIns at position 1 shifts all entries down, which frees the
		// first slot for the "not set" pair written next.
		VulcanRTFuncs.Functions.ASize(aChngLists, VulcanRTFuncs.Functions.ALen(aChngLists) + 1);
		VulcanRTFuncs.Functions.AIns(aChngLists, 1);
		// The pair repeats the same text, so the combo shows it first and GetRestriction can
		// recognise it by string comparison.
		aChngLists.__SetElement((__Usual) new __Array(new __Usual[]{(__Usual) Language.Language.GetLang("LANG_NOTSET"), (__Usual) Language.Language.GetLang("LANG_NOTSET")}), 0);

		oGEChangelist = new GUIElementComboBox(aChngLists, 5, __Usual._NIL, __Usual._NIL, false);
		oGUI = new DynamicGUIDrawer(__Usual.op_Implicit(oDrawerProperties));
		oGUI.Add((__Usual) oGEChangelist);
		oGUI.Draw((__Usual) oWin, (__Usual) new Point(nX, nY));

		this.aElements = oGUI.GUIElements;
		this.oBorder = oGUI.GroupBorder;
	}

	public override void GetRestriction(SearchViewWindowResult oRestriction) {
		// A Changelist object filters by its ID; the "not set" string filters rows with no change
		// list; any other value adds no condition.
		if (VulcanRTFuncs.Functions.IsInstanceOfUsual(oGEChangelist.Value, "CHANGELIST")) {
			Changelist oChng = (Changelist) __Usual.ToObject(oGEChangelist.Value);
			oRestriction.AddWhereCondition("AND", "log.change_list = ?", new __Array(new __Usual[]{(__Usual) oChng.ID}), Language.Language.GetLang("LANG_CHANGE_LIST"), Language.Language.GetLang("LANG_SEARCH_EQUALS"), oChng.Name);
		} else if (VulcanRTFuncs.Functions.IsString(oGEChangelist.Value) && oGEChangelist.Value == (__Usual) Language.Language.GetLang("LANG_NOTSET")) {
			oRestriction.AddWhereCondition("AND", "log.change_list IS NULL", new __Array(new __Usual[0]), Language.Language.GetLang("LANG_CHANGE_LIST"), " ", Language.Language.GetLang("LANG_NOTSET"));
		}

	}


}
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class LogFilterGroupDate : LogFilterGroup {
	public LogFilterGroupDate(params Vulcan.__Usual[] args) : base(args) { }

	protected GUIElementDateTimePicker oFromDate;
	protected GUIElementDateTimePicker oToDate;
	protected GUIElementComboBox oDateType;

	protected bool lForceDrawFromToDate;

	public override void Draw(int nX, int nY, ComboBox oCB, Window oWin) {
		DynamicGUIDrawer oGUI;
		string sVal = "";

		this.oDrawerProperties.BorderLabel = Language.Language.GetLang("LANG_DATE_FILTER");

		oGUI = new DynamicGUIDrawer(__Usual.op_Implicit(this.oDrawerProperties));

		// With no combo passed in, the group opens on "any"; otherwise it keeps the text the combo
		// currently shows.
		if (VulcanRTFuncs.Functions.Empty((__Usual) oCB)) {
			sVal = Language.Language.GetLang("LANG_ANY");
		} else {
			sVal = (string) oCB.TextValue;
		}

		// One-shot override set by ForceDataTypeFromToDate: it forces the from/to layout for this
		// draw only and is then cleared.
		if (lForceDrawFromToDate) {
			sVal = Language.Language.GetLang("LANG_FROM_TO_DATE");
			lForceDrawFromToDate = false;
		}

		// On a redraw the previous controls are hidden before new ones are drawn.
		if (!VulcanRTFuncs.Functions.Empty((__Usual) oBorder)) {
			Hide();
		}
		oDateType = new GUIElementComboBox((__Usual) new __Array(new __Usual[]{Language.Language.GetLang("LANG_ANY"), Language.Language.GetLang("LANG_TODAY"), Language.Language.GetLang("LANG_YESTERDAY"), Language.Language.GetLang("LANG_LAST_WEEK"), Language.Language.GetLang("LANG_LAST_30_DAYS"), Language.Language.GetLang("LANG_SINCE_LAST_LOGIN"), Language.Language.GetLang("LANG_FROM_TO_DATE")}), 4, __Usual._NIL, __Usual._NIL, false);
		this.oDateType.DefaultVal = (__Usual) sVal;

		oGUI.Add((__Usual) this.oDateType);

		
		// The two date pickers exist only in the from/to layout, so oFromDate and oToDate stay
		// unset or stale until this branch runs.
		if (sVal == Language.Language.GetLang("LANG_FROM_TO_DATE")) {
			oGUI.Add(Language.Language.GetLang("LANG_FROM"), (__Usual) (this.oFromDate = new GUIElementDateTimePicker()));
			oGUI.Add(Language.Language.GetLang("LANG_TO"), (__Usual) (this.oToDate = new GUIElementDateTimePicker()));

			this.oDateType.DefaultVal = (__Usual) Language.Language.GetLang("LANG_FROM_TO_DATE");
		}

		oGUI.Draw((__Usual) oWin, (__Usual) new Point(nX, nY));

		this.aElements = oGUI.GUIElements;
		this.oBorder = oGUI.GroupBorder;

		// Exposes the date type combo's control so callers can take events from it.
		this.aCBControlsToGetEventsFrom = (__Usual) new __Array(new __Usual[]{(__Usual) oDateType.Control});
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual bool ForceDataTypeFromToDate(params __Usual[] a) {
		// Returns true only when the type was not already from/to, meaning a further Draw is
		// needed for the change to take effect.
		if (oDateType.Value != Language.Language.GetLang("LANG_FROM_TO_DATE")) {
			lForceDrawFromToDate = true;
			return true;
		} else {
			return false;
		}
	}

	public override void GetRestriction(SearchViewWindowResult oRestriction) {
		string sType = "";
		string sRest = "";
		sType = (string) oDateType.Value;

		// Empty or "any" adds no restriction.
		if (VulcanRTFuncs.Functions.Empty((__Usual) sType) || sType == Language.Language.GetLang("LANG_ANY")) {
		} else if (sType == Language.Language.GetLang("LANG_FROM_TO_DATE")) {
			sRest = "";
			// Each bound is optional and applied on the date part of log.time, both inclusive;
			// with only a from date set, just the >= condition is added.
			if (!VulcanRTFuncs.Functions.Empty(oFromDate.Value)) {
				oRestriction.AddWhereCondition("AND", "log.time::date >= ?", new __Array(new __Usual[]{oFromDate.Value}), Language.Language.GetLang("LANG_DATE"), VulcanRTFuncs.Functions.Lower(Language.Language.GetLang("LANG_SEARCH_AFTER")), VulcanRTFuncs.Functions.DToS((__VODate) oFromDate.Value));
			}
			if (!VulcanRTFuncs.Functions.Empty(oToDate.Value)) {
				oRestriction.AddWhereCondition("AND", "log.time::date <= ?", new __Array(new __Usual[]{oToDate.Value}), Language.Language.GetLang("LANG_DATE"), VulcanRTFuncs.Functions.Lower(Language.Language.GetLang("LANG_SEARCH_BEFORE")), VulcanRTFuncs.Functions.DToS((__VODate) oToDate.Value));
			}
		} else {
							
			// Preset types map to fixed SQL relative to CURRENT_DATE and take no parameters; the
			// selected label is passed on as the displayed value.
			if (sType == Language.Language.GetLang("LANG_TODAY")) {
				sRest = "log.time > CURRENT_DATE";
			} else if (sType == Language.Language.GetLang("LANG_YESTERDAY")) {
				sRest = "(log.time > (CURRENT_DATE-1) AND log.time < CURRENT_DATE)";
			} else if (sType == Language.Language.GetLang("LANG_LAST_WEEK")) {
				sRest = "log.time > (CURRENT_DATE-7)";
			} else if (sType == Language.Language.GetLang("LANG_LAST_30_DAYS")) {
				sRest = "log.time > (CURRENT_DATE-31)";
			} else if (sType == Language.Language.GetLang("LANG_SINCE_LAST_LOGIN")) {
				sRest = "log.time > _current_user_previous_login()";
			} else {
				// A value outside the seven combo entries adds nothing.
				Library.Functions.DebugOutput((__Usual) "ERROR - should never happend");
				return;
			}
			oRestriction.AddWhereCondition("AND", sRest, new __Array(new __Usual[0]), Language.Language.GetLang("LANG_DATE"), " ", (__Usual) sType);
		}
	}

	/// <summary>
	/// Needs the from/to layout already drawn, usually by ForceDataTypeFromToDate followed by Draw,
	/// since oFromDate only exists then.
	/// </summary>
	public virtual void SetRollbackDays(int nDaysToRollBack) {
		if (oDateType.Value != Language.Language.GetLang("LANG_FROM_TO_DATE")) {
			Library.Functions.DebugOutput((__Usual) "ERROR: unable to set roolbackdays when type is not from/to data. This must be forced first");
			return;
		}

		// Sets the start date to today minus the given days, for example 7 gives the date one week
		// before today; the to date is left as it is.
		this.oFromDate.Value = (__Usual) (VulcanRTFuncs.Functions.Today() - nDaysToRollBack);
	}
}
