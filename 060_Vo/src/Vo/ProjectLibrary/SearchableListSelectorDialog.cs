/*
 * A list selector dialog that adds a New button and a search box to its list, and answers the
 * selected id, name and field values either from the highlighted row or from an item that a
 * subclass's New created. The constructor places both controls and reads the project from the
 * second argument. EditChange runs Search whenever the search box's text changes, and Search seeks
 * that text in the list and selects the row it finds. Subclasses set symIdCol and override New,
 * which stores the created record in oNewItem so the getters return it instead of the row.
 */
#region Using Directives

using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using static VulcanRTFuncs.Functions;

using VulcanRTFuncs;
#endregion

namespace Vo.ProjectLibrary
{
	public class SearchableListSelectorDialog : Vo.Library.ListSelectorDialog
	{
		/// <summary>
		/// VO's Init (owner, project [, width, height]): the list selector with, left of OK/Cancel, a search
		/// box (Enter seeks the typed text in the list) and a New button (New: the subclass creates an item).
		/// </summary>
		public SearchableListSelectorDialog(params Vulcan.__Usual[] args) : base(args)
		{
			// The project is the second argument; a missing or non-Project value leaves oProject
			// null instead of throwing.
			oProject = __Usual.ToObject(args != null && args.Length > 1 ? args[1] : __Usual._NIL) as Torvoza.Galtenix.Classes.Project;
			int nWidth = (int)IVarGet(__Usual.ToObject(this.CanvasArea), "Width");
			PushButton oNewButton = new PushButton(this, 3, new Point(10, 9), new Dimension(80, 20));
			oNewButton.HyperLabel = new HyperLabel(new __Symbol("NEW"), Languages.Language.GetLang("LANG_NEW"));
			oNewButton.Show();
			// The search box starts right of the New button and is 300 narrower than the canvas,
			// but at least 80 wide: a canvas width of 500 gives 200, and one of 350 gives 80.
			oSearchSLE = new Vo.Library.SearchSLE(this, 4, new Point(100, 9), new Dimension(Max(nWidth - 300, 80), 20));
			oSearchSLE.Show();
		}


		protected Vo.Library.SearchSLE oSearchSLE;

		protected Torvoza.Galtenix.Classes.Project oProject;

		/// <summary>
		/// Set by a subclass's New; while it is non-empty, GetSelectedId, GetSelectedName and
		/// GetSelectedValues answer from it instead of from the list selection.
		/// </summary>
		protected Torvoza.Galtenix.Classes.DBRecord oNewItem;

		/// <summary>
		/// Symbol of the column that holds the row id, read by GetSelectedId and GetSelectedValues;
		/// subclasses assign it.
		/// </summary>
		protected __Symbol symIdCol;

		#region  METHODS

		[ClipperCallingConvention("oControlEvent")]
        public override __Usual EditChange(params __Usual[] args)
        {
            __Usual oControlEvent = default(__Usual);

            // EditChange(oControlEvent)
            if (args != null && args.Length > 0)
                oControlEvent = args[0];
            // Only edits in the search box trigger a seek; changes in other edit controls are
            // ignored.
            if (IVarGet(__Usual.ToObject(oControlEvent), "Control") == (__Usual)oSearchSLE)
                Search();
            return __Usual._NIL;
        }




        public override void FillListView(Vo.Library.SQLQuery oQuery)
		{
			// BuildListView runs before every fill, so the list view reflects the settings current
			// at fill time.
			BuildListView();
			base.FillListView(oQuery);
		}

		/// <summary>
		/// Parses the id column's text with Val, so a row reading "42" gives 42; with neither a new
		/// item nor a selected row the result is 0.
		/// </summary>
		[ClipperCallingConvention()]
        public virtual int GetSelectedId(params __Usual[] args)
        {
            // GetSelectedId()
            return VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oNewItem)) ? (!VulcanRTFuncs.Functions.Empty((__Usual)GetSelectedItem) ? (int)VulcanRTFuncs.Functions.Val((string)GetSelectedItem.GetText((__Usual)symIdCol)) : 0) : oNewItem.ID;
        }

        /// <summary>
        /// Without a new item, returns the NAME column of the selected row, or an empty string when
        /// nothing is selected.
        /// </summary>
        [ClipperCallingConvention()]
        public virtual string GetSelectedName(params __Usual[] args)
        {
            // GetSelectedName()
            return VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oNewItem)) ? (!VulcanRTFuncs.Functions.Empty((__Usual)GetSelectedItem) ? (string)GetSelectedItem.GetText((__Usual)new __Symbol("NAME")) : "") : oNewItem.Name;
        }

        /// <summary>
        /// For a new item only symIdCol and NAME are answered, each as a one-element array with the
        /// id turned into a string; any other field falls back to the base lookup.
        /// </summary>
        public override __Array GetSelectedValues(__Symbol sField)
        {
            // GetSelectedValues(sField)
            return VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oNewItem)) ? base.GetSelectedValues(sField) : (sField == symIdCol ? new __Array(new __Usual[] { (__Usual)AsString((__Usual)oNewItem.ID) }) : (sField == new __Symbol("NAME") ? new __Array(new __Usual[] { (__Usual)oNewItem.Name }) : base.GetSelectedValues(sField)));
        }

        /// <summary>
        /// Only writes a debug message here; a subclass must override it to create the item and set
        /// oNewItem.
        /// </summary>
        [ClipperCallingConvention()]
        public virtual void New(params __Usual[] args)
        {
            // New()
            global::Library.Functions.DebugOutput((__Usual)"ERROR: must be overwritten");
        }

        [ClipperCallingConvention()]
        public virtual __Usual Search(params __Usual[] args)
        {
            // Search()
            ListViewItem oItem = (ListViewItem)__Usual.ToObject(oListView.Seek(oSearchSLE.TextValue, (__Usual)0, __Usual._NIL, (__Usual)true, (__Usual)true));
            // When the seek finds no row, the selection stays as it was.
            if (!VulcanRTFuncs.Functions.Empty((__Usual)oItem))
            {
                oItem.Selected = (__Usual)true;
                oItem.Focused = (__Usual)true;
                oListView.SetItemAttributes((__Usual)oItem);
            }
            return __Usual._NIL;
        }

        #endregion METHODS


    }

}
