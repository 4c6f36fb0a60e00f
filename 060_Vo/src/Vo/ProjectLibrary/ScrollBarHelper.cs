/*
 * Adds a vertical and a horizontal scroll bar to a window whose content, of the fixed size
 * oContentArea, can be larger than its canvas. EnableScrollBars creates both bars and has to run
 * before any Handle method or ScrollToTop, since these use the bars without checking them.
 * UpdateScrollbarsRange sets each bar's range to how many pixels the content overhangs the canvas.
 * Because of this, a thumb position is the scroll offset in pixels. Scroll, wheel and resize
 * events are turned into pixel deltas for DoScroll. DoScroll moves the window content with
 * ScrollWindow and then puts the bars back in place.
 */
#pragma warning disable 1591

namespace Vo.ProjectLibrary
{
    using System;
    using System.Runtime.InteropServices;
    using global::Vulcan;
    using global::Vulcan.Internal;
    using global::Vulcan.VO;
    using RT = global::VulcanRTFuncs.Functions;
    using Win32 = global::VulcanVOWin32APILibrary.Functions;


	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class ScrollBarHelper 
	{       
		private bool lEnableVersticalScrollBar;
		private VerticalScrollBar oVerticalScrollBar;
		private HorizontalScrollBar oHorizontalScrollBar;
		private Window oWindow;
		/// <summary>
		/// Content size in pixels, fixed at construction; the ranges are always computed from this
		/// against the current canvas size.
		/// </summary>
		private Dimension oContentArea;
		private ScrollBarHelperStyle nStyle;
        
		public ScrollBarHelper(Window oWindow, Dimension oContentArea)
		{
			this.oWindow = oWindow;
			this.oContentArea = oContentArea;   
		}
			
		/// <summary>
		/// Positive deltas move the content right or down. With null rectangles ScrollWindow
		/// scrolls the whole client area, child windows included, so the bars must be moved back to
		/// the edges afterwards.
		/// </summary>
		private unsafe void DoScroll(int nDiffX, int nDiffY)
		{
            Win32.ScrollWindow(this.oWindow.Handle(), nDiffX, nDiffY, null, null);

            this.UpdateScrollBarSizeAndOrigion();
		}
	
		public virtual void EnableScrollBars()
		{
			this.EnableScrollBars(ScrollBarHelperStyle.AutoHideScrollBars);
		}

		public virtual void EnableScrollBars(ScrollBarHelperStyle nStyle)
		{
			this.nStyle = nStyle;
			// The initial position and size are temporary; UpdateScrollBarSizeAndOrigion at the
			// end of this method resizes them around each other.
			oVerticalScrollBar = new VerticalScrollBar(oWindow, -1, new Point(RT.IVarGet(__Usual.ToObject(oWindow.CanvasArea), "Width") - 15, 0), new Dimension(15, RT.IVarGet(__Usual.ToObject(oWindow.CanvasArea), "Height")));
			// A page step is 25 pixels and a line step is 10.
			oVerticalScrollBar.BlockSize = 25;
			oVerticalScrollBar.UnitSize = 10;
			oVerticalScrollBar.ThumbPosition = 0;
			oVerticalScrollBar.Show();
			
			oHorizontalScrollBar = new HorizontalScrollBar(oWindow, -1, new Point(0, 0), new Dimension(RT.IVarGet(__Usual.ToObject(oWindow.CanvasArea), "Width"), 15));
			oHorizontalScrollBar.BlockSize = 25;
			oHorizontalScrollBar.UnitSize = 10;
			oHorizontalScrollBar.ThumbPosition = 0;
			oHorizontalScrollBar.Show();

			this.UpdateScrollbarsRange();
			this.UpdateScrollBarSizeAndOrigion();
		}

		public virtual void HandleHorizontalScrollEvent(ScrollEvent oSE)
		{
			if (!RT.Empty(oSE))
			{
				// A move from position 0 to 1 is not passed on to the content.
				if (oSE.OldPosition == 0 && oSE.Position == 1)
				{
				}
				else
				{
					// Delta is old minus new, e.g. thumb 30 to 40 gives DoScroll(-10, 0), moving
					// the content 10 pixels left.
					this.DoScroll(oSE.OldPosition - oSE.Position, 0);
				}
			}
		}

		public virtual void HandleMouseScrollEvent(Event oEvent)
		{
            // VK_CONTROL is the Win32 virtual-key code of Ctrl; GetKeyState is negative while the
            // key is down, which switches the wheel to horizontal scrolling.
            const int VK_CONTROL = 17;
            int nIncreaseH = 10;
            int nIncrease = 10;
            // The high word of wParam is the wheel delta as an unsigned 16-bit value, so anything
            // above 32767 is a negative delta.
            if (RT.HiWord(oEvent.wParam) > 32767)
            {
                if (Win32.GetKeyState(VK_CONTROL) < 0)
                {
                    // The step is clamped to the range, e.g. thumb 95 with Max 100 scrolls 5
                    // pixels, not 10.
                    if ((oHorizontalScrollBar.ThumbPosition + nIncreaseH) > RT.IVarGet(__Usual.ToObject(oHorizontalScrollBar.Range), "Max"))
                    {
                        nIncreaseH = (int)(RT.IVarGet(__Usual.ToObject(oHorizontalScrollBar.Range), "Max") - oHorizontalScrollBar.ThumbPosition);
                    }
                    this.DoScroll(nIncreaseH * -1, 0);
                    oHorizontalScrollBar.ThumbPosition = oHorizontalScrollBar.ThumbPosition + nIncreaseH;
                }
                else
                {
                    if ((oVerticalScrollBar.ThumbPosition + nIncrease) > RT.IVarGet(__Usual.ToObject(oVerticalScrollBar.Range), "Max"))
                    {
                        nIncrease = (int)(RT.IVarGet(__Usual.ToObject(oVerticalScrollBar.Range), "Max") - oVerticalScrollBar.ThumbPosition);
                    }
                    this.DoScroll(0, nIncrease * -1);
                    oVerticalScrollBar.ThumbPosition = oVerticalScrollBar.ThumbPosition + nIncrease;
                }
            }
            else
            {
                if (Win32.GetKeyState(VK_CONTROL) < 0)
                {
                    // The same clamp toward Min, e.g. thumb 4 with Min 0 scrolls only 4.
                    if ((oHorizontalScrollBar.ThumbPosition - nIncreaseH) < RT.IVarGet(__Usual.ToObject(oHorizontalScrollBar.Range), "Min"))
                    {
                        nIncreaseH = (int)(oHorizontalScrollBar.ThumbPosition - RT.IVarGet(__Usual.ToObject(oHorizontalScrollBar.Range), "Min"));
                    }
                    this.DoScroll(nIncreaseH, 0);
                    oHorizontalScrollBar.ThumbPosition = oHorizontalScrollBar.ThumbPosition - nIncreaseH;
                }
                else
                {
                    if ((oVerticalScrollBar.ThumbPosition - nIncrease) < RT.IVarGet(__Usual.ToObject(oVerticalScrollBar.Range), "Min"))
                    {
                        nIncrease = (int)(oVerticalScrollBar.ThumbPosition - RT.IVarGet(__Usual.ToObject(oVerticalScrollBar.Range), "Min"));
                    }
                    this.DoScroll(0, nIncrease);
                    oVerticalScrollBar.ThumbPosition = oVerticalScrollBar.ThumbPosition - nIncrease;
                }
            }
		}


		public virtual void HandleReSizeEvent(ResizeEvent oRE)
		{
			// Visibility and thumbs are recorded before the ranges are recomputed. If the new
			// range moves a thumb, e.g. from 120 to 80, the content is scrolled back by the 40
			// pixels of difference so that it matches the thumb again.
			bool lVerticalWasVisible = RT.IVarGet(__Usual.ToObject(oVerticalScrollBar.Range), "Max") > 0;
			int nVerticalThumb = (int)oVerticalScrollBar.ThumbPosition;
			bool lHorizontalWasVisible = RT.IVarGet(__Usual.ToObject(oHorizontalScrollBar.Range), "Max") > 0;
			int nHorizontalThumb = (int)oHorizontalScrollBar.ThumbPosition;

			this.UpdateScrollbarsRange();


			if (lVerticalWasVisible)
			{
				if (nVerticalThumb - oVerticalScrollBar.ThumbPosition != 0)
				{
					this.DoScroll(0, (int)(nVerticalThumb - oVerticalScrollBar.ThumbPosition));
				}
			}
			if (lHorizontalWasVisible)
			{
				if (nHorizontalThumb - oHorizontalScrollBar.ThumbPosition != 0)
				{
					this.DoScroll((int)(nHorizontalThumb - oHorizontalScrollBar.ThumbPosition), 0);
				}
			}
			this.UpdateScrollBarSizeAndOrigion();
		}

		public virtual void ScrollToTop()
		{
			bool lVerticalWasVisible = RT.IVarGet(__Usual.ToObject(oVerticalScrollBar.Range), "Max") > 0;
			int nVerticalThumb = (int)oVerticalScrollBar.ThumbPosition;
			if (lVerticalWasVisible)
			{
				// The content is moved down by the full thumb offset, and then the thumb is set to
				// 0 to match.
				if (nVerticalThumb > 0)
				{
					this.DoScroll(0, nVerticalThumb);
					oVerticalScrollBar.ThumbPosition = 0;
				}
			}
		}
		
		public virtual void HandleVerticalScrollEvent(ScrollEvent oSE)
		{
			if (!RT.Empty(oSE))
			{
				if (oSE.OldPosition == 0 && oSE.Position == 1)
				{
				}
				else
				{
					this.DoScroll(0, oSE.OldPosition - oSE.Position);
				}
			}
		}

		

		private void UpdateScrollbarsRange()
		{
			bool lVerticalVisible;
			bool lHorizontalVisible;
			int nVerticalWidth = 0;
			int nHorizontalHeight = 0;

			// Each bar is needed when the content exceeds the canvas on that axis. The other bar's
			// 15 pixels are then added on the second check, e.g. canvas 400x300 with content
			// 390x350: vertical is needed, and 390+15 > 400 makes horizontal needed too.
			lVerticalVisible = oContentArea.Height > RT.IVarGet(__Usual.ToObject(oWindow.CanvasArea), "Height");
			lHorizontalVisible = oContentArea.Width > RT.IVarGet(__Usual.ToObject(oWindow.CanvasArea), "Width");
            if ((lVerticalVisible || this.nStyle == ScrollBarHelperStyle.AlwaysShowVerticalScrollBar) && !lHorizontalVisible)
            {
                lHorizontalVisible = (oContentArea.Width + 15) > RT.IVarGet(__Usual.ToObject(oWindow.CanvasArea), "Width");
            }
            if (lHorizontalVisible && !lVerticalVisible)
            {
                lVerticalVisible = (oContentArea.Height + 15) > RT.IVarGet(__Usual.ToObject(oWindow.CanvasArea), "Height");
            }
			// AlwaysShowVerticalScrollBar reserves the 15 pixels even when the content fits.
			if (lVerticalVisible || this.nStyle == ScrollBarHelperStyle.AlwaysShowVerticalScrollBar)
			{
				nVerticalWidth = 15;
			}

			if (lHorizontalVisible)
			{
				nHorizontalHeight = 15;
			}

			if (!RT.Empty(oVerticalScrollBar))
			{
				if (lVerticalVisible)
				{
					// Max is the overhang plus the other bar's 15 pixels, e.g. 350-300+15 = 65 in
					// the example above.
					oVerticalScrollBar.Range = new Range(0, (int)(oContentArea.Height - RT.IVarGet(__Usual.ToObject(oWindow.CanvasArea), "Height") + nHorizontalHeight));
					// Only AutoHideScrollBars hides the vertical bar; other styles keep it visible
					// and disable it instead. The horizontal bar is always shown or hidden.
					if (this.nStyle == ScrollBarHelperStyle.AutoHideScrollBars)
					{
						oVerticalScrollBar.Show();
					}
					else
					{
						oVerticalScrollBar.Enable();
					}
				}
				else
				{
					oVerticalScrollBar.Range = new Range(0, 0);
					if (this.nStyle == ScrollBarHelperStyle.AutoHideScrollBars)
					{
						oVerticalScrollBar.Hide();
					}
					else
					{
						oVerticalScrollBar.Disable();
					}
				}
			}

			if (!RT.Empty(oHorizontalScrollBar))
			{
				if (lHorizontalVisible)
				{
					oHorizontalScrollBar.Range = new Range(0, (int)(oContentArea.Width - RT.IVarGet(__Usual.ToObject(oWindow.CanvasArea), "Width") + nVerticalWidth));
					oHorizontalScrollBar.Show();
				}
				else
				{
					oHorizontalScrollBar.Range = new Range(0, 0);
					oHorizontalScrollBar.Hide();
				}
			}
		}

		private void UpdateScrollBarSizeAndOrigion()
		{
			// Visibility is derived from Max > 0, which UpdateScrollbarsRange sets only when a bar
			// is needed.
			bool lVerticalVisible = !RT.Empty(oVerticalScrollBar) && (RT.IVarGet(__Usual.ToObject(oVerticalScrollBar.Range), "Max") > 0 || (this.nStyle == ScrollBarHelperStyle.AlwaysShowVerticalScrollBar));
			bool lHorizontalVisible = !RT.Empty(oHorizontalScrollBar) && RT.IVarGet(__Usual.ToObject(oHorizontalScrollBar.Range), "Max") > 0;

			oHorizontalScrollBar.Origin = new Point(0, 0);
			// The horizontal bar is shortened by 15 when the vertical bar is present, so the two
			// don't overlap in the corner.
			oHorizontalScrollBar.Size = new Dimension(RT.IVarGet(__Usual.ToObject(oWindow.CanvasArea), "Width") - (lVerticalVisible ? 15 : 0), 15);

			// The vertical bar starts 15 pixels up from the origin when the horizontal bar is
			// present, so it is never placed over it.
			oVerticalScrollBar.Origin = new Point(RT.IVarGet(__Usual.ToObject(oWindow.CanvasArea), "Width") - 15, lHorizontalVisible ? 15 : 0);
			oVerticalScrollBar.Size = new Dimension(15, RT.IVarGet(__Usual.ToObject(oWindow.CanvasArea), "Height") - (lHorizontalVisible ? 15 : 0));
		}
	}
}
