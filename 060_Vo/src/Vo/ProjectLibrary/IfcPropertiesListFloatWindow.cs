/*
 * Shows database rows for one or more IFC objects in a dialog with three tabbed name/value lists
 * and navigation buttons. FillByIfcObject and FillByIfcObjects turn the objects into id strings,
 * then either fill directly or pass the list to _FillMultiple, which keeps it in aIds for
 * previous/next. _Fill runs the query picked by the selected tab for one id and loads the rows,
 * grouped, into that tab's list, storing the id in cCurrID so TabSelect can refill after a tab
 * change. ButtonClick steps through aIds with wrap-around and can ask the owner to zoom to the
 * matching object kept in aObjects.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Vo.Library;
using Torvoza.Galtenix.Classes;
using soltaDex;

namespace Vo.ProjectLibrary
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class IfcPropertiesListFloatWindow : Vulcan.VO.DialogWindow
	{
		/// <summary>
		/// VO's Init(oOwner, oProject) as SplitWindowWithIfcPane makes its IFC data pane: the project whose EDM
		/// connection _Fill queries, the tab control whose page picks the query (PROP properties, REP representation,
		/// REL relations), each page a name/value list from _BuildListView, and over them the buttons ButtonClick
		/// handles: previous/next through several objects with their counter (shown by _FillMultiple) and zoom.
		/// </summary>
		public IfcPropertiesListFloatWindow(params Vulcan.__Usual[] args) : base(args)
		{
			// The second argument is taken as the project; with fewer arguments, or one that is
			// not a Project, oProject stays null.
			oProject = args.Length > 1 ? __Usual.ToObject(args[1]) as Project : null;
			int nWidth = (int)VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(CanvasArea), "Width");
			int nHeight = (int)VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(CanvasArea), "Height");
			// The buttons and counter sit in a strip along the bottom of the canvas, while the tab
			// control gets the height minus 30.
			oPBPrev = new Vulcan.VO.PushButton(this, -1, new Vulcan.VO.Point(5, nHeight - 25), new Vulcan.VO.Dimension(25, 20), "<");
			oPBPrev.ToolTipText = Torvoza.Galtenix.Language.Language.GetLang("LANG_PREVIOUS");
			oFT = new Vulcan.VO.FixedText(this, -1, new Vulcan.VO.Point(35, nHeight - 22), new Vulcan.VO.Dimension(50, 20), "");
			oPBNext = new Vulcan.VO.PushButton(this, -1, new Vulcan.VO.Point(90, nHeight - 25), new Vulcan.VO.Dimension(25, 20), ">");
			oPBNext.ToolTipText = Torvoza.Galtenix.Language.Language.GetLang("LANG_NEXT");
			oPBZoom = new Vulcan.VO.PushButton(this, -1, new Vulcan.VO.Point(125, nHeight - 25), new Vulcan.VO.Dimension(80, 20), Torvoza.Galtenix.Language.Language.GetLang("LANG_ZOOM_IN"));
			oPBZoom.Show();
			oTab = new MyTabControl(this, -1, new Vulcan.VO.Point(0, 0), new Vulcan.VO.Dimension(nWidth, nHeight - 30));
			oTab.OwnerAlignment = 10;
			// Each _BuildListView call overwrites oListView, so its value is copied out right
			// after each call. PROP is built last, which leaves oListView pointing at the
			// properties list that _Fill and _Clear use.
			Vulcan.VO.DialogWindow oRel = this._BuildListView();
			oListViewRel = oListView;
			Vulcan.VO.DialogWindow oRep = this._BuildListView();
			oListViewRep = oListView;
			oTab.AppendTab(new __Symbol("PROP"), Torvoza.Galtenix.Language.Language.GetLang("LANG_PROPERTIES"), this._BuildListView());
			oTab.AppendTab(new __Symbol("REP"), Torvoza.Galtenix.Language.Language.GetLang("LANG_REPRESENTATION"), oRep);
			oTab.AppendTab(new __Symbol("REL"), Torvoza.Galtenix.Language.Language.GetLang("LANG_RELATIONS"), oRel);
			oTab.SelectTab(new __Symbol("PROP"));
			oTab.Show();
		}
		/// <summary>
		/// oListView is the PROP list, oListViewRep the REP list and oListViewRel the REL list.
		/// </summary>
		protected Vulcan.VO.ListView oListView, oListViewRep, oListViewRel;
		protected Project oProject;
		protected MyTabControl oTab;
		/// <summary>
		/// Id most recently passed to _Fill; TabSelect and the zoom and navigation buttons look it
		/// up.
		/// </summary>
		protected string cCurrID;
		protected Vulcan.VO.PushButton oPBNext, oPBPrev, oPBZoom;
		protected Vulcan.VO.FixedText oFT;
		/// <summary>
		/// Ids navigated by previous/next, one-based in VO terms; it is set empty when only one
		/// object is shown.
		/// </summary>
		protected __Array aIds;
		protected string cCurrGUID;
		/// <summary>
		/// The objects last given to FillByIfcObjects; zoom picks one by the position of cCurrID in
		/// aIds.
		/// </summary>
		protected __Array aObjects;

		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public virtual Vulcan.VO.DialogWindow _BuildListView(params __Usual[] a)
		{
			Vulcan.VO.DialogWindow d;
			Vulcan.VO.ListViewColumn lv;
			// Each list lives in its own child dialog, which becomes the page content for
			// AppendTab.
			d = new Vulcan.VO.DialogWindow(new __Usual((object)this), (__Usual)"IDD_DEFDLG", (__Usual)false);
			oListView = new Vulcan.VO.ListView(new __Usual((object)d), (__Usual)(-1), new __Usual((object)new Vulcan.VO.Point()),
				new __Usual((object)new Vulcan.VO.Dimension(
					VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(d.CanvasArea), "Width"),
					VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(d.CanvasArea), "Height"))));
			oListView.OwnerAlignment = (__Usual)10;
			oListView.SetStyle((__Usual)0x00800000u, (__Usual)false);
			d.Show();
			// Only NAME and VALUE columns are created, 10 and 18 wide.
			lv = new Vulcan.VO.ListViewColumn((__Usual)10);
			lv.NameSym = (__Usual)new __Symbol("NAME");
			lv.Caption = (__Usual)Torvoza.Galtenix.Language.Language.GetLang("LANG_NAME");
			oListView.AddColumn(new __Usual((object)lv));
			lv = new Vulcan.VO.ListViewColumn((__Usual)18);
			lv.NameSym = (__Usual)new __Symbol("VALUE");
			lv.Caption = (__Usual)Torvoza.Galtenix.Language.Language.GetLang("LANG_VALUE");
			oListView.AddColumn(new __Usual((object)lv));
			oListView.ViewAs((__Usual)new __Symbol("REPORTVIEW"));
			oListView.Show();
			return d;
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { "oBEvent" })]
		public override __Usual ButtonClick(params __Usual[] a)
		{
			__Usual oBEvent = default(__Usual);
			if (a != null && a.Length > 0)
			{
				oBEvent = a[0];
			}
			int nI, nI2;
			IfcRoot oObject = null;
			__Usual oControl = VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oBEvent), "Control");
			if (oControl == new __Usual((object)oPBZoom))
			{
				if (VulcanRTFuncs.Functions.IsMethod(__Usual.ToObject(Owner), "ZOOMIFCVIEWERTOINSTANCE"))
				{
					// AScan returns 0 when cCurrID is not in aIds, as after a single-object fill,
					// and the first object is then used. Example: aIds {"12","40","7"} with
					// cCurrID "40" gives nI 2 and aObjects element 1.
					nI = (int)VulcanRTFuncs.Functions.AScan((__Usual)aIds, (__Usual)cCurrID);
					if (!VulcanRTFuncs.Functions.Empty((__Usual)aObjects))
					{
						if (nI == 0)
						{
							oObject = (IfcRoot)__Usual.ToObject(aObjects.__GetElement(0));
						}
						else if (VulcanRTFuncs.Functions.ALen(aObjects) >= (uint)nI)
						{
							oObject = (IfcRoot)__Usual.ToObject(aObjects.__GetElement(nI - 1));
						}
						// The zoom request is sent only if an object was found; the owner receives
						// its GUID.
						if (!VulcanRTFuncs.Functions.Empty(new __Usual((object)oObject)))
						{
							VulcanRTFuncs.Functions.__InternalSend(Owner, "ZoomIfcViewerToInstance", new __Usual[] { (__Usual)oObject.GUID });
						}
					}
				}
			}
			if (oControl == new __Usual((object)oPBNext) || oControl == new __Usual((object)oPBPrev))
			{
				// Example with three ids: at position 3, Next makes 4, which wraps to 1 and shows
				// "1/3". At position 1, Prev makes 0, which wraps to 3.
				nI = (int)VulcanRTFuncs.Functions.AScan((__Usual)aIds, (__Usual)cCurrID);
				nI2 = (int)VulcanRTFuncs.Functions.ALen(aIds);
				if (oControl == new __Usual((object)oPBNext))
				{
					nI++;
					if (nI > nI2)
					{
						nI = 1;
					}
				}
				else if (oControl == new __Usual((object)oPBPrev))
				{
					nI--;
					if (nI < 1)
					{
						nI = nI2;
					}
				}
				// fill new view
				this._Fill((string)aIds.__GetElement(nI - 1));
				oFT.TextValue = (__Usual)(VulcanRTFuncs.Functions.AsString((__Usual)nI) + "/" + VulcanRTFuncs.Functions.AsString((__Usual)nI2));
			}
			// The base handler runs on every click, whether or not one of these buttons was
			// pressed.
			return base.ButtonClick(oBEvent);
		}

		private void _Clear()
		{
			oListView.DeleteAll();
			oListViewRep.DeleteAll();
			oListViewRel.DeleteAll();
		}

		private void _Fill(string cID)
		{
			edmiTable oTable;
			EDMIConnection oConn;
			int i, j;
			Vulcan.VO.ListViewItem oLVI;
			Vulcan.VO.ListView oLV;
			string cGroup = "";
			oConn = oProject.EDM;
			this.Pointer = new __Usual((object)new Vulcan.VO.Pointer((__Usual)5));
			if (!VulcanRTFuncs.Functions.Empty((__Usual)aIds))
			{
				// An id that is not among the navigated ids hides the navigation controls. An
				// empty aIds leaves them as they are.
				if (VulcanRTFuncs.Functions.AScan((__Usual)aIds, (__Usual)cID) == 0u)
				{
					oPBNext.Hide();
					oPBPrev.Hide();
					oFT.Hide();
				}
			}
			cCurrID = cID;
			// The selected tab decides both the query and which list receives its rows.
			if (oTab.SelectedTab == (__Usual)new __Symbol("PROP"))
			{
				oTable = (edmiTable)oConn.ExecuteQuerySimple("torvoza_edm", "getAllProperties", new __Array(new __Usual[] { (__Usual)cID }), false);
				oLV = oListView;
			}
			else if (oTab.SelectedTab == (__Usual)new __Symbol("REP"))
			{
				oTable = (edmiTable)oConn.ExecuteQuerySimple("galtenix_properties", "getRepresentationInfo", new __Array(new __Usual[] { (__Usual)cID }), false);
				oLV = oListViewRep;
			}
			else
			{
				oTable = (edmiTable)oConn.ExecuteQuerySimple("galtenix_properties", "getRelationInfo", new __Array(new __Usual[] { (__Usual)cID }), false);
				oLV = oListViewRel;
			}
			// The target list is cleared before the success check, so a failed or empty query
			// leaves it blank.
			oLV.RemoveAllGroups();
			oLV.DeleteAll();
			if (!oConn.Success() || oTable.NumberOfRows == 0)
			{
				this.Pointer = new __Usual((object)new Vulcan.VO.Pointer((__Usual)6));
				return;
			}
			j = 1;
			oLV.EnableGroupView();
			// At most 301 rows are read, indices 0 to 300.
			for (i = 0; i <= Math.Min(oTable.NumberOfRows - 1, 300); i++)
			{
				// Rows whose value is the text INDETERMINATE are skipped entirely.
				if (oTable.CellTextByName(i, "Value_") != "INDETERMINATE")
				{
					// A new group starts whenever GroupName differs from the previous kept row,
					// with ids counting from 1. Example: groups A, A, B, A give ids 1, 1, 2, 3, so
					// a name that comes back later gets a fresh group.
					if (!global::Library.Functions.StrEquals(oTable.CellTextByName(i, "GroupName"), cGroup))
					{
						cGroup = oTable.CellTextByName(i, "GroupName");
						oLV.AddGroup((__Usual)(j++), (__Usual)cGroup);
					}
					oLVI = new Vulcan.VO.ListViewItem();
					oLVI.SetText((__Usual)oTable.CellTextByName(i, "Name"), (__Usual)new __Symbol("NAME"));
					oLVI.SetText((__Usual)oTable.CellTextByName(i, "Value_"), (__Usual)new __Symbol("VALUE"));
					oLVI.SetText((__Usual)oTable.CellTextByName(i, "Descr"), (__Usual)new __Symbol("DESCRIPTION"));
					oLVI.SetText((__Usual)oTable.CellTextByName(i, "Unit"), (__Usual)new __Symbol("UNIT"));
					oLV.AddItem(new __Usual((object)oLVI));
					// The item just added is identified by the current item count and placed in
					// the latest group, j - 1.
					oLV.SetItemGroupId(oLV.ItemCount, (__Usual)(j - 1));
				}
			}
			this.Pointer = new __Usual((object)new Vulcan.VO.Pointer((__Usual)6));
		}

		public virtual void FillByIfcObject(IfcRoot oIfcRoot)
		{
			this.FillByIfcObjects(new __Array(new __Usual[] { new __Usual((object)oIfcRoot) }));
		}

		public virtual void FillByIfcObjects(__Array aObjects)
		{
			IfcRoot x;
			__Array y;
			uint i, zS1;
			this.aObjects = aObjects;
			y = new __Array(new __Usual[0]);
			for (i = 1; i <= VulcanRTFuncs.Functions.ALen(aObjects); i++)
			{
				x = (IfcRoot)__Usual.ToObject(aObjects.__GetElement((int)i - 1));
				// A nonzero numeric ID is preferred and stored as a string. Otherwise a non-empty
				// GUID is used. An object with neither is only logged and contributes no id.
				if (x.ID != 0)
				{
					VulcanRTFuncs.Functions.AAdd(y, (__Usual)VulcanRTFuncs.Functions.AsString((__Usual)x.ID));
				}
				else if (!VulcanRTFuncs.Functions.Empty((__Usual)x.GUID))
				{
					VulcanRTFuncs.Functions.AAdd(y, (__Usual)x.GUID);
				}
				else
				{
					global::Library.Functions.DebugOutput((__Usual)"Object had no ID or GUID", new __Usual((object)x));
				}
			}
			zS1 = VulcanRTFuncs.Functions.ALen(y);
			// Exactly one id clears aIds and hides the navigation, so a later _Fill for that id
			// does not treat it as missing.
			if (zS1 == 1u)
			{
				aIds = new __Array(new __Usual[0]);
				oPBNext.Hide();
				oPBPrev.Hide();
				oFT.Hide();
				this._Fill((string)y.__GetElement(0));
			}
			else if (VulcanRTFuncs.Functions.ALen(y) > 1u)
			{
				this._FillMultiple(y);
			}
			else
			{
				// With no usable ids, all three lists are emptied.
				this._Clear();
			}
		}

		private void _FillMultiple(__Array a)
		{
			if (VulcanRTFuncs.Functions.ALen(a) != 0u)
			{
				// The ids are stored and navigation shown only for more than one id. The first id
				// is always the one displayed.
				if (VulcanRTFuncs.Functions.ALen(a) > 1u)
				{
					aIds = a;
					oPBNext.Show();
					oPBPrev.Show();
					oFT.Show();
				}
				this._Fill((string)a.__GetElement(0));
			}
			// The counter always starts at 1, over the length of aIds.
			oFT.TextValue = (__Usual)("1/" + VulcanRTFuncs.Functions.AsString((__Usual)VulcanRTFuncs.Functions.ALen(aIds)));
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { "oCNE" })]
		public override __Usual TabSelect(params __Usual[] a)
		{
			__Usual oCNE = default(__Usual);
			if (a != null && a.Length > 0)
			{
				oCNE = a[0];
			}
			this.Pointer = new __Usual((object)new Vulcan.VO.Pointer((__Usual)5));
			// The base handler runs first, so SelectedTab already names the new tab when _Fill
			// chooses its query and list.
			base.TabSelect(oCNE);
			this._Fill(cCurrID);
			__Symbol nTab;
			nTab = (__Symbol)oTab.SelectedTab;
			oTab.SelectTab((__Usual)nTab);
			this.Pointer = new __Usual((object)new Vulcan.VO.Pointer((__Usual)6));
			return __Usual._NIL;
		}
	}
}
