/*
 * Builds filter panels for a log search window and turns the user's choices into SQL WHERE
 * conditions on a search result object. The base group holds a drawn border and a nested array of
 * GUI elements; its subclasses draw either a change-list combo box or a date-type selector with
 * optional from/to pickers. Callers set DrawerProperties before Draw, because Draw writes the
 * border label into it. Draw then fills aElements and oBorder through a DynamicGUIDrawer, which
 * BoundingBox, MoveY and Hide rely on, and GetRestriction reads the drawn controls' current
 * values.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Torvoza.Galtenix.Classes;

using Library;

using RT = VulcanRTFuncs.Functions;

namespace Vo.ProjectLibrary
{
	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
	public class LogFilterGroup
	{
		// Protected Fields
		protected GroupBox oBorder; // Visual Border
		/// <summary>
		/// Array of arrays of GUIElement, as returned by DynamicGUIDrawer.GUIElements; MoveY and
		/// Hide walk both levels.
		/// </summary>
		protected __Array aElements; // GUIElements
		protected DrawerProperties oDrawerProperties; // Properties to draw with
		protected Torvoza.Galtenix.Classes.Project oProject;
		/// <summary>
		/// Assigned only by LogFilterGroupDate.Draw, where it holds the date-type combo's control;
		/// the other groups never set it.
		/// </summary>
		protected __Usual aCBControlsToGetEventsFrom;
		
		/// <summary>
		/// Built from the border's origin and size, so it needs a prior Draw to have set oBorder.
		/// </summary>
		public virtual BoundingBox BoundingBox
		{
			get
			{
				BoundingBox oBBox;
				
				oBBox = new BoundingBox(oBorder.Origin, oBorder.Size);
				
				return oBBox;
			}
		}
		
		public virtual __Array CBControlsToGetEventsFrom
		{
			get
			{
				__Array aControls;

				aControls = (__Array) aCBControlsToGetEventsFrom;

				return aControls;
			}
		}
		
		public virtual void Draw(int nX,int nY, ComboBox oCB, Window oWin)
		{
			// The base version only writes a debug message; each subclass replaces it with the
			// real drawing.
			Functions.DebugOutput("ERROR - must be overwritten"); 
			
			return;
		}
		
		/// <summary>
		/// Shifts the border vertically by nPixs, reading its X and Y late-bound, then moves every
		/// element by the same amount so the whole group stays aligned; a negative nPixs moves it
		/// up.
		/// </summary>
		public virtual void MoveY(int nPixs)
		{
			uint i, j;
			uint nElements, nSubElements;

			oBorder.Origin = new Point(RT.IVarGet(__Usual.ToObject(oBorder.Origin), "X"),
				RT.IVarGet(__Usual.ToObject(oBorder.Origin), "Y") + (__Usual) nPixs);

			nElements = RT.ALen(aElements);
			// Counts are 1-based as ALen returns them, so each index is reduced by one for
			// __GetElement's 0-based access.
			for (i = 1; i <= nElements; i++)
			{
				nSubElements = RT.ALen((__Array) aElements.__GetElement((int) i - 1));
				for (j = 1; j <= nSubElements; j++)
					((GUIElement) __Usual.ToObject(aElements.__GetElement((int) i - 1, (int) j - 1))).MoveY(nPixs);
			}
			return;
		}
		
		public virtual DrawerProperties DrawerProperties
		{
			set
			{
				oDrawerProperties = value;
				
				return;
			}
		}

		/// <summary>
		/// The base version returns a new empty array.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public virtual __Array GetLogs(params __Usual[] args)
		{
			__Array aLogs;
			
			aLogs = new __Array();
			
			return aLogs;
		}
		
		public virtual void GetRestriction(Torvoza.Galtenix.Classes.SearchViewWindowResult oRestriction)
		{
			Functions.DebugOutput("ERROR - must be overwritten in ", __Usual.op_Implicit(this));
			
			return;
		}
		
		[ClipperCallingConvention(new string[] { })]
		public virtual void Hide(params __Usual[] args)
		{
			uint i, j;
			uint nElements, nSubElements;

			oBorder.Hide();

			nElements = RT.ALen(aElements);
			for (i = 1; i <= nElements; i++)
			{
				nSubElements = RT.ALen((__Array) aElements.__GetElement((int) i - 1));
				for (j = 1; j <= nSubElements; j++)
					((GUIElement) __Usual.ToObject(aElements.__GetElement((int) i - 1, (int) j - 1))).Hide();
			}
			return;
		}

		/// <summary>
		/// The first argument, if any, is taken as the project; with no arguments uProject stays
		/// NIL.
		/// </summary>
		[ClipperCallingConvention(new string[] { "oProject" })]
		public LogFilterGroup(params __Usual[] args) 
		{
			__Usual uProject = default(__Usual);

			if (args != null && args.Length > 0)
				uProject = args[0];

			oProject = (Torvoza.Galtenix.Classes.Project) __Usual.ToObject(uProject);
			return;
		}
	}

	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
	public class LogFilterGroupChangelist : LogFilterGroup
	{
		public LogFilterGroupChangelist(params Vulcan.__Usual[] args) : base(args) { }
		// Protected Fields
		protected GUIElementComboBox oGEChangelist;
		
		public override void Draw(int nX,int nY, ComboBox oCB, Window oWin)
		{
			DynamicGUIDrawer oDrawer;

			ChangeListManager oChangeListManager;
			// The change lists offered in the combo come from this manager, built for the group's
			// project.
			oChangeListManager=new ChangeListManager(oProject);
			
			oDrawerProperties.BorderLabel =Languages.Language.GetLang("LANG_CHANGE_LIST");
			
			__Array aChangeLists;
			
			aChangeLists=oChangeListManager.ChangeLists;
			// Grows the array by one slot, and AIns shifts every entry down from position 1,
			// dropping the new empty last slot. With 3 change lists the array becomes 4 long with
			// position 1 free, which then receives a pair holding the "not set" label twice.
			RT.ASize(aChangeLists,RT.ALen(aChangeLists)+1);
			RT.AIns(aChangeLists,1);
			aChangeLists.__SetElement(new __Array(Languages.Language.GetLang("LANG_NOTSET"),Languages.Language.GetLang("LANG_NOTSET")), 0);
			
			oGEChangelist = new GUIElementComboBox(aChangeLists, 5, __Usual._NIL, __Usual._NIL, false);

			oDrawer = new DynamicGUIDrawer(__Usual.op_Implicit(oDrawerProperties));
			
			oDrawer.Add(__Usual.op_Implicit(oGEChangelist));

			oDrawer.Draw(oWin, new Point(nX,nY));
			
			// Kept so MoveY, Hide and BoundingBox can act on what was just drawn.
			aElements = oDrawer.GUIElements;

			oBorder = oDrawer.GroupBorder;
			
			return;
		}
		
		public override void GetRestriction(Torvoza.Galtenix.Classes.SearchViewWindowResult oRestriction)
		{
			// A selected change list adds an equality condition on its ID, shown by its name. The
			// "not set" label adds an IS NULL condition. Any other value adds nothing.
			if (RT.IsInstanceOfUsual(oGEChangelist.Value, "CHANGELIST"))
			{
				Torvoza.Galtenix.Classes.Changelist oChangelist = (Torvoza.Galtenix.Classes.Changelist) __Usual.ToObject(oGEChangelist.Value);

				oRestriction.AddWhereCondition("AND", "log.change_list = ?", 
					new __Array(oChangelist.ID),
					Languages.Language.GetLang("LANG_CHANGE_LIST"),
					Languages.Language.GetLang("LANG_SEARCH_EQUALS"),
					oChangelist.Name);
			}
			else if (RT.IsString(oGEChangelist.Value) && oGEChangelist.Value==Languages.Language.GetLang("LANG_NOTSET"))
			{
				oRestriction.AddWhereCondition("AND", "log.change_list IS NULL",
					new __Array(),
					Languages.Language.GetLang("LANG_CHANGE_LIST"),
					" ",
					Languages.Language.GetLang("LANG_NOTSET"));
			}
			
			return;
		}
	}
	
	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
	public class LogFilterGroupDate : LogFilterGroup
	{
		public LogFilterGroupDate(params Vulcan.__Usual[] args) : base(args) { }
		// Protected Fields
		protected GUIElementDateTimePicker oFromDate;
		protected GUIElementDateTimePicker oToDate;
		protected GUIElementComboBox oDateType;
		
		/// <summary>
		/// One-shot flag: ForceDataTypeFromToDate sets it, and the next Draw uses it to pick
		/// from/to mode and then clears it.
		/// </summary>
		protected bool lForceDrawFromToDate;


		public override void Draw(int nX,int nY, ComboBox oCB, Window oWin)
		{
			DynamicGUIDrawer oDrawer;
			string sType = "";
			
			oDrawerProperties.BorderLabel = Languages.Language.GetLang("LANG_DATE_FILTER");
			
			oDrawer = new DynamicGUIDrawer(__Usual.op_Implicit(oDrawerProperties));
			
			// The selection to redraw comes from the passed combo's text, falling back to "any"
			// when no combo is given.
			if (RT.Empty(oCB))
				sType = Languages.Language.GetLang("LANG_ANY");
			else
				sType = (string) oCB.TextValue;
			
			if (lForceDrawFromToDate)
			{
				sType = Languages.Language.GetLang("LANG_FROM_TO_DATE");
				lForceDrawFromToDate=false;
			}
			
			// A previous draw left controls on the window, so they are hidden before new ones are
			// placed over them.
			if (!RT.Empty(oBorder))
				this.Hide();
			
			oDateType = new GUIElementComboBox(new __Array(
				Languages.Language.GetLang("LANG_ANY"),
				Languages.Language.GetLang("LANG_TODAY"),
				Languages.Language.GetLang("LANG_YESTERDAY"),
				Languages.Language.GetLang("LANG_LAST_WEEK"),
				Languages.Language.GetLang("LANG_LAST_30_DAYS"),
				Languages.Language.GetLang("LANG_SINCE_LAST_LOGIN"),
				Languages.Language.GetLang("LANG_FROM_TO_DATE")), 4, __Usual._NIL, __Usual._NIL, false);
			
			oDateType.DefaultVal = sType;
			
			oDrawer.Add(__Usual.op_Implicit(oDateType));
			
			
			
			// The date pickers are created only in from/to mode, so oFromDate and oToDate exist
			// only after such a draw.
			if (sType==Languages.Language.GetLang("LANG_FROM_TO_DATE"))
			{
				oDrawer.Add(Languages.Language.GetLang("LANG_FROM"),__Usual.op_Implicit(oFromDate = new GUIElementDateTimePicker()));
				oDrawer.Add(Languages.Language.GetLang("LANG_TO"),__Usual.op_Implicit(oToDate = new GUIElementDateTimePicker()));
				
				oDateType.DefaultVal = Languages.Language.GetLang("LANG_FROM_TO_DATE");
			}
			
			
			oDrawer.Draw(oWin, new Point(nX,nY));
			
			aElements = oDrawer.GUIElements;
			oBorder = oDrawer.GroupBorder;

			// Exposes the type combo's control so the caller can react to a change of selection,
			// typically by redrawing.
			aCBControlsToGetEventsFrom = new __Array(oDateType.Control);
			
			return;
		}

		/// <summary>
		/// Returns true and arms the flag when the current selection is not from/to; the change
		/// takes effect only on the next Draw.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public virtual bool ForceDataTypeFromToDate(params __Usual[] args)
		{
			bool lForced;
			
			if (__Usual.__InexactNotEquals(oDateType.Value, Languages.Language.GetLang("LANG_FROM_TO_DATE")))
			{
				lForceDrawFromToDate = true;
				lForced=true;
			}
			else
			{
				lForced=false;
			}
			
			return lForced;
		}
		
		public override void GetRestriction(Torvoza.Galtenix.Classes.SearchViewWindowResult oRestriction)
		{
			string sCondition="";
			string sValue="";

			sValue = (string) oDateType.Value;
			// "Any" or an empty selection leaves the restriction untouched.
			if (RT.Empty(sValue) || sValue == Languages.Language.GetLang("LANG_ANY"))
			{
			
			}
			else if (sValue == Languages.Language.GetLang("LANG_FROM_TO_DATE"))
			{
				sCondition = "";
				// Each bound is added only when its picker holds a date, so either end of the
				// range may be left open.
				if (!RT.Empty(oFromDate.Value))
				{
					oRestriction.AddWhereCondition("AND", "log.time::date >= ?", new __Array(oFromDate.Value), Languages.Language.GetLang("LANG_DATE"),RT.Lower(Languages.Language.GetLang("LANG_SEARCH_AFTER")), RT.DToS((__VODate) oFromDate.Value));
				}
				if (!RT.Empty(oToDate.Value))
				{
					oRestriction.AddWhereCondition("AND", "log.time::date <= ?", new __Array(oToDate.Value), Languages.Language.GetLang("LANG_DATE"),RT.Lower(Languages.Language.GetLang("LANG_SEARCH_BEFORE")), RT.DToS((__VODate) oToDate.Value));
				}
			}
			else
			{
				if (sValue == Languages.Language.GetLang("LANG_TODAY"))
				{
					sCondition = "log.time > CURRENT_DATE";
				}
				else if (sValue == Languages.Language.GetLang("LANG_YESTERDAY"))
				{
					sCondition = "(log.time > (CURRENT_DATE-1) AND log.time < CURRENT_DATE)";
				}
				else if (sValue == Languages.Language.GetLang("LANG_LAST_WEEK"))
				{
					sCondition = "log.time > (CURRENT_DATE-7)";
				}
				else if (sValue == Languages.Language.GetLang("LANG_LAST_30_DAYS"))
				{
					sCondition = "log.time > (CURRENT_DATE-31)";
				}
				else if (sValue == Languages.Language.GetLang("LANG_SINCE_LAST_LOGIN"))
				{
					sCondition = "log.time > _current_user_previous_login()";
				}
				else
				{
					// A label matching none of the known options returns without adding a
					// condition.
					Functions.DebugOutput("ERROR - should never happend");
					return;
				}

				// The fixed SQL fragment carries no parameters; the selected label serves as its
				// display text.
				oRestriction.AddWhereCondition("AND", sCondition, new __Array(), Languages.Language.GetLang("LANG_DATE"), " ", sValue);
			}
			return;
		}
		
		/// <summary>
		/// Works only in from/to mode, since the From picker exists only then. For example, 7 sets
		/// the From date to seven days before today.
		/// </summary>
		public virtual void SetRollbackDays(int nDaysToRollBack)
		{
			if (__Usual.__InexactNotEquals(oDateType.Value, Languages.Language.GetLang("LANG_FROM_TO_DATE")))
			{
				Functions.DebugOutput("ERROR: unable to set roolbackdays when type is not from/to data. This must be forced first");
			}
			else
			{
				oFromDate.Value = RT.Today()-nDaysToRollBack;
			}
			
			return;
		}
	}
}
