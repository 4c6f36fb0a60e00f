/*
 * Builds a bordered group of text fields for filtering log entries and turns what the user typed
 * into SQL conditions. Draw creates the fields and lays them out through a DynamicGUIDrawer,
 * adding a number field only when IncludeNumberFilter was set true beforehand. GetRestriction
 * later reads those same fields, so Draw must run first. Each trimmed, non-empty value becomes an
 * AND condition that uses ILIKE, with the text wrapped in % and every * turned into %, together
 * with a label and the typed text for the readable description.
 */
using Languages;
using Library;
using Torvoza.Galtenix.Classes;
using System.Runtime.CompilerServices;
using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;
using Functions = VulcanRTFuncs.Functions;

namespace Vo.ProjectLibrary
{
	public class LogFilterGroupLogData : LogFilterGroup
	{
		protected GUIElementText oGENewVal;

		protected GUIElementText oGEOldVal;

		protected GUIElementText oGEUsername;

		protected GUIElementText oGENote;

		/// <summary>
		/// Defaults to false and is set only through IncludeNumberFilter; both Draw and
		/// GetRestriction read it.
		/// </summary>
		protected bool lIncludeNumberFilter;

		protected GUIElementText oGENumber;

		/// <summary>
		/// Write-only, and it must be set before Draw. It must keep the same value until
		/// GetRestriction runs, or that method may read a number field that was never created.
		/// </summary>
		public virtual bool IncludeNumberFilter
		{
			set
			{
				this.lIncludeNumberFilter = value;
			}
		}

		public LogFilterGroupLogData(Torvoza.Galtenix.Classes.Project oProject) : base(__Usual.op_Implicit(oProject))
		{
		}

		public override void Draw(int nX, int nY, ComboBox oCB, Window oWin)
		{
			this.oDrawerProperties.BorderLabel = Language.GetLang("LANG_LOGG_DATA_FILTER");
			DynamicGUIDrawer dynamicGUIDrawer = new DynamicGUIDrawer(new __Usual[] { __Usual.op_Implicit(this.oDrawerProperties) });
			// The number field is created only here. GetRestriction checks the same flag, so
			// oGENumber is never touched when the filter is off.
			if (this.lIncludeNumberFilter)
			{
				this.oGENumber = new GUIElementText(new __Usual[0]);
				dynamicGUIDrawer.Add(new __Usual[] { Language.GetLang("LANG_NO"), __Usual.op_Implicit(this.oGENumber) });
			}
			this.oGEOldVal = new GUIElementText(new __Usual[0]);
			dynamicGUIDrawer.Add(new __Usual[] { Language.GetLang("LANG_OLD_VALUE"), __Usual.op_Implicit(this.oGEOldVal) });
			this.oGENewVal = new GUIElementText(new __Usual[0]);
			dynamicGUIDrawer.Add(new __Usual[] { Language.GetLang("LANG_NEW_VALUE"), __Usual.op_Implicit(this.oGENewVal) });
			this.oGEUsername = new GUIElementText(new __Usual[0]);
			dynamicGUIDrawer.Add(new __Usual[] { Language.GetLang("LANG_USERNAME"), __Usual.op_Implicit(this.oGEUsername) });
			this.oGENote = new GUIElementText(new __Usual[0]);
			dynamicGUIDrawer.Add(new __Usual[] { Language.GetLang("LANG_NOTE"), __Usual.op_Implicit(this.oGENote) });
			// Lays out the collected labels and fields in oWin with the group's top-left corner at
			// (nX, nY).
			dynamicGUIDrawer.Draw(new __Usual[] { oWin, new Point(new __Usual[] { nX, nY }) });
			// Stores the drawn elements and border in the base-class fields.
			this.aElements = dynamicGUIDrawer.GUIElements;
			this.oBorder = dynamicGUIDrawer.GroupBorder;
		}

		public override void GetRestriction(SearchViewWindowResult oRestriction)
		{
			string cTyped = "";
			if (this.lIncludeNumberFilter)
			{
				// AllTrim means a value of only spaces counts as empty and adds no condition.
				cTyped = Functions.AllTrim((string)this.oGENumber.Value);
				if (!Functions.Empty(cTyped))
				{
					// For example, typing "ab*c" binds the parameter "%ab%c%", so the value
					// matches anywhere and * acts as a wildcard.
					oRestriction.AddWhereCondition("AND", "REPLACE_WITH_OLD_FIELD_ID ILIKE ?", new __Array(new __Usual[] { (__Usual)("%" + Functions.StrTran(cTyped, "*", "%") + "%") }), Language.GetLang("LANG_NO"), Functions.Lower(Language.GetLang("LANG_CONTAINS")), cTyped);
				}
			}
			// cTyped is reused for each field. The conditions are added in the same order as the
			// fields were drawn.
			cTyped = Functions.AllTrim((string)this.oGEOldVal.Value);
			if (!Functions.Empty(cTyped))
			{
				oRestriction.AddWhereCondition("AND", "log.old_value ILIKE ?", new __Array(new __Usual[] { (__Usual)("%" + Functions.StrTran(cTyped, "*", "%") + "%") }), Language.GetLang("LANG_OLD_VALUE"), Functions.Lower(Language.GetLang("LANG_CONTAINS")), cTyped);
			}
			cTyped = Functions.AllTrim((string)this.oGENewVal.Value);
			if (!Functions.Empty(cTyped))
			{
				oRestriction.AddWhereCondition("AND", "log.new_value ILIKE ?", new __Array(new __Usual[] { (__Usual)("%" + Functions.StrTran(cTyped, "*", "%") + "%") }), Language.GetLang("LANG_NEW_VALUE"), Functions.Lower(Language.GetLang("LANG_CONTAINS")), cTyped);
			}
			cTyped = Functions.AllTrim((string)this.oGEUsername.Value);
			if (!Functions.Empty(cTyped))
			{
				oRestriction.AddWhereCondition("AND", "log.username ILIKE ?", new __Array(new __Usual[] { (__Usual)("%" + Functions.StrTran(cTyped, "*", "%") + "%") }), Language.GetLang("LANG_USERNAME"), Functions.Lower(Language.GetLang("LANG_CONTAINS")), cTyped);
			}
			cTyped = Functions.AllTrim((string)this.oGENote.Value);
			if (!Functions.Empty(cTyped))
			{
				oRestriction.AddWhereCondition("AND", "log.note ILIKE ?", new __Array(new __Usual[] { (__Usual)("%" + Functions.StrTran(cTyped, "*", "%") + "%") }), Language.GetLang("LANG_NOTE"), Functions.Lower(Language.GetLang("LANG_CONTAINS")), cTyped);
			}
		}
	}
}
