/*
 * Runs drag and drop between the panes of a split window. DoStartDrag records the source window
 * and the dragged objects and captures the mouse, so drag and button-up events come here.
 * MouseDrag moves the source's drag image and asks the pane under the pointer, through
 * DOMOUSEDRAG, whether it accepts the drop, then sets an arrow or no-entry cursor. MouseButtonUp
 * ends the drag image, sends DOMOUSEBUTTONUP to the pane under the pointer, releases the capture
 * and clears the drag fields. A pane takes part only by defining those methods, which are looked
 * up by name at run time.
 */
using System;
using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;
using VulcanVOWin32APILibrary;
using BoundingBox=Vulcan.VO.BoundingBox;
using Color=System.Drawing.Color;
using Dimension=Vulcan.VO.Dimension;
using Point=Vulcan.VO.Point;
using Range=Vulcan.VO.Range;
using RT=VulcanRTFuncs.Functions;
using Win32=VulcanVOWin32APILibrary.Functions;

namespace Vo.ProjectLibrary
{
	public class SplitWinWithDragAndDrop : Vo.Library.FixedSplitWindow
	{
		public SplitWinWithDragAndDrop(params Vulcan.__Usual[] args) : base(args) { }
		/// <summary>
		/// Win32 system cursor ids that LoadCursor takes as integer resources.
		/// </summary>
		private const int IDC_ARROW = 32512;
		private const int IDC_NO = 32648;

		/// <summary>
		/// Stays true until the first MouseDrag after DoStartDrag, so the drag image is entered
		/// once per drag.
		/// </summary>
		protected bool lDragFirst;
		protected Window oDragWindow;
		protected __Array aDragObjects;


		/// <summary>
		/// Panes are numbered 1 to Width times Height of the layout; a 2 by 1 layout checks panes 1
		/// and 2. The first window pane whose box contains the point is returned, or null if none
		/// does.
		/// </summary>
		public virtual Window _GetWindowAtPosition(Point oPoint)
		{
			Window oWindow;
			uint nWidth = (uint)RT.IVarGet(__Usual.ToObject(Layout), "Width");
			uint nHeight = (uint)RT.IVarGet(__Usual.ToObject(Layout), "Height");

			for (uint n = 1; n <= nHeight * nWidth; n++)
			{
				if (RT.IsInstanceOfUsual(GetPaneClient(n), "WINDOW"))
				{
					oWindow = (Window)__Usual.ToObject(GetPaneClient(n));

					if ((bool)new BoundingBox(oWindow.Origin, oWindow.Size).PointInside(oPoint))
					{
						return oWindow;
					}
				}
			}

			return null;
		}


		public virtual unsafe void DoStartDrag(Window oWin, __Array aObjects)
		{
			lDragFirst = true;
			oDragWindow = oWin;
			aDragObjects = aObjects;
			Win32.SetCapture(Handle());
		}


		public override __Usual MouseButtonUp(params __Usual[] args)
		{
			__Usual oE = (args != null && args.Length > 0) ? args[0] : default(__Usual);
			__Usual uReturn;
			Window oWindow;

			uReturn = base.MouseButtonUp(oE);

			// Ends the drag image that MouseDrag took from the source window.
			if (oDragImageList != null)
			{
				oDragImageList.EndDrag();
			}

			// Offset 0 is passed, so the target corrects only for its own origin.
			oWindow = _GetWindowAtPosition((Point)__Usual.ToObject(RT.IVarGet(__Usual.ToObject(oE), "Position")));

			if (!RT.Empty(oWindow))
			{
				if (RT.IsMethod(oWindow, "DOMOUSEBUTTONUP"))
				{
					RT.Send(oWindow, new __Symbol("DOMOUSEBUTTONUP"), oE, (__Usual)aDragObjects, 0);
				}
			}

			// Releasing capture and clearing the fields stops later mouse events from being
			// treated as part of this drag.
			Win32.ReleaseCapture();

			oDragWindow = null;
			aDragObjects = null;

			return uReturn;
		}


		public override unsafe __Usual MouseDrag(params __Usual[] args)
		{
			__Usual oEvt = (args != null && args.Length > 0) ? args[0] : default(__Usual);
			__Usual uReturn;
			Window oTarget;

			uReturn = base.MouseDrag(oEvt);

			// Nothing more happens unless DoStartDrag has set a source window.
			if (RT.Empty(oDragWindow))
			{
				return uReturn;
			}

			oDragImageList = (ImageList)__Usual.ToObject(oDragWindow.DragImageList);

			if (oDragImageList != null)
			{
				// On the first move, the image is left and re-entered at the current position.
				if (lDragFirst)
				{
					oDragImageList.DragLeave();
					oDragImageList.DragEnter(RT.IVarGet(__Usual.ToObject(oEvt), "Position"), this);
					lDragFirst = false;
				}

				oDragImageList.DragMove(RT.IVarGet(__Usual.ToObject(oEvt), "Position"), this);
			}


			oTarget = _GetWindowAtPosition((Point)__Usual.ToObject(RT.IVarGet(__Usual.ToObject(oEvt), "Position")));

			if (!RT.Empty(oTarget))
			{
				if (RT.IsMethod(oTarget, "DOMOUSEDRAG"))
				{
					// The image is hidden while the target redraws its drop highlight and entered
					// again afterwards at the same position.
					if (!RT.Empty(oDragImageList))
					{
						oDragImageList.DragLeave();
					}

					bool lAccepted = (bool)RT.Send(oTarget, new __Symbol("DOMOUSEDRAG"), oEvt, (__Usual)aDragObjects, 0);

					if (!RT.Empty(oDragImageList))
					{
						oDragImageList.DragEnter(RT.IVarGet(__Usual.ToObject(oEvt), "Position"), this);
					}

					// The target's answer picks the cursor: the arrow if it accepts, the no-entry
					// cursor if it refuses.
					if (lAccepted)
					{
						Win32.SetCursor(Win32.LoadCursor(null, (__Psz)(void*)IDC_ARROW));
					}
					else
					{
						Win32.SetCursor(Win32.LoadCursor(null, (__Psz)(void*)IDC_NO));
					}
				}
				else
				{
					// Panes without DOMOUSEDRAG get the no-entry cursor; outside all panes, the
					// cursor is left as it is.
					Win32.SetCursor(Win32.LoadCursor(null, (__Psz)(void*)IDC_NO));
				}
			}

			return uReturn;
		}
	}
}
