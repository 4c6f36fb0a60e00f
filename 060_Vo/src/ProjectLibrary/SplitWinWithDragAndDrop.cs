/*
 * Carries a drag from one pane of a split window to another pane. DoStartDrag records the source
 * window and the dragged objects, and captures the mouse so that drag and release events arrive
 * here rather than at a pane. MouseDrag moves the source window's drag image and asks the pane
 * under the pointer, through DOMOUSEDRAG, whether it accepts the objects. It then sets the arrow
 * or no-drop cursor. MouseButtonUp ends the image drag, passes the objects to the pane's
 * DOMOUSEBUTTONUP, releases capture and clears the drag state.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using RT = VulcanRTFuncs.Functions;
using Win32 = VulcanVOWin32APILibrary.Functions;

namespace ProjectLibrary
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class SplitWinWithDragAndDrop : FixedSplitWindow
	{
		public SplitWinWithDragAndDrop(params Vulcan.__Usual[] args) : base(args) { }
		private const int IDC_ARROW = 32512;
		private const int IDC_NO = 32648;

		protected bool lDragFirst;

		protected Vulcan.VO.Window oDragWindow;

		protected __Array aDragObjects;

		/// <summary>
		/// Panes are numbered from 1 to Width*Height, so a 2x1 layout checks panes 1 and 2. It
		/// returns the first pane whose client is a Window with the point inside its origin/size
		/// box, or null when there is none.
		/// </summary>
		public override Vulcan.VO.Window _GetWindowAtPosition(Vulcan.VO.Point oPoint)
		{
			uint n, nWidth, nHeight;
			Vulcan.VO.Window oWin;

			nWidth = (uint)RT.IVarGet(__Usual.ToObject(this.Layout), "Width");
			nHeight = (uint)RT.IVarGet(__Usual.ToObject(this.Layout), "Height");
			n = 1;

			while (n <= checked(nHeight * nWidth))
			{
				if (RT.IsInstanceOfUsual(this.GetPaneClient(new __Usual[] { (__Usual)n }), "WINDOW"))
				{
					oWin = (Vulcan.VO.Window)__Usual.ToObject(this.GetPaneClient(new __Usual[] { (__Usual)n }));
					if (new BoundingBox(new __Usual[] { oWin.Origin, oWin.Size }).PointInside(new __Usual[] { oPoint }))
					{
						return oWin;
					}
				}
				n = checked(n + 1);
			}

			return null;
		}

		public virtual unsafe void DoStartDrag(Vulcan.VO.Window oWin, __Array aObjects)
		{
			// Makes the next MouseDrag reset the drag image once before it starts moving it.
			lDragFirst = true;
			this.oDragWindow = oWin;
			this.aDragObjects = aObjects;
			// With capture set, MouseDrag and MouseButtonUp fire on this window even while the
			// pointer is over a pane.
			Win32.SetCapture(this.Handle());
		}

		public override __Usual MouseButtonUp(params __Usual[] a)
		{
			__Usual oE = default(__Usual);
			if (a != null && a.Length > 0)
			{
				oE = a[0];
			}
			__Usual uRet;
			Vulcan.VO.Window oWin;

			uRet = base.MouseButtonUp(oE);

			if (this.oDragImageList != null)
			{
				this.oDragImageList.EndDrag();
			}

			// The drop target is looked up at the release position, and only a pane that has
			// DOMOUSEBUTTONUP receives the event and the objects.
			oWin = this._GetWindowAtPosition((Vulcan.VO.Point)__Usual.ToObject(RT.IVarGet(__Usual.ToObject(oE), "Position")));
			if (!RT.Empty(oWin))
			{
				if (RT.IsMethod(oWin, "DOMOUSEBUTTONUP"))
				{
					RT.Send(oWin, new __Symbol("DOMOUSEBUTTONUP"), oE, this.aDragObjects, 0);
				}
			}

			// After this, MouseDrag returns early at the empty oDragWindow check until DoStartDrag
			// runs again.
			Win32.ReleaseCapture();
			this.oDragWindow = null;
			this.aDragObjects = null;
			return uRet;
		}

		public override unsafe __Usual MouseDrag(params __Usual[] a)
		{
			__Usual oEvt = default(__Usual);
			if (a != null && a.Length > 0)
			{
				oEvt = a[0];
			}
			__Usual uRet;
			Vulcan.VO.Window oWin;

			uRet = base.MouseDrag(oEvt);
			// No drag has been started, so only the base handling applies.
			if (RT.Empty(this.oDragWindow))
			{
				return uRet;
			}

			// The image list is read again from the source window on every drag event.
			this.oDragImageList = (Vulcan.VO.ImageList)__Usual.ToObject(this.oDragWindow.DragImageList);
			if (this.oDragImageList != null)
			{
				// On the first move after the drag starts, the image is re-entered at the current
				// position relative to this window.
				if (this.lDragFirst)
				{
					this.oDragImageList.DragLeave();
					this.oDragImageList.DragEnter(RT.IVarGet(__Usual.ToObject(oEvt), "Position"), this);
					this.lDragFirst = false;
				}
				this.oDragImageList.DragMove(RT.IVarGet(__Usual.ToObject(oEvt), "Position"), this);
			}

			oWin = this._GetWindowAtPosition((Vulcan.VO.Point)__Usual.ToObject(RT.IVarGet(__Usual.ToObject(oEvt), "Position")));
			if (!RT.Empty(oWin))
			{
				if (RT.IsMethod(oWin, "DOMOUSEDRAG"))
				{
					// The image is hidden while the target handles DOMOUSEDRAG, then shown again
					// at the same position.
					if (!RT.Empty(this.oDragImageList))
					{
						this.oDragImageList.DragLeave();
					}
					bool lRet;
					lRet = RT.Send(oWin, new __Symbol("DOMOUSEDRAG"), oEvt, this.aDragObjects, 0);
					if (!RT.Empty(this.oDragImageList))
					{
						this.oDragImageList.DragEnter(RT.IVarGet(__Usual.ToObject(oEvt), "Position"), this);
					}

					// A true reply shows the arrow and a false reply shows the no-drop cursor. A
					// pane without DOMOUSEDRAG also gets no-drop, and over no pane the cursor is
					// left unchanged.
					if (lRet)
					{
						Win32.SetCursor(Win32.LoadCursor(null, (void*)IDC_ARROW));
					}
					else
					{
						Win32.SetCursor(Win32.LoadCursor(null, (void*)IDC_NO));
					}
				}
				else
				{
					Win32.SetCursor(Win32.LoadCursor(null, (void*)IDC_NO));
				}
			}

			return uRet;
		}
	}
}
