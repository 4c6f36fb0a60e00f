/*
 * Shows one item's flag data as a vertical stack of pages inside a scrollable child window: an
 * optional heading page, one sub window per flag cache, and picture windows added afterwards.
 * DrawControls rebuilds the stack from aFlagCaches and oProperties, adding up the total content
 * height in nHeight, and __UpdateScrollbar turns that height into the scroll range. Load hands the
 * shared field data manager to every page, and Save, ClearAll, SetReadOnly and the Word and Excel
 * exports also walk aSubWindows in order. Notify tracks unsaved edits in lEdited and the caption,
 * and QueryClose and Load ask about saving through _QuerySave.
 */
using System;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using VulcanRTFuncs;
using Constants = VulcanVOWin32APILibrary.Constants;

namespace Vo.ProjectLibrary
{
	/// <exclude/>
	public class FlatFlagWindow : ChildAppWindow
	{
		/// <summary>
		/// VO's Init(oOwner, oProject), the part every flat flag window shares: the project, the default drawing
		/// properties (the subclasses change what differs) and the vertical scroll bar DrawControls and
		/// __UpdateScrollbar move. The flag caches are set by the subclass or through FlagCaches. The panels'
		/// context menus hold no actions of their own, only the export items DrawControls adds.
		/// </summary>
		public FlatFlagWindow(params Vulcan.__Usual[] args) : base(args)
		{
			// Any second argument that is not a Project leaves oProject null, because the as cast
			// yields null rather than throwing.
			oProject = args.Length > 1 ? __Usual.ToObject(args[1]) as Torvoza.Galtenix.Classes.Project : null;
			oProperties = new FlatFlagWindowProperties();
			oSB = new WindowVerticalScrollBar(this);
			aSubWinContextMenuAIDS = new __Array(new __Usual[0]);
		}
		
		// Info: To ease navigation, user defined methods can be searched
		// via the keyword "region" or "endregion".
		// This is only a visual guide without any influence on the execution!
		#region User defined component members
		protected __Array aSubWindows;
		/// <summary>
		/// One entry per page that DrawControls builds; changing it has no effect until the next
		/// DrawControls or Load.
		/// </summary>
		protected __Array aFlagCaches;
		protected Torvoza.Galtenix.Classes.Project oProject;
		protected Torvoza.Galtenix.Classes.FieldDataManager oFieldDataManager;
		
		/// <summary>
		/// Set by an EDITED notification and cleared by SAVED; _QuerySave and HasChanged read it.
		/// </summary>
		protected bool lEdited;
		protected bool lIsReadOnly;
		/// <summary>
		/// The label column width that Load passes to DrawControls, where 0 falls back to 150.
		/// </summary>
		protected int nLabelWidth;
		/// <summary>
		/// Total content height in pixels: the top padding plus 10, plus each visible page's height
		/// plus 10. __UpdateScrollbar compares it with the canvas height.
		/// </summary>
		protected int nHeight;
		protected __Array aSubWinContextMenuAIDS;
		protected WindowVerticalScrollBar oSB;
		/// <summary>
		/// True only while the content is taller than the canvas; __UpdateScrollbar sets it and
		/// reads it for its follow-up scroll.
		/// </summary>
		protected bool lActiveScrollbar;
		protected FlatFlagWindowProperties oProperties;
		protected DynamicCacheFilter oDynamicCacheFilter;
		#endregion

		[ClipperCallingConvention(new string[] { })]
		public virtual unsafe void __UpdateScrollbar(params __Usual[] a)
		{
			if (Functions.Empty(oSB))
				return;

			// Example: nHeight 900 on a 600 high canvas gives the range 0 to 300; nHeight 500
			// gives 0 to 0 and no active bar.
			if ((__Usual)nHeight < Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Height"))
			{
				oSB.Range = new Range(0, 0);
				lActiveScrollbar = false;
			}
			else
			{
				oSB.Range = new Range(0, (__Usual)nHeight - Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Height"));
				lActiveScrollbar = true;
			}

			// Controleer op een volgende scroll.
			if (Functions.Empty(aSubWindows)) return;

			// The last page is the lowest one, because DrawControls places each page below the
			// previous one at a smaller origin Y.
			TabDialogPage oSubW = (TabDialogPage)__Usual.ToObject(aSubWindows.__GetElement((int)Functions.ALen(aSubWindows) - 1));

			// With an active bar, a bottom page whose origin is more than 10 above the canvas
			// bottom means the content has moved too far, so the window is scrolled by the
			// surplus, for example 40 for an origin Y of 50.
			if (lActiveScrollbar && (Functions.IVarGet(__Usual.ToObject(oSubW.Origin), "Y") > 10))
				VulcanVOWin32APILibrary.Functions.ScrollWindow(Handle(), 0, (int)(Functions.IVarGet(__Usual.ToObject(oSubW.Origin), "Y") - 10), null, null);

			// Only the first page with a nonzero height is checked, because of the unconditional
			// break; zero-height pages are skipped.
			for (uint i = 1; i <= Functions.ALen(aSubWindows); i++)
			{
				oSubW = (TabDialogPage)__Usual.ToObject(aSubWindows.__GetElement((int)i - 1));

				if (Functions.IVarGet(__Usual.ToObject(oSubW.Size), "Height") == 0)
					continue;

				// Without an active bar, the top edge of the first visible page (origin Y plus
				// height) must stay 10 below the canvas top; any overshoot is scrolled away.
				if ( (!lActiveScrollbar) && ((Functions.IVarGet(__Usual.ToObject(oSubW.Origin), "Y") + Functions.IVarGet(__Usual.ToObject(oSubW.Size), "Height")) > (Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Height") - 10)) )
				{
					VulcanVOWin32APILibrary.Functions.ScrollWindow(Handle(), 0, (int)(Functions.IVarGet(__Usual.ToObject(oSubW.Origin), "Y") + Functions.IVarGet(__Usual.ToObject(oSubW.Size), "Height") - (Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Height") - 10)), null, null);
				}
				break;
			}
		}

		/// <summary>
		/// Skips the reload when the manager already holds this same item and no reload is forced.
		/// Otherwise it calls Load without the save prompt.
		/// </summary>
		public virtual bool LoadWithForced(Torvoza.Galtenix.Classes.DBItem oItem, bool lForceReload){
			if(( !Functions.Empty(__Usual.op_Implicit(oFieldDataManager)) )&&( !Functions.Empty(__Usual.op_Implicit(oFieldDataManager.Item)) )&&( oFieldDataManager.Item == oItem)&&( !lForceReload)){
				return true;
			}
			return this.Load(oItem, false);

		}

		[ClipperCallingConvention(new string[] { })]
		public virtual void ClearAll(params __Usual[] a)
		{
			// Alle sub GECs moeten gereset worden als de hoofd GEC wordt gereset.

			for (uint i = 1; (i <= Functions.ALen(aSubWindows)); i++)
			{
				// Other page kinds in the stack, such as the heading or picture windows, have
				// nothing to reset here.
				if (Functions.IsInstanceOfUsual(aSubWindows.__GetElement((int)i - 1), "FLATFLAGSUBWINDOW"))
				{
					FlatFlagSubWindow oFFSW = (FlatFlagSubWindow)__Usual.ToObject(aSubWindows.__GetElement((int)i - 1));
					
					oFFSW.GUIElementCollection.ClearAll();
				}
			}
		}

		[ClipperCallingConvention(new string[] { "oEvent" })]
		public override unsafe __Usual Dispatch(params __Usual[] a)
		{
			__Usual uEvent = __Usual._NIL;
			if ((a != null) && (a.Length > 0))
				uEvent = a[0];

			// The high word of a WM_MOUSEWHEEL wParam is the signed wheel delta, so a value above
			// 32767 is negative when read as a short. The low word holds the key flags.
			Event oEvent = (Event)__Usual.ToObject(uEvent);
			if ((!Functions.Empty(oEvent)) && (oEvent.uMsg == Constants.WM_MOUSEWHEEL))
			{
				// Verantwoording voor mouseWheel actie doorsturen naar Vulcan window.
                if (Functions.HiWord(oEvent.wParam) > 32767) // Scrol naar beneden.
                {
                    // A line step is used only when Shift is the sole key flag; any other
                    // combination pages. The posted WM_VSCROLL reaches VerticalScroll later,
                    // through the message queue.
                    if ((short)Functions.LoWord(oEvent.wParam) == Constants.MK_SHIFT)
                        VulcanVOWin32APILibrary.Functions.PostMessage(Handle(), Constants.WM_VSCROLL, Constants.SB_LINEDOWN, 0);
                    else
                        VulcanVOWin32APILibrary.Functions.PostMessage(Handle(), Constants.WM_VSCROLL, Constants.SB_PAGEDOWN, 0);
                }
                else 
                {
                    if ((short)Functions.LoWord(oEvent.wParam) == Constants.MK_SHIFT)
                        VulcanVOWin32APILibrary.Functions.PostMessage(Handle(), Constants.WM_VSCROLL, Constants.SB_LINEUP, 0);
                    else
                        VulcanVOWin32APILibrary.Functions.PostMessage(Handle(), Constants.WM_VSCROLL, Constants.SB_PAGEUP, 0);
                }
			}
			// The wheel message itself still goes on to the base handler.
			return base.Dispatch(oEvent);
		}
		
		/// <summary>
		/// Places the picture window directly under the last page, at the same X and width, and
		/// adds it to the stack so that Save, Load and the exports include it.
		/// </summary>
		public virtual void _AddPictureWindow(FlatPictureWindow oPicWin)
		{
			TabDialogPage oSubW; 
			int nWidth, nX, nY;
			int nSubWin = (int)Functions.ALen(aSubWindows);
			
			if (nSubWin > 0)
			{
				oSubW = (TabDialogPage)__Usual.ToObject(aSubWindows.__GetElement((int)Functions.ALen(aSubWindows) - 1));
				nWidth = (int)Functions.IVarGet(__Usual.ToObject(oSubW.Size), "Width");
				nX = (int)Functions.IVarGet(__Usual.ToObject(oSubW.Origin), "X");
				nY = (int)Functions.IVarGet(__Usual.ToObject(oSubW.Origin), "Y");
			}
			else
			{
				// With no pages yet, the window's own size sets the width and the starting height.
				nWidth = (int)(Functions.IVarGet(__Usual.ToObject(this.Size), "Width") - 10);
				nX = 0;
				nY = (int)(Functions.IVarGet(__Usual.ToObject(this.Size), "Height") - 100);
			}
			
			oPicWin.Size = new Dimension(nWidth, 500);
			oPicWin.DrawButtonsVertically = false;
			oPicWin.HeadingText = Languages.Language.GetLang("LANG_PICTURES");
			oPicWin.Background = new Brush(new Color(7));
			oPicWin.DrawControls();
			// Origin Y counts upward, so the new window's top lands 10 below the previous page's
			// origin. Example: a last page at Y 200 puts a 500 high picture window at Y -310.
			oPicWin.Origin = new Point(nX, (__Usual)(nY - 10) - Functions.IVarGet(__Usual.ToObject(oPicWin.Size), "Height"));
			// Subfenster hoogte verhogen:
			nHeight += (int)(10 + Functions.IVarGet(__Usual.ToObject(oPicWin.Size), "Height"));
			// Het dialoog subwindows in de array aan de pagecontrol toekennen.
			Functions.AAdd(aSubWindows, oPicWin);
			// Position is the 1-based index the window now has in aSubWindows.
			oPicWin.Position = (int)Functions.ALen(aSubWindows);
			// Scrollbar controleren.
			this.__UpdateScrollbar();
		
		
		}
		
		[ClipperCallingConvention(new string[] { })]
		public virtual bool _QuerySave(params __Usual[] a)
		{
			// Returns true in every branch, so QueryClose and Load are never blocked by this
			// method; it only decides whether to save or discard pending edits.
			if (lEdited)
			{
				this.SetFocus(); // Zorgen dat de veldwaarden zeker in de caches zitten.
				if (global::Library.Functions.YesNoBox(Languages.Language.GetLang("LANG_DATA_CHANGED_CAPTION"), Languages.Language.GetLang("LANG_DATA_CHANGED_DESC"), this))
                {
					Save();
				}
				else
					Notify(new __Symbol("SAVED")); // Zorgt dat de wijzigingen uit de caches verdwijnen.
			}
			return true;
		}
		
		#region ContextMenu

		public override Vulcan.__Usual ContextMenu
		{
			set
			{
				// oImp receives the same menu, so the underlying window and this wrapper show one
				// menu.
				if (oImp != null)
				{
					oImp.ContextMenu = value; // Bind both
				}

				// The previous menu is destroyed before the new one is stored, so replacing a menu
				// leaves no old menu object behind. Setting NIL only clears the reference.
				if ((value != __Usual._NIL) && (this.ContextMenu != __Usual._NIL))
				{
					Functions.Send(new __Usual[] { this.ContextMenu, new __Symbol("DESTROY") });
					base.ContextMenu = __Usual._NIL;
				}

				// Set setter so that the Window-class itself holds the value as well
				base.ContextMenu = value;
			}
		}
		#endregion

		[ClipperCallingConvention(new string[] { "oScrollEvent" })]
		public override unsafe __Usual VerticalScroll(params __Usual[] a)
		{
			__Usual uScrollEvent = __Usual._NIL;
			if ((a != null) && (a.Length > 0))
				uScrollEvent = a[0];

			ScrollEvent oScrollEvent = (ScrollEvent)__Usual.ToObject(uScrollEvent);
			if (Functions.Empty(oScrollEvent)==false)
			{
				// Little scroll fix
				// of 2 scrollen naar boven, per keer dat de knop ingedrukt wordt.
				// Dit gebeurt waarschijnlijk doordat het eerste op-scrollen gemist wordt.
				// Dit corrigeren we hier.
				if((oScrollEvent.OldPosition != 0) || (oScrollEvent.Position != 1))
					VulcanVOWin32APILibrary.Functions.ScrollWindow(Handle(), 0, (int)(oScrollEvent.OldPosition - oScrollEvent.Position), null, null);
			}
			return base.VerticalScroll(uScrollEvent);
		}
		
		[ClipperCallingConvention(new string[] { "nSelectSubWinIndex" })]
		public virtual void AddGroupElements(params __Usual[] a)
		{
			__Usual nSelectSubWinIndex = __Usual._NIL;
			if ((a != null) && (a.Length > 0))
				nSelectSubWinIndex = a[0];

			// The dialog lists the current pages, with the given index preselected when one is
			// passed. Only a result of 1 adds anything.
			GroupElementCacheSelectorDialog oGECS = new GroupElementCacheSelectorDialog(this, aSubWindows, nSelectSubWinIndex);
			oGECS.Show(3);
			if (oGECS.Result == 1)
			{
				__Array aGECs = oGECS.GroupElementCaches;
			   
				FlatFlagSubWindow oSubW = oGECS.SelectedSubWin;

				oSubW.AddGroupElements(aGECs);
			}
		}

		/// <summary>
		/// Rebuilds the whole stack from scratch: it ends the old pages, draws each page from the
		/// top of the canvas downward and recomputes nHeight. The scrollbar is reset to the top and
		/// read-only state is reapplied.
		/// </summary>
		public  virtual void DrawControls(int nWidth)
		{
			this.Background = new Brush(new Color(7));
			TabWindowDrawerProperties oProps = new TabWindowDrawerProperties() { RowSpacing = 10 };

			// Alle velden links elkaar aanbrengen in dalende volgorde, 150 unit breed.
			if (!Functions.Empty(nWidth))
				oProps.GroupDrawerProperties.ColumnWidth = new __Array(new __Usual[] { nWidth });
			else
				oProps.GroupDrawerProperties.ColumnWidth = new __Array(new __Usual[] { 150 });

			oProps.GroupDrawerProperties.DrawRemoveButton = oProperties.lDrawRemoveButton;

			oProps.DrawAllInFirstColumn = oProperties.lDrawAllInFirstColumn;

			oProps.GroupDrawerProperties.DrawGroupLabelAsHeading = true;
			oProps.GroupDrawerProperties.ResizeMultilineControlsOnLineChange = oProperties.lResizeMultilineControlsOnLineChange;

			// Tracks the Y for the next page; it starts at the canvas top minus the padding and
			// drops by each page height plus 10.
			int nCanvasHeight = (int)(Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "HEIGHT") - oProperties.nTopPadding);

			nHeight = 10 + (int)oProperties.nTopPadding;

			// Oude pagina's weghalen.
			if (!Functions.Empty(aSubWindows))
			{
				TabDialogPage oTMPPage;

				for (uint i = 1; i <= Functions.ALen(aSubWindows); i++)
				{
					oTMPPage = (TabDialogPage)__Usual.ToObject(aSubWindows.__GetElement((int)i - 1));
					// The old pages are ended before the array is replaced, so the rebuilt stack
					// never keeps them.
					oTMPPage.EndDialog(1);
				}
			}

			aSubWindows = new __Array();

			// Draw heading if so configured
			if (oProperties.lDrawHeading)
			{
				HeadingSubWindow oHSW = new HeadingSubWindow(this, "IDD_DEFDLG", false);
				oHSW.DrawControls();
				oHSW.Background = new Brush(new Color(7));
				oHSW.Size = new Dimension(Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Width") - 20, oHSW.DrawSize.Height);
				oHSW.Show();

				// Skip lines
				nCanvasHeight -= (int)(Functions.IVarGet(__Usual.ToObject(oHSW.Size), "Height") + 10);    
				nHeight += (int)(Functions.IVarGet(__Usual.ToObject(oHSW.Size), "Height") + 10);

				// Example: a 600 high canvas with no padding and a 40 high heading puts the
				// heading at Y 550 and raises nHeight from 10 to 60.
				oHSW.Origin = new Point(10, nCanvasHeight);

				// Add selectable tabs to heading context menu
				oHSW.ContextMenu = new ContextMenu(aSubWinContextMenuAIDS, __Usual.op_Implicit(oProject), 2, 3);
				Functions.Send(new __Usual[] { oHSW.ContextMenu, new __Symbol("ADDITEM"), Languages.Language.GetLang("LANG_EXPORT_TO_WORD"), new __Symbol("EXPORTALL2WORD"), 3, true });
				Functions.Send(new __Usual[] { oHSW.ContextMenu, new __Symbol("ADDITEM"), Languages.Language.GetLang("LANG_EXPORT_TO_EXCEL"), new __Symbol("EXPORTALL2EXCEL"), 3, true });

				Functions.AAdd(aSubWindows, oHSW);
			}
		
			// Draw window...
			uint nCache;
			uint nCacheCount = Functions.ALen(aFlagCaches);
			for (nCache = 1; nCache <= nCacheCount; nCache++)
			{
				FlatFlagSubWindow oFFSW = new FlatFlagSubWindow(this, __Usual.op_Implicit(oProject), aFlagCaches.__GetElement((int)nCache - 1), __Usual.op_Implicit(oProps));
				// Position is set in advance to the 1-based index the page gets when it is
				// appended below.
				oFFSW.Position = (int)(Functions.ALen(aSubWindows) + 1);
				
				oFFSW.DrawOnlyElementsWithData = oProperties.lDrawOnlyData;
				oFFSW.DrawHeader = oProperties.lDrawSubFlagHeaders;
				oFFSW.DrawAllHeaders = oProperties.lDrawSubAllHeaders;
				oFFSW.DrawAddDynamicFieldButton = oProperties.lDrawSubAddDynamicFieldButton;

				oFFSW.AutoSaveOnRemoveElement = oProperties.lAutoSaveOnRemoveElement;
				
				oFFSW.FieldDataManager = oFieldDataManager;
				oFFSW.DynamicCacheFilter = oDynamicCacheFilter;

				// Expanded elements start after the 26 wide remove button when it is drawn,
				// otherwise after the normal side spacing.
				if (oProperties.lDrawRemoveButton)
					oFFSW.XOffetOfExpandedGUIElements = 26; // Breedte remove button
				else
					oFFSW.XOffetOfExpandedGUIElements = (uint)oProps.LeftRightSpacing;

				oFFSW.ExpandTextGUIElementeHeight = oProperties.lExpandTextGUIElementeHeight;   

				oFFSW.Background = new Brush(new Color(7));
				
				oFFSW.DrawControls();
				oFFSW.Size = new Dimension(Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Width") - 20, oFFSW.DrawSize.Height);
				oFFSW.Show();

				// Pas hierna zijn de nieuwe coordinaten gekend!

				if (Functions.IVarGet(__Usual.ToObject(oFFSW.Size), "Height") > 0)
				{
					// Get scrollbar info
					nCanvasHeight -= (int)(Functions.IVarGet(__Usual.ToObject(oFFSW.Size), "Height") + 10);    
					nHeight += (int)(Functions.IVarGet(__Usual.ToObject(oFFSW.Size), "Height") + 10);
				}

				// A zero-height page keeps the current Y and adds nothing to nHeight.
				oFFSW.Origin = new Point(10, nCanvasHeight);
				// When the window refuses the requested origin, the maximum window height has been
				// reached. The page's height is taken back out of nHeight and the page is hidden,
				// and the loop stops before the page is appended, so no later cache is drawn
				// either.
				if (Functions.IVarGet(__Usual.ToObject(oFFSW.Origin), "Y") != nCanvasHeight)
				{
					global::Library.Functions.ErrorMsgBox("Error drawing controls", "The maximum height of window is reached. Not all controls shown.", this);

					nHeight -= (int)(Functions.IVarGet(__Usual.ToObject(oFFSW.Size), "Height") + 10);
					oFFSW.Hide();

					break;
				}

				// Any menu the page already has is destroyed first, so that only the menu built
				// here stays attached.
				if (oFFSW.ContextMenu != __Usual._NIL)
				{
					Functions.Send(new __Usual[] { oFFSW.ContextMenu, new __Symbol("DESTROY") });
					oFFSW.ContextMenu = __Usual._NIL;
				}

				oFFSW.ContextMenu = new ContextMenu(aSubWinContextMenuAIDS, __Usual.op_Implicit(oProject), 2, 3);
				
				// The separator goes in only when the shared entries hold more than one element,
				// which keeps it between those entries and the export items.
				if (Functions.ALen(aSubWinContextMenuAIDS) > 1)
					Functions.Send(new __Usual[] { Functions.IVarGet(__Usual.ToObject(oFFSW.ContextMenu), "Menu"), new __Symbol("APPENDITEM"), -1 }); // voeg separator toe
												
				Functions.Send(new __Usual[] { oFFSW.ContextMenu, new __Symbol("ADDITEM"), Languages.Language.GetLang("LANG_EXPORT_TO_WORD"), new __Symbol("EXPORTALL2WORD"), 3, true });
				Functions.Send(new __Usual[] { oFFSW.ContextMenu, new __Symbol("ADDITEM"), Languages.Language.GetLang("LANG_EXPORT_TO_EXCEL"), new __Symbol("EXPORTALL2EXCEL"), 3, true });
								
				Functions.AAdd(aSubWindows, oFFSW);
			}

			// The thumb is reset because the rebuilt pages start again at the top of the canvas.
			oSB.ThumbPosition = 0;
			this.__UpdateScrollbar();
		
			// Window disablen als nodig
			if (lIsReadOnly)
				SetReadOnly(true);
		}
		
		public virtual Vulcan.__Array FlagCaches
		{
			set
			{
				// Only stored here; DrawControls reads it the next time it runs.
				aFlagCaches = value;
			}
		}

		[ClipperCallingConvention(new string[] { })]
		public override Vulcan.__Usual Destroy(params Vulcan.__Usual[] a)
		{
			// The menu is destroyed before the base window, and the reference is cleared through
			// the overriding setter.
			if (this.ContextMenu != __Usual._NIL)
			{
				Functions.Send(new __Usual[] { this.ContextMenu, new __Symbol("DESTROY") });
				this.ContextMenu = __Usual._NIL;
			}
			return base.Destroy();
		}

		/// <summary>
		/// Scrolls the window so that a box inside page nChildIndex (1-based) becomes visible with
		/// a margin of 10, and moves the thumb by the same amount in the opposite direction.
		/// </summary>
		public virtual unsafe void EnsureVisible(uint nChildIndex, BoundingBox oBB)
		{
			if ((nChildIndex == 0) || (nChildIndex > Functions.ALen(aSubWindows)))
			{
				global::Library.Functions.DebugOutput("ERROR: Wrong index given");

				return;
			}

			int nWinTop = (int)Functions.IVarGet(__Usual.ToObject(this.Origin), "Y");
			int nWinBottom = (int)Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Top");

			TabDialogPage oTDP = (TabDialogPage)__Usual.ToObject(aSubWindows.__GetElement((int)nChildIndex - 1));

			int WindowOriginY = (int)Functions.IVarGet(__Usual.ToObject(oTDP.Origin), "Y");
			// The box is given in the page's coordinates, so adding the page origin converts it to
			// window coordinates.
			int nGECOriginY = (int)(WindowOriginY + oBB.Bottom);

			int nGECBottom = (int)(nGECOriginY + oBB.Height);

			int nOffSet;

			// Example: a box whose upper edge lies at 650 against a CanvasArea top of 600 scrolls
			// by 60 and lowers the thumb by 60. A box that already fits causes no scroll at all.
			if (nGECBottom > nWinBottom)
				nOffSet = nGECBottom - nWinBottom + 10;
			else if (nGECOriginY < nWinTop)
				nOffSet = nGECOriginY - nWinTop - 10;
			else return;

			if (nOffSet != 0)
			{
				VulcanVOWin32APILibrary.Functions.ScrollWindow(Handle(), 0, nOffSet, null, null);

				oSB.ThumbPosition = oSB.ThumbPosition + (-nOffSet);
			}
		}

		[ClipperCallingConvention(new string[] { "oRE" })]
		public override Vulcan.__Usual Resize(params Vulcan.__Usual[] a)
		{
			__Usual oRE = __Usual._NIL;
			if ((a != null) && (a.Length > 0))
				oRE = a[0];

			// The base resize runs first so that __UpdateScrollbar compares nHeight with the new
			// canvas height.
			base.Resize(oRE);
			// Scrollbar aanpassen.
			this.__UpdateScrollbar();

			if (Functions.Empty(aSubWindows))
				return __Usual._NIL;

			for (uint i = 1; i <= Functions.ALen(aSubWindows); i++)
			{
				TabDialogPage oSubW = (TabDialogPage)__Usual.ToObject(aSubWindows.__GetElement((int)i - 1));
				// Every page takes the new width minus 20, as DrawControls does, and keeps its
				// height.
				oSubW.Size = new Dimension(Functions.IVarGet(__Usual.ToObject(oRE), "Width") - 20, Functions.IVarGet(__Usual.ToObject(oSubW.Size), "Height"));
			}
			return __Usual._NIL;
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual bool ExportAll2Excel(params Vulcan.__Usual[] a)
		{
			ExcelWriter oWriter = new ExcelWriter();
			// A writer that fails to start ends the export before anything is written.
			if(!oWriter.Start())
					return false;
			if(!this.DoExportAll2Excel(oWriter))
					return false;

			oWriter.Show();
			return true;
		}
		
		public virtual bool DoExportAll2Excel(ExcelWriter oWriter)
		{
			oWriter.AppendHeader((string)this.Caption, 14);
			for (uint i = 1; i <= Functions.ALen(aSubWindows); i++)
			{
				TabDialogPage o = (TabDialogPage)__Usual.ToObject(aSubWindows.__GetElement((int)i - 1));

				// Dynamic flag windows without GUI elements are left out of the export.
				if(Functions.IsInstanceOfUsual(o, "DYNAMICFLAGWINDOW"))
				{
					DynamicFlagWindow od = (DynamicFlagWindow)o;
					if(od.GUIElementCollection.GUIElements.Count == 0)
						continue;
				}
				// The writer is handed on as an ExcelListWriter, so every page needs a writer of
				// that type.
				o.DoExport2Excel((Vo.Library.ExcelListWriter)oWriter, 0);
			}
			
			return true;
		}
		
		[ClipperCallingConvention(new string[] { })]
		public virtual bool ExportAll2Word(params Vulcan.__Usual[] a)
		{
			WordWriter oWriter = new WordWriter();
			if(!oWriter.Start())
					return false;
			if(!this.DoExportAll2Word(oWriter))
					return false;

			oWriter.Show();
			return true;
		}
		
		public virtual bool DoExportAll2Word(WordWriter oWriter)
		{
			// Works like DoExportAll2Excel, with a Word writer and a different heading argument.
			oWriter.AppendHeader((string)this.Caption, -2);
			for (uint i = 1; i <= Functions.ALen(aSubWindows); i++)
			{
				TabDialogPage o = (TabDialogPage)__Usual.ToObject(aSubWindows.__GetElement((int)i - 1));
				o = (TabDialogPage)__Usual.ToObject(aSubWindows.__GetElement((int)i - 1));
				
				if(Functions.IsInstanceOfUsual(o, "DYNAMICFLAGWINDOW"))
				{
					DynamicFlagWindow od = (DynamicFlagWindow)o;
					if(od.GUIElementCollection.GUIElements.Count == 0)
						continue;
				}
				o.DoExport2Word((Vo.Library.WordListWriter)oWriter, 0);
			}
			
			return true;
		}
		
		/// <summary>
		/// Does nothing at this level; it is virtual, so subclasses can react when a group element
		/// cache is removed.
		/// </summary>
		public virtual void GroupElementCacheRemoved(Domain.DynGui.GroupElementCache oGEC)
		{ 
		}

		public virtual bool HasChanged
		{
			get
			{
				// Reflects only the EDITED and SAVED notifications, not the field values
				// themselves.
				return lEdited;
			}
		}

		[ClipperCallingConvention(new string[] { "oE" })]
		public override Vulcan.__Usual QueryClose(params Vulcan.__Usual[] a)
		{
			__Usual oE = __Usual._NIL;
			if ((a != null) && (a.Length > 0))
				oE = a[0];

			// Both results are computed before they are combined, so the save prompt appears even
			// when the base class refuses to close.
			bool lResult1 = (bool)base.QueryClose(oE);
			bool lResult2 = this._QuerySave();
			return lResult1 && lResult2;
		}
		
		public virtual unsafe bool Load(Torvoza.Galtenix.Classes.DBItem oItem, bool lSavingFirst)
		{
			bool lReturn = true;
			bool lDataResult;
			bool lNoDataFilter=true;
			
			// Only an explicit save-first request runs the prompt; LoadWithForced loads without
			// it.
			if ((lSavingFirst) && (!_QuerySave()))
				return false;

			// This early return happens before the window update lock, so the later unlock only
			// runs when the lock has been taken.
			if (Functions.Empty(__Usual.op_Implicit(oFieldDataManager)))
			{
				global::Library.Functions.DebugOutput("ERROR: Empty field data manager - aborting load");
				return false;
			}
			// Redraws of the owner are held back while pages are rebuilt and loaded, and are
			// released again before the method returns.
			VulcanVOWin32APILibrary.Functions.LockWindowUpdate((void*)Functions.Send(new __Usual[] { this.Owner, new __Symbol("HANDLE") }));

			oFieldDataManager.Item = oItem;

			if (!Functions.Empty(__Usual.op_Implicit(oDynamicCacheFilter)))
			{
				// A filter that returns false keeps the current pages; with no filter, the
				// controls are always rebuilt for the new item.
				lNoDataFilter = oDynamicCacheFilter.SetItem(oItem);
			} 

			if (lNoDataFilter)
			{
				this.DrawControls(nLabelWidth);
			}

			for (uint i = 1; i <= Functions.ALen(aSubWindows); i++)
			{
				TabDialogPage oWindow = (TabDialogPage)__Usual.ToObject(aSubWindows.__GetElement((int)i - 1));

				oWindow.MarkElements = oFieldDataManager.MarkElements;

				// Each page loads even after another page has failed, because the call comes
				// before the result is combined. Any single false makes the whole load false.
				lDataResult = oWindow.Load(oFieldDataManager, true);
				lReturn = lReturn && lDataResult;
								
				// Resize multiline controls in sub windows
				if(oProperties.lResizeMultilineControlsOnLineChange)
					this.ResizeAndMove(i);
			}

			VulcanVOWin32APILibrary.Functions.LockWindowUpdate(null);
			return lReturn;

	
		}
			
		[ClipperCallingConvention(new string[] { "sEvent", "uValue" })]
		public override Vulcan.__Usual Notify(params Vulcan.__Usual[] a)
		{
			__Usual sEvent = __Usual._NIL;
			__Usual uValue = __Usual._NIL;

			if ((a != null) && (a.Length > 0))
			{
				sEvent = a[0];
				if (a.Length > 1)
					uValue = a[1];
			}
			
			string lcCaption = "";
			string lcChange = "";
			// A repeated EDITED changes nothing, so the suffix is appended only once.
			if ((sEvent == (__Usual)new __Symbol("EDITED")) && (!lEdited))
			{
				lcCaption = (string)this.Caption;
				lcCaption += Languages.Language.GetLang("LANG_DATA_EDITED");
				this.Caption = lcCaption;
				lEdited = true;
			}
			else if ((sEvent == (__Usual)new __Symbol("SAVED")) && lEdited)
			{

				lcChange = (string)this.Caption;
				if (lcChange.Length > 0)
				{
					// Removes the suffix by its length. Example: a 12 character caption with a 3
					// character suffix keeps its first 9 characters.
					lcCaption = Functions.SubStr(lcChange, 1, lcChange.Length - Languages.Language.GetLang("LANG_DATA_EDITED").Length);
					this.Caption = lcCaption;
				}

				lEdited = false;
			}

			// Every event, including the ones handled above, is forwarded to an owner that has a
			// NOTIFY method.
			if (Functions.IsMethod(__Usual.ToObject(this.Owner), "NOTIFY"))
			{
				Functions.Send(this.Owner, new __Symbol("NOTIFY"), sEvent, uValue);
			}
			
			return __Usual._NIL;
		}

		/// <summary>
		/// Matches a page's height to its DrawSize and shifts that page and every later page so
		/// that the resized page's top edge stays in place. nHeight and the scrollbar then follow
		/// the change.
		/// </summary>
		public virtual void ResizeAndMove(uint nResizeChildIndex) {
			uint nI;
			int nResizeHeightDiff = 0;
			
			// The nResizeIndex can't be 0 or bigger then the childwindows-count 
			if (nResizeChildIndex == 0 || nResizeChildIndex > Functions.ALen(aSubWindows))
			{
				global::Library.Functions.DebugOutput("ERROR: Wrong index given. # children:",Functions.ALen(aSubWindows)," given index: ", nResizeChildIndex);
				return;
			}
			
			// Only pages that expose DrawSize can be resized; any other page ends the method with
			// nothing changed.
			TabDialogPage oTMP = (TabDialogPage)__Usual.ToObject(aSubWindows.__GetElement((int)nResizeChildIndex - 1)); 
			if(Functions.IsAccess(oTMP,"DrawSize"))
			{
				// Get the new wantedsize of the resizeChildWindow
				Dimension dmDrawSizeTMP = (Dimension)__Usual.ToObject(Functions.IVarGet(oTMP,"DrawSize"));
				// Get the height difference between the new size and the old size
				nResizeHeightDiff = (int)(Functions.IVarGet(__Usual.ToObject(oTMP.Size), "Height") - dmDrawSizeTMP.Height);
				// Example: a page 200 high with a DrawSize of 260 gives a difference of -60, so it
				// becomes 260 high, and every page from this one on moves 60 lower.
				oTMP.Size = new Dimension(Functions.IVarGet(__Usual.ToObject(oTMP.Size), "Width"), dmDrawSizeTMP.Height);
			}else{
				return;
			}

			// Move the following windows by the height difference
			for (nI = nResizeChildIndex; nI <= Functions.ALen(aSubWindows); nI++)
			{
				oTMP = (TabDialogPage)__Usual.ToObject(aSubWindows.__GetElement((int)nI - 1));
				oTMP.Origin = new Point(Functions.IVarGet(__Usual.ToObject(oTMP.Origin), "X"), Functions.IVarGet(__Usual.ToObject(oTMP.Origin), "Y") + nResizeHeightDiff);
			}
			
			for (nI = nResizeChildIndex; nI <= Functions.ALen(aSubWindows); nI++){	
				oTMP = (TabDialogPage)__Usual.ToObject(aSubWindows.__GetElement((int)nI - 1));
				// Repainting stops at the first page whose origin is not above 0; that page gets a
				// repaint of its canvas box and the ones after it get none.
				if (Functions.IVarGet(__Usual.ToObject(oTMP.Origin), "Y") > 0 ) 
				{
					oTMP.RePaint();
				}else{
					oTMP.RepaintBoundingBox(new Vulcan.VO.BoundingBox(new Point(), new Point(Functions.IVarGet(__Usual.ToObject(oTMP.CanvasArea), "Right"), Functions.IVarGet(__Usual.ToObject(oTMP.CanvasArea), "Top"))));
					break;
				}
			}
			// Change the height of the whole screen
			// ..so the textBoxes don't hide under the topbar when scrolling down
			nHeight = nHeight - nResizeHeightDiff;
			this.__UpdateScrollbar();
			
			
		}
		
		public virtual void SetReadOnly(bool l)
		{
			// The flag is stored so that DrawControls applies it again to pages it rebuilds later.
			lIsReadOnly = l;
			for (uint i = 1; i <= Functions.ALen(aSubWindows); i++)
			{
				TabDialogPage oWindow = (TabDialogPage)__Usual.ToObject(aSubWindows.__GetElement((int)i - 1));
				oWindow.SetReadOnly(l);
				
				// Picture windows also refresh their image info after the change.
				if (Functions.IsInstanceOf(oWindow, "PICTUREWINDOW"))
					Functions.Send(oWindow, new __Symbol("REFRESHIMAGEINFO"));
			}
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual bool Save(params Vulcan.__Usual[] a)
		{
			bool lResult;
			uint i;
			bool lReturn = true;
			bool lDataResult;
			// Every page is saved even after an earlier one fails, and the result is true only if
			// all of them succeed.
			for (i = 1; i <= Functions.ALen(aSubWindows); i++)
			{
				TabDialogPage oWindow = (TabDialogPage)__Usual.ToObject(aSubWindows.__GetElement((int)i - 1));

				lDataResult = oWindow.Save();
				lReturn = lReturn && lDataResult;
			}
			// SAVED is sent whatever the pages returned, which clears lEdited and removes the
			// caption suffix.
			Notify(new __Symbol("SAVED"));
			lResult = lReturn;
			return lResult;
		}
	}
}
