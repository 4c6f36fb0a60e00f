using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using RTFuncs = VulcanRTFuncs.Functions;
using Win32 = VulcanVOWin32APILibrary.Functions;

namespace Vo.Library
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class FixedSplitWindow : SplitWindow, IDisposable
	{
		public FixedSplitWindow(params __Usual[] args) : base(args) { }

		private const uint RDW_INVALIDATE = 0x0001u;
		private const uint RDW_NOERASE = 0x0020u;
		private const uint RDW_UPDATENOW = 0x0100u;
		private const uint RDW_FRAME = 0x0400u;
		private const uint WS_CLIPCHILDREN = 0x02000000u;
		private const uint HKEY_CURRENT_USER = 0x80000001u;

		[ClipperCallingConvention(new string[] { "oMoveEvent" })]
		public override unsafe __Usual Move(params __Usual[] args)
		{
			__Usual result;

			// The frame and client area are invalidated and repainted at once without erasing the
			// background. This repaints the window after a move without a blank flash.
			Win32.RedrawWindow(this.Handle(), (_winRECT*)null, (void*)null, RDW_INVALIDATE | RDW_NOERASE | RDW_UPDATENOW | RDW_FRAME);

			object nullObject = null;
			result = __Usual.op_Implicit(nullObject);

			return result;
		}

		public override bool _DoSetNextFocus(uint nCurrentPaneIndex, bool lNext, bool lAllowWrap)
		{
			bool lResult = false;
			// The pane count is Layout Width times Height. Panes are numbered from 1, so 0 never
			// names a pane.
			uint nTotPanes = (uint)(RTFuncs.IVarGet(__Usual.ToObject(this.Layout), "Width") * RTFuncs.IVarGet(__Usual.ToObject(this.Layout), "Height"));
			uint nI;
			object oPane = null;

			// An index of 0 means there is no current pane, so the search skips straight to the
			// first or last pane.
			if (nCurrentPaneIndex != 0)
			{
				if (lNext)
				{
					// This loop attempts to set the focus to the next pane in the current window
					for (nI = checked(nCurrentPaneIndex + 1u); nI <= nTotPanes; nI = checked(nI + 1u))
					{
						if (!RTFuncs.Empty(this.GetPaneClient((__Usual)nI)))  // Ignore panes containing nothing.
						{
							oPane = __Usual.ToObject(this.GetPaneClient((__Usual)nI));
							break;
						}
					}
				}
				else
				{
					// This loop attempts to set the focus to the previous pane in the current window
					for (nI = checked(nCurrentPaneIndex - 1u); nI >= 1u; nI = checked(nI - 1u))
					{
						if (!RTFuncs.Empty(this.GetPaneClient((__Usual)nI))) // Ignore panes containing nothing.
						{
							oPane = __Usual.ToObject(this.GetPaneClient((__Usual)nI));
							break;
						}
					}
				}
			}

			// Wrapping to the first or last pane happens only when the caller allows it or when
			// starting from index 0.
			if (nCurrentPaneIndex == 0 || (RTFuncs.Empty(__Usual.op_Implicit(oPane)) && lAllowWrap))
			{
				if (lNext)
				{
					// nothing to the next pane in the current window, so look for the first pane in the current window.
					for (nI = 1u; nI <= nTotPanes; nI = checked(nI + 1u))
					{
						if (!RTFuncs.Empty(this.GetPaneClient((__Usual)nI)))
						{
							oPane = __Usual.ToObject(this.GetPaneClient((__Usual)nI));
							break;
						}
					}
				}
				else
				{
					// nothing to the previous pane in the current window, so look for the last pane in the current window.
					for (nI = nTotPanes; nI >= 1u; nI = checked(nI - 1u))
					{
						if (!RTFuncs.Empty(this.GetPaneClient((__Usual)nI)))
						{
							oPane = __Usual.ToObject(this.GetPaneClient((__Usual)nI));
							break;
						}
					}
				}
			}

			if (RTFuncs.Empty(__Usual.op_Implicit(oPane)))
			{
				// no Pane, so simply set the focus to the current window and return an unsuccessful move.
				((Window)this).SetFocus();
				lResult = false;
			}
			else
			{
				// A tab window cannot take focus itself, so its selected tab page is focused
				// instead. This happens only when the tab control exists and a page is selected.
				if (RTFuncs.IsInstanceOfUsual(__Usual.op_Implicit(oPane), "DBITEMTABWINDOW"))						// Tab Window requires an extra jump to tab
				{
					TabControl oTC = (TabControl)__Usual.ToObject(RTFuncs.IVarGet(oPane, "TABCONTROL"));	// Test to be sure that the Tab sheet container exists
					if (!RTFuncs.Empty(oTC) && !RTFuncs.Empty(oTC.SelectedTabPage))	// And a Tabpage is Selected
					{
						oPane = __Usual.ToObject(oTC.SelectedTabPage);				// Replace tab window by it's tabsheet
					}
				}
				// A nested split window restarts from its own first or last pane with wrapping
				// off. The move counts as successful whatever the nested call returns.
				if (RTFuncs.IsInstanceOfUsual(__Usual.op_Implicit(oPane), "FIXEDSPLITWINDOW"))
				{
					FixedSplitWindow oFSWPane = (FixedSplitWindow)oPane;
					oFSWPane._DoSetNextFocus(0u, lNext, false);
					// we've made the move successfully.
					lResult = true;
				}
				else if (RTFuncs.IsMethod(oPane, "SETFOCUS"))
				{
					// we've got a window that can receive the focus, so do that
					__Usual uPane = __Usual.op_Implicit(oPane);
					// This is a late-bound call, because the pane's type is known only to offer a
					// SETFOCUS method.
					RTFuncs.__InternalSend(uPane, "SetFocus", new __Usual[0]);
					// we've made the move successfully.
					lResult = true;
				}
				else
				{
					// we're on a pane window we can't SetFocus to, so we return an unsuccessful move
					lResult = false;
				}
			}

			return lResult;
		}

		/// <summary>
		/// The method walks from the focused object up its owner chain until it meets one of this
		/// window's pane clients, then moves focus from that pane. A false result sends the search
		/// back to the caller's level.
		/// </summary>
		public override bool _SetFocusToNextChild(object oCurrentFocusObject, bool lNext, bool lAllowWrap)
		{
			bool lResult = false;

			if (RTFuncs.Empty(__Usual.op_Implicit(oCurrentFocusObject)))
			{
				// If the focus is moving from outside SELF:Owner, like clicking on the Task Bar, then the Owner passes
				// focus to the first available window, regardless of which window is active.
				lResult = false;	     // go back up recursion chain - no first child found, window not appropriate
			}
			else
			{
				object oCurrentWindow = oCurrentFocusObject;
				uint nTotPanes = (uint)(RTFuncs.IVarGet(__Usual.ToObject(this.Layout), "Width") * RTFuncs.IVarGet(__Usual.ToObject(this.Layout), "Height"));
				uint nChildPane;

				while (nTotPanes != 0u)
				{
					// Reaching this window itself means no pane below it holds focus, so the outer
					// level must decide.
					if (oCurrentWindow == (object)this)
					{
						// we've reached the current window, so we need to look one level above
						return false;
					}
					// have to do the below call, otherwise process the panes of the current window, to check each containing object for availability
					// to receive focus.
					// Each containing primary level pane child should be a Fixed or Mdi Window level, meaning we have to repeat this process but at the respective level
					// below.
					if (RTFuncs.IsInstanceOfUsual(__Usual.op_Implicit(oCurrentWindow), "FIXEDSPLITWINDOW"))
					{
						FixedSplitWindow oCurrentFSPVFocus = (FixedSplitWindow)oCurrentWindow;
						// Nested split windows get the first try with wrapping off, so a move can
						// leave a nested window rather than cycling inside it.
						if (oCurrentFSPVFocus._SetFocusToNextChild(oCurrentFocusObject, lNext, false))
						{
							// This window has a child window which has been focused, so we return the Logical result now; else we need to process down one level
							return true;
						}
					}
					for (nChildPane = 1u; nChildPane <= nTotPanes; nChildPane = checked(nChildPane + 1u))
					{
						__Usual uCurrentWindow = __Usual.op_Implicit(oCurrentWindow);
						if (uCurrentWindow == this.GetPaneClient((__Usual)nChildPane))
						{
							// We have found the panes inside the current window, so we need to process them as a
							// a series of windows, attempting to find one we performed the SetFocus successfully on.
							if (this._DoSetNextFocus(nChildPane, lNext, lAllowWrap))
							{
								return true;
							}
						}
					}

					// loop around again one level above if we couldn't find it here.
					if (RTFuncs.IsAccess(oCurrentWindow, "OWNER"))
					{
						// If the object is not a pane client here, the search climbs to its owner.
						// An object without an OWNER access ends the search.
						oCurrentWindow = __Usual.ToObject(RTFuncs.IVarGet(oCurrentWindow, "OWNER"));
					}
					else
					{
						// We could not find anything within this current window
						return false;
					}
				}
				lResult = false;
			}

			return lResult;
		}

		[ClipperCallingConvention(new string[] { "oEvent" })]
		public override unsafe __Usual Close(params __Usual[] args)
		{
			__Usual oEvent = default(__Usual);
			if (args != null && args.Length > 0)
			{
				oEvent = args[0];
			}

			FabRegistry oRegistry;
			string cKey = "";

			if (RTFuncs.IsInstanceOf(__Usual.ToObject(this.Owner), "SHELLWINDOW")
				&& !this.IsZoomed() && !this.IsIconic()
				&& !RTFuncs.IsInstanceOf(this, "IMAGEWINDOW")
				&& RTFuncs.IVarGet(__Usual.ToObject(this.Size), "Width") > (__Usual)0
				&& RTFuncs.IVarGet(__Usual.ToObject(this.Size), "Height") > (__Usual)0)
			{
				// Position and size are saved only for a normal-state window hosted directly in
				// the shell, and never for an image window. A maximized or minimized frame would
				// otherwise overwrite the restore geometry, and a zero size would be read back as
				// a 50x50 window.
				oRegistry = new FabRegistry("Software\\\\galteNix\\\\", (void*)HKEY_CURRENT_USER);

				// The key is built from the class name, so every instance of one window class
				// shares a single saved slot, and the last one closed wins.
				cKey = string.Concat("Windows\\", RTFuncs.Symbol2String((__Symbol)RTFuncs.ClassName(this)));
				oRegistry.WriteInt(cKey, "OriginX", (int)RTFuncs.IVarGet(__Usual.ToObject(this.Origin), "X"));
				oRegistry.WriteInt(cKey, "OriginY", (int)RTFuncs.IVarGet(__Usual.ToObject(this.Origin), "Y"));
				oRegistry.WriteInt(cKey, "Width", (int)RTFuncs.IVarGet(__Usual.ToObject(this.Size), "Width"));
				oRegistry.WriteInt(cKey, "Height", (int)RTFuncs.IVarGet(__Usual.ToObject(this.Size), "Height"));
			}

			// Geometry is written before the base close runs, while Origin and Size still describe
			// the live window.
			__Usual answer = base.Close(new __Usual[] { oEvent });

			return answer;
		}

		[ClipperCallingConvention(new string[] { })]
		public override __Usual Destroy(params __Usual[] args)
		{
			// The disposing flag is true only on the main UI thread, so menus are destroyed and
			// released only there.
			this.DISPOSE(Frontend.WPF.Utils.ThreadUtil.IsCurrentThreadMainUiThread);
			__Usual result = base.Destroy(new __Usual[0]);

			return result;
		}

		~FixedSplitWindow()
		{
			// The finalizer destroys the menus but leaves the Menu and ContextMenu references in
			// place.
			this.DISPOSE(false);
		}

		public override void Dispose()
		{
			this.DISPOSE(true);
		}

		/// <summary>
		/// With lDisposing true the menus are destroyed and the fields are set to null, so a later
		/// call finds nothing to destroy. With false they are destroyed but kept. Exceptions on
		/// either path are swallowed so that teardown can continue.
		/// </summary>
		public override void DISPOSE(bool lDisposing)
		{
			if (lDisposing)
			{
				try
				{
					if (__Usual.ToObject(this.Menu) != null)
					{
						RTFuncs.__InternalSend(this.Menu, "Destroy", new __Usual[0]);
						object nullMenu = null;
						this.Menu = (Menu)nullMenu;
					}
					if (__Usual.ToObject(this.ContextMenu) != null)
					{
						RTFuncs.__InternalSend(this.ContextMenu, "Destroy", new __Usual[0]);
						object nullContextMenu = null;
						this.ContextMenu = __Usual.op_Implicit(nullContextMenu);
					}
				}
				catch (Exception)
				{
				}
			}

			if (!lDisposing)
			{
				try
				{
					if (__Usual.ToObject(this.Menu) != null)
					{
						RTFuncs.__InternalSend(this.Menu, "Destroy", new __Usual[0]);
					}
					if (__Usual.ToObject(this.ContextMenu) != null)
					{
						RTFuncs.__InternalSend(this.ContextMenu, "Destroy", new __Usual[0]);
					}
				}
				catch (Exception)
				{
				}
			}
		}

		[ClipperCallingConvention(new string[] { "oFocusChangeEvent" })]
		public override __Usual FocusChange(params __Usual[] args)
		{
			__Usual result;
			__Usual uFocusChangeEvent = default(__Usual);
			if (args != null && args.Length > 0)
			{
				uFocusChangeEvent = args[0];
			}
			FocusChangeEvent oFocusChangeEvent = null;
			object oFocus;

			// An empty event is accepted and ignored, and NIL is returned as for any other event.
			if (RTFuncs.Empty(uFocusChangeEvent))
			{
				result = __Usual._NIL;
			}
			else
			{
				oFocusChangeEvent = (FocusChangeEvent)__Usual.ToObject(uFocusChangeEvent);
				// When this window gains focus, focus is handed on to the shell's last focused
				// object, if the shell offers one that accepts SETFOCUS. Losing focus does
				// nothing.
				if (oFocusChangeEvent.GotFocus)
				{
					// track any Focus events for MDI Children
					if (RTFuncs.IsInstanceOfUsual(this.Owner, "SHELLWINDOW") && RTFuncs.IsAccess(__Usual.ToObject(this.Owner), "LASTFOCUSEDOBJECT"))
					{
						oFocus = __Usual.ToObject(RTFuncs.IVarGet(__Usual.ToObject(this.Owner), "LASTFOCUSEDOBJECT"));
						if (!RTFuncs.Empty(__Usual.op_Implicit(oFocus)) && RTFuncs.IsMethod(oFocus, "SETFOCUS"))
						{
							RTFuncs.Send(new __Usual[] { __Usual.op_Implicit(oFocus), (__Usual)new __Symbol("SETFOCUS") });
						}
					}
				}
				result = __Usual._NIL;
			}

			return result;
		}

		[ClipperCallingConvention(new string[] { "oWindow", "nPane" })]
		public override __Usual SetPaneClient(params __Usual[] args)
		{
			__Usual result;
			__Usual oWindow = default(__Usual);
			__Usual nPane = default(__Usual);

			if (args != null && args.Length > 0)
			{
				oWindow = args[0];
				if (args.Length > 1)
				{
					nPane = args[1];
				}
			}

			// WS_CLIPCHILDREN is set after the base call has attached the window to the pane, so
			// the pane's painting does not draw over its children.
			base.SetPaneClient(new __Usual[] { oWindow, nPane });

			RTFuncs.__InternalSend(oWindow, "SetStyle", new __Usual[] { (__Usual)WS_CLIPCHILDREN, (__Usual)true });

			result = __Usual._NIL;

			return result;
		}

		[ClipperCallingConvention(new string[] { "n", "p" })]
		public override unsafe __Usual Show(params __Usual[] args)
		{
			__Usual result;
			__Usual n = default(__Usual);
			__Usual p = default(__Usual);

			if (args != null && args.Length > 0)
			{
				n = args[0];
				if (args.Length > 1)
				{
					p = args[1];
				}
			}
			FabRegistry oRegistry;
			string cKey = "";
			int nOriginW, nOriginH, nWidth, nHeight;
			int nCanvasWidth, nCanvasHeight;

			if (RTFuncs.IsInstanceOf(__Usual.ToObject(this.Owner), "SHELLWINDOW"))
			{
				if (RTFuncs.IsInstanceOf(this, "IMAGEWINDOW"))
				{
					// image is different, we want to keep the position
					nOriginW = (int)RTFuncs.IVarGet(__Usual.ToObject(this.Origin), "x");
					nOriginH = (int)RTFuncs.IVarGet(__Usual.ToObject(this.Origin), "y");
					nWidth = (int)RTFuncs.IVarGet(__Usual.ToObject(this.Size), "width");
					nHeight = (int)RTFuncs.IVarGet(__Usual.ToObject(this.Size), "height");
				}
				else
				{
					// Saved geometry replaces the current Origin and Size only when this class's
					// key exists. A first open keeps the constructor's values. Missing values
					// inside an existing key read as 0 and are then raised by the clamping below.
					oRegistry = new FabRegistry("Software\\\\galteNix\\\\", (void*)HKEY_CURRENT_USER);

					cKey = string.Concat("Windows\\", RTFuncs.Symbol2String((__Symbol)RTFuncs.ClassName(this)));

					if (oRegistry.KeyExist(cKey))
					{
						nOriginW = oRegistry.GetInt(cKey, "OriginX", 0);
						nOriginH = oRegistry.GetInt(cKey, "OriginY", 0);
						nWidth = oRegistry.GetInt(cKey, "Width", 0);
						nHeight = oRegistry.GetInt(cKey, "Height", 0);
					}
					else
					{
						nOriginW = (int)RTFuncs.IVarGet(__Usual.ToObject(this.Origin), "x");
						nOriginH = (int)RTFuncs.IVarGet(__Usual.ToObject(this.Origin), "y");
						nWidth = (int)RTFuncs.IVarGet(__Usual.ToObject(this.Size), "width");
						nHeight = (int)RTFuncs.IVarGet(__Usual.ToObject(this.Size), "height");
					}
				}

				nCanvasWidth = (int)RTFuncs.IVarGet(__Usual.ToObject(RTFuncs.IVarGet(__Usual.ToObject(this.Owner), "CanvasArea")), "width");
				nCanvasHeight = (int)RTFuncs.IVarGet(__Usual.ToObject(RTFuncs.IVarGet(__Usual.ToObject(this.Owner), "CanvasArea")), "height");

				// Origin is clamped to 0 or more and size to at least 50, and then the window is
				// fitted into the shell canvas. With a canvas width of 1000, origin 700 and width
				// 400 give origin 600. Width 1200 gives origin 0 and width 1000. Height is handled
				// the same way.
				nOriginH = (int)RTFuncs.Max((__Usual)nOriginH, (__Usual)0);
				nOriginW = (int)RTFuncs.Max((__Usual)nOriginW, (__Usual)0);

				nWidth = (int)RTFuncs.Max((__Usual)nWidth, (__Usual)50);
				nHeight = (int)RTFuncs.Max((__Usual)nHeight, (__Usual)50);

				if (checked(nOriginW + nWidth) > nCanvasWidth)
				{
					// still fits into canvaswith?
					if (nWidth <= nCanvasWidth)
					{
						// move position to left
						nOriginW = checked(nOriginW - (nOriginW + nWidth - nCanvasWidth));
					}
					else
					{
						// to large, will be trimmed
						nOriginW = 0;
						nWidth = nCanvasWidth;
					}
				}

				if (checked(nOriginH + nHeight) > nCanvasHeight)
				{
					// still fits into canvasheigt?
					if (nHeight <= nCanvasHeight)
					{
						// move position to top
						nOriginH = checked(nOriginH - (nOriginH + nHeight - nCanvasHeight));
					}
					else
					{
						// to large, will be trimmed
						nOriginH = 0;
						nHeight = nCanvasHeight;
					}
				}

				// New Origin and Size objects are assigned so the setters apply them before the
				// base Show makes the window visible.
				object oOrigin = new Point(new __Usual[] { (__Usual)nOriginW, (__Usual)nOriginH });
				this.Origin = (Point)oOrigin;
				object oSize = new Dimension(new __Usual[] { (__Usual)nWidth, (__Usual)nHeight });
				this.Size = (Dimension)oSize;
			}
			result = base.Show(new __Usual[] { n, p });

			return result;
		}

		[ClipperCallingConvention(new string[] { "oEvent" })]
		public override __Usual ToolBarHeightChanged(params __Usual[] args)
		{
			__Usual result;

			// The split view is laid out again, so the panes fit the area that a toolbar height
			// change leaves.
			this.__ResizeSplitView();
			result = __Usual._NIL;

			return result;
		}
	}
}
