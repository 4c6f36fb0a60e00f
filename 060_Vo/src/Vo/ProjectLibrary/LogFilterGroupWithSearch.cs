/*
 * Holds one search button that keeps an advanced search, built by the manager, and passes it into
 * the log query. AdvancedSearch asks oManager for a SearchViewWindowResult. SetAdvancedSearch
 * stores it and, once the button exists, shows its description and enables clearing. Draw creates
 * the button again on each call and reapplies any stored search. GetRestriction appends the stored
 * query part, and ClearAdvancedSearch drops it. lOnlyAddClearButton disables the select button,
 * and lFixedSearch disables both buttons.
 */
using Languages;
using Library;
using Torvoza.Galtenix.Classes;
using System.Runtime.CompilerServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using VulcanRTFuncs;
using Functions = VulcanRTFuncs.Functions;

namespace Vo.ProjectLibrary
{
	public class LogFilterGroupWithSearch : LogFilterGroup
	{
		protected bool lOnlyAddClearButton;

		protected bool lFixedSearch;

		protected string cBorderLabel;

		/// <summary>
		/// Null means no search is set. The value survives redraws because Draw reapplies it.
		/// </summary>
		protected SearchViewWindowResult oSearchRestriction;

		protected GUIElementButton oGESearch;

		protected Manager oManager;

		public virtual bool HasOnlyClearButton
		{
			get
			{
				return this.lOnlyAddClearButton;
			}
		}

		/// <summary>VO's Init, as the log window creates the group: the search of the manager's items,
		/// shown under the border label.</summary>
		public LogFilterGroupWithSearch(Torvoza.Galtenix.Classes.Project oProject, Manager oManager, string cBorderLabel, bool lOnlyAddClearButton, bool lFixedSearch)
			: base(__Usual.op_Implicit(oProject))
		{
			this.oManager = oManager;
			this.cBorderLabel = cBorderLabel;
			this.lOnlyAddClearButton = lOnlyAddClearButton;
			this.lFixedSearch = lFixedSearch;
		}

		/// <summary>
		/// Without a manager, the method only writes a debug message and leaves the stored search
		/// unchanged.
		/// </summary>
		public virtual void AdvancedSearch(Window oOwner)
		{
			SearchViewWindowResult advancedSearch;
			if (Functions.Empty(__Usual.op_Implicit(this.oManager)))
			{
				global::Library.Functions.DebugOutput(new __Usual[] { "ERROR: all subclasses must set manager in order to use advanced search!" });
			}
			else
			{
				advancedSearch = this.oManager.GetAdvancedSearch(new __Usual[0]);
				// An empty result leaves the current search in place.
				if (!Functions.Empty(__Usual.op_Implicit(advancedSearch)))
				{
					this.SetAdvancedSearch(advancedSearch);
				}
			}
		}

		/// <summary>
		/// Uses oGESearch, so Draw must already have run. This disables clearing, blanks the shown
		/// text and removes the restriction, so GetRestriction then adds nothing.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public virtual void ClearAdvancedSearch(params __Usual[] a)
		{
			((Control)this.oGESearch.ClearButton).Disable(new __Usual[0]);
			this.oGESearch.SetMethodResult("", "");
			this.oSearchRestriction = null;
		}

		public override void Draw(int nX, int nY, ComboBox oCB, Window oWin)
		{
			this.oDrawerProperties.BorderLabel = this.cBorderLabel;
			DynamicGUIDrawer dynamicGUIDrawer = new DynamicGUIDrawer(new __Usual[] { __Usual.op_Implicit(this.oDrawerProperties) });
			this.oGESearch = new GUIElementButton(new __Usual[] { "AdvancedSearch", 1 });
			dynamicGUIDrawer.Add(new __Usual[] { __Usual.op_Implicit(this.oGESearch) });
			dynamicGUIDrawer.Draw(new __Usual[] { oWin, new Point(new __Usual[] { nX, nY }) });
			// The button was just created and shows nothing yet, so a stored search is applied
			// again to show its description.
			if (!Functions.Empty(this.oSearchRestriction))
			{
				this.SetAdvancedSearch(this.oSearchRestriction);
			}
			if (this.lOnlyAddClearButton)
			{
				((Control)this.oGESearch.SelectButton).Disable(new __Usual[0]);
			}
			// This comes after SetAdvancedSearch, so a fixed search stays locked even though
			// SetAdvancedSearch would not re-enable clearing anyway.
			if (this.lFixedSearch)
			{
				((Control)this.oGESearch.SelectButton).Disable(new __Usual[0]);
				((Control)this.oGESearch.ClearButton).Disable(new __Usual[0]);
			}
			this.aElements = dynamicGUIDrawer.GUIElements;
			this.oBorder = dynamicGUIDrawer.GroupBorder;
		}

		public override void GetRestriction(SearchViewWindowResult oRestriction)
		{
			if (!Functions.Empty(__Usual.op_Implicit(this.oSearchRestriction)))
			{
				oRestriction.AddExistingQueryPart(this.oSearchRestriction);
			}
		}

		public virtual void SetAdvancedSearch(SearchViewWindowResult oSearch)
		{
			this.oSearchRestriction = oSearch;
			// Before Draw, oGESearch is empty, so the search is only stored and is shown later by
			// Draw.
			if (!Functions.Empty(__Usual.op_Implicit(this.oGESearch)))
			{
				this.oGESearch.SetMethodResult(this.oSearchRestriction.WhereConditionDescription, "");
				if (!this.lFixedSearch)
				{
					((Control)this.oGESearch.ClearButton).Enable(new __Usual[0]);
				}
			}
		}
	}
}
