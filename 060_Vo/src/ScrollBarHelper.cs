/*
 * Keeps a window's canvas scrolled over a larger content area with one vertical and one horizontal
 * scroll bar, each 15 pixels thick. EnableScrollBars must run first. It creates both bars, then
 * UpdateScrollbarsRange decides which bars the content needs and sets their ranges, and
 * UpdateScrollBarSizeAndOrigion lays them along the canvas edges. The event handlers and
 * ScrollToTop turn thumb movement into ScrollWindow calls through DoScroll, which lays the bars
 * out again after every scroll. The style chosen in EnableScrollBars is shared state that changes
 * both the range calculation and whether an unneeded vertical bar is hidden or only disabled.
 */
using System;
using System.Runtime.InteropServices;

using Vulcan;
using Vulcan.VO;

using RT = VulcanRTFuncs.Functions;
using Win32 = VulcanVOWin32APILibrary.Functions;

    [StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
    public class ScrollBarHelper
    {
		bool lEnableVersticalScrollBar=false;
		VerticalScrollBar oVerticalScrollBar;
		HorizontalScrollBar oHorizontalScrollBar;
		Window oWindow;
		/// <summary>
		/// Only stored here; its Width and Height are compared against the window's current canvas
		/// size on every range update.
		/// </summary>
		Dimension oContentArea;
		/// <summary>
		/// Holds the enum's default value until EnableScrollBars sets it; both the range update and
		/// the layout update read it.
		/// </summary>
		ScrollBarHelperStyle nStyle;

        #region Constructors
        public ScrollBarHelper(Window oWindow, Dimension oContentArea)
        {
            this.oWindow = oWindow;
            this.oContentArea = oContentArea;
        }
        #endregion

        public virtual void HandleReSizeEvent(ResizeEvent oRE)
        {
            // Captured before the range update: whether each bar had anything to scroll, and where
            // its thumb was.
            bool lVScrollBarRange=RT.IVarGet(__Usual.ToObject(oVerticalScrollBar.Range), "Max") > 0;
            int nVScrollBarThumbPosition = (int)oVerticalScrollBar.ThumbPosition;

			bool lHScrollBarRange=RT.IVarGet(__Usual.ToObject(oHorizontalScrollBar.Range), "Max") > 0;
            int nHScrollBarThumbPosition = (int)oHorizontalScrollBar.ThumbPosition;

			UpdateScrollbarsRange();

			// make sure the scrollbar does not go any further when restoring 
			if (lVScrollBarRange)
            {
				// If recomputing the range moved the thumb, the canvas is scrolled by the
				// difference so the content lines up with the thumb again; a thumb at 100 that
				// ends up at 60 gives DoScroll(0, 40).
				if (nVScrollBarThumbPosition - oVerticalScrollBar.ThumbPosition != 0)
				{
					DoScroll(0, (int)(nVScrollBarThumbPosition - oVerticalScrollBar.ThumbPosition));
				}
			}
			if (lHScrollBarRange)
			{
				if (nHScrollBarThumbPosition - oHorizontalScrollBar.ThumbPosition != 0)
				{
					DoScroll((int)(nHScrollBarThumbPosition - oHorizontalScrollBar.ThumbPosition), 0);
				}
			}
			// Runs even when nothing scrolled, because a new canvas size changes where the bars
			// must sit.
			UpdateScrollBarSizeAndOrigion();

		}

		public virtual void EnableScrollBars()
        {
			EnableScrollBars ( ScrollBarHelperStyle.AutoHideScrollBars );
		}
		
        public virtual void EnableScrollBars(ScrollBarHelperStyle nStyle)
        {
            this.nStyle = nStyle;
			
			// Initial placement is full height at the right edge and full width at the origin; the
			// layout update at the end of this method corrects both.
			oVerticalScrollBar = new VerticalScrollBar(new __Usual[] { oWindow, -1, new Point(new __Usual[] { RT.IVarGet(__Usual.ToObject(oWindow.CanvasArea), "Width") - 15, 0 }), new Dimension(new __Usual[] { 15, RT.IVarGet(__Usual.ToObject(oWindow.CanvasArea), "Height") }) });
			oVerticalScrollBar.BlockSize = 25;
			oVerticalScrollBar.UnitSize = 10;
			oVerticalScrollBar.ThumbPosition = 0;
			oVerticalScrollBar.Show(new __Usual[0]);

			oHorizontalScrollBar = new HorizontalScrollBar(new __Usual[] { oWindow, -1, new Point(new __Usual[] { 0, 0 }), new Dimension(new __Usual[] { RT.IVarGet(__Usual.ToObject(oWindow.CanvasArea), "Width"), 15 }) });
			oHorizontalScrollBar.BlockSize = 25;
			oHorizontalScrollBar.UnitSize = 10;
			oHorizontalScrollBar.ThumbPosition = 0;
			oHorizontalScrollBar.Show(new __Usual[0]);

			// Ranges must be set before layout, because layout reads each bar's Max to decide
			// whether the other bar is showing.
			UpdateScrollbarsRange();
            UpdateScrollBarSizeAndOrigion(); 

        }
        public virtual void HandleMouseScrollEvent(Event oEvent)
        {
            int nHScrollBarDiff = 10;
            int nVScrollBarDiff = 10;
            // The high word, read as unsigned, exceeds 32767 exactly when its 16-bit sign bit is
            // set, so this branch handles a negative value and moves the thumb forward.
            if (RT.HiWord(oEvent.wParam) > 32767)
            {
                //Scroll left or right
                if (Win32.GetKeyState(17) < 0)
                {

                    // The step is 10 pixels, clamped to what remains before Max: a thumb at 95
                    // with Max 100 scrolls the content by -5 and leaves the thumb at 100.
                    if (oHorizontalScrollBar.ThumbPosition + nHScrollBarDiff > RT.IVarGet(__Usual.ToObject(oHorizontalScrollBar.Range), "Max"))
					{
						nHScrollBarDiff = (int) (RT.IVarGet(__Usual.ToObject(oHorizontalScrollBar.Range), "Max") - oHorizontalScrollBar.ThumbPosition);
					}
                    // Content moves opposite to the thumb, hence the negated delta.
                    DoScroll((-1) * nHScrollBarDiff, 0);
                    oHorizontalScrollBar.ThumbPosition += nHScrollBarDiff;

                }

                //Scroll up and down
                else
                {
                    if (oVerticalScrollBar.ThumbPosition + nVScrollBarDiff > RT.IVarGet(__Usual.ToObject(oVerticalScrollBar.Range), "Max"))
					{
						nVScrollBarDiff = (int) (RT.IVarGet(__Usual.ToObject(oVerticalScrollBar.Range), "Max") - oVerticalScrollBar.ThumbPosition);
					}
					
					DoScroll( 0, (-1) * nVScrollBarDiff);
					
                    oVerticalScrollBar.ThumbPosition += nVScrollBarDiff;
                }

            }
            else
            {

                //Scroll left or right
                if (Win32.GetKeyState(17) < 0)
                {
                    // Mirror case: the step shrinks so the thumb stops at Min; a thumb at 4 with
                    // Min 0 scrolls the content by +4 and leaves the thumb at 0.
                    if (oHorizontalScrollBar.ThumbPosition - nHScrollBarDiff < RT.IVarGet(__Usual.ToObject(oHorizontalScrollBar.Range), "Min"))
					{
						nHScrollBarDiff = (int) (oHorizontalScrollBar.ThumbPosition - RT.IVarGet(__Usual.ToObject(oHorizontalScrollBar.Range), "Min"));
					}
                    
					DoScroll(nHScrollBarDiff,0);

					oHorizontalScrollBar.ThumbPosition-=nHScrollBarDiff;
                }

                //Scroll up and down
                else
                {
					if (oVerticalScrollBar.ThumbPosition - nVScrollBarDiff < RT.IVarGet(__Usual.ToObject(oVerticalScrollBar.Range), "Min"))
					{
						nVScrollBarDiff = (int) (oVerticalScrollBar.ThumbPosition - RT.IVarGet(__Usual.ToObject(oVerticalScrollBar.Range), "Min"));
					}
                    DoScroll( 0, nVScrollBarDiff);
					oVerticalScrollBar.ThumbPosition-=nVScrollBarDiff;
                }
            }
        }

		/// <summary>
		/// Does nothing when the vertical bar has no range or the thumb is already at 0. Otherwise
		/// it shifts the content by the full thumb offset and resets the thumb; a thumb at 40 gives
		/// DoScroll(0, 40).
		/// </summary>
		public virtual void ScrollToTop()
		{
			bool lVScrollBarRange=RT.IVarGet(__Usual.ToObject(oVerticalScrollBar.Range), "Max") > 0;
            int nVScrollBarThumbPosition = (int)oVerticalScrollBar.ThumbPosition;
			
			if (lVScrollBarRange)
			{
				if (nVScrollBarThumbPosition>0) 
				{
					DoScroll(0, nVScrollBarThumbPosition);
					oVerticalScrollBar.ThumbPosition=0;
				}
			}
			
		}

        /// <summary>
        /// Scrolls by old minus new position, so a move from 20 to 30 shifts the content by -10.
        /// The only pair skipped is old 0 with new 1. Unlike the mouse handler, this does not write
        /// the thumb position.
        /// </summary>
        public virtual void HandleVerticalScrollEvent(ScrollEvent oSE)
        {
            //Vertical ScrollBar event
            if (!RT.Empty(oSE))
            {

                if (oSE.OldPosition !=0 || oSE.Position!=1)
                {
                    DoScroll(0,(oSE.OldPosition - oSE.Position));

                }
            }
        }

        /// <summary>
        /// Same rule as the vertical handler, applied to the X delta.
        /// </summary>
        public virtual void HandleHorizontalScrollEvent(ScrollEvent oSE)
        {

            //Horizontal ScrollBar event
            if (!RT.Empty(oSE))
            {

                if (oSE.OldPosition != 0 || oSE.Position != 1)
                {
					DoScroll ((oSE.OldPosition - oSE.Position), 0);
                }
            }
        }
        
		/// <summary>
		/// ScrollWindow with null rectangles scrolls the whole client area, child windows included,
		/// so the bars shift with the content and the layout update puts them back.
		/// </summary>
		private unsafe void DoScroll(int nDiffX, int nDiffY)
		{
		    Win32.ScrollWindow(oWindow.Handle(new __Usual[0]), nDiffX, nDiffY, null, null);
            UpdateScrollBarSizeAndOrigion();
		}

		private void UpdateScrollBarSizeAndOrigion()
		{
			bool lShowVerticalScrollBar = false;
			
			if (!RT.Empty(oVerticalScrollBar))
			{
				// In AlwaysShowVerticalScrollBar style the vertical bar counts as showing even
				// with no range, so the horizontal bar leaves room for it.
				lShowVerticalScrollBar = RT.IVarGet(__Usual.ToObject(oVerticalScrollBar.Range), "Max") > 0 || nStyle == ScrollBarHelperStyle.AlwaysShowVerticalScrollBar;
			}


			bool lShowHorizontalScrollBar = false;
			if (!RT.Empty(oHorizontalScrollBar))
			{
				lShowHorizontalScrollBar = RT.IVarGet(__Usual.ToObject(oHorizontalScrollBar.Range), "Max") > 0;
			}



            // The horizontal bar spans the canvas width, less 15 when the vertical bar shows. The
            // vertical bar occupies the last 15 columns and is offset 15 on Y when the horizontal
            // bar shows, so the two never overlap at the corner.
            oHorizontalScrollBar.Origin = new Point(new __Usual[] { 0, 0 });
			oHorizontalScrollBar.Size = new Dimension(new __Usual[] { RT.IVarGet(__Usual.ToObject(oWindow.CanvasArea), "Width") - (lShowVerticalScrollBar ? 15 : 0), 15 });
			oVerticalScrollBar.Origin = new Point(new __Usual[] { RT.IVarGet(__Usual.ToObject(oWindow.CanvasArea), "Width") - 15, (lShowHorizontalScrollBar ? 15 : 0) });
			oVerticalScrollBar.Size = new Dimension(new __Usual[] { 15, RT.IVarGet(__Usual.ToObject(oWindow.CanvasArea), "Height") - (lShowHorizontalScrollBar ? 15 : 0) });

		}

        private void UpdateScrollbarsRange()
		{
			// First pass: a bar is needed when the content exceeds the canvas in its direction.
			bool lShowVerticalScrollBar = oContentArea.Height > RT.IVarGet(__Usual.ToObject(oWindow.CanvasArea), "Height");
			bool lShowHorizontalScrollBar = oContentArea.Width > RT.IVarGet(__Usual.ToObject(oWindow.CanvasArea), "Width");
       
			//go through a second time. see if the scrollebar is needed after enabling another one
			if ((lShowVerticalScrollBar || nStyle == ScrollBarHelperStyle.AlwaysShowVerticalScrollBar) && !lShowHorizontalScrollBar )
			{
				// Second pass: a vertical bar takes 15 pixels of width, so the horizontal bar may
				// now be needed, and then the reverse. A 400x300 canvas with 390x500 content needs
				// the vertical bar, then 390+15 > 400 turns the horizontal bar on.
				lShowHorizontalScrollBar = (oContentArea.Width  + 15) > RT.IVarGet(__Usual.ToObject(oWindow.CanvasArea), "Width");

			}
			if (lShowHorizontalScrollBar && !lShowVerticalScrollBar)
			{
				lShowVerticalScrollBar = (oContentArea.Height  + 15) > RT.IVarGet(__Usual.ToObject(oWindow.CanvasArea), "Height");

			}

			// Max is the overflow plus 15 when the other bar takes space, with Min fixed at 0. For
			// the example above, vertical Max is 500-300+15 = 215 and horizontal Max is 390-400+15
			// = 5.
			int nVerticalScrollBarMaxRange = (int)((oContentArea.Height - RT.IVarGet(__Usual.ToObject(oWindow.CanvasArea), "Height")) + (lShowHorizontalScrollBar ? 15 : 0));
            int nHorizontalScrollBarMaxRange = (int)((oContentArea.Width - RT.IVarGet(__Usual.ToObject(oWindow.CanvasArea), "Width")) + (lShowVerticalScrollBar || nStyle == ScrollBarHelperStyle.AlwaysShowVerticalScrollBar ? 15 : 0));

			if (!RT.Empty(oVerticalScrollBar))
			{
				if (lShowVerticalScrollBar)
                {
					oVerticalScrollBar.Range = new Range(new __Usual[] { 0, nVerticalScrollBarMaxRange });
                    // AutoHide style hides an unneeded vertical bar; any other style keeps it
                    // visible but disabled.
                    if (nStyle == ScrollBarHelperStyle.AutoHideScrollBars) 
                    {
    					oVerticalScrollBar.Show(new __Usual[0]);
                    }
                    else
                    {
    					oVerticalScrollBar.Enable(new __Usual[0]);
                    }
				}
				else
                {
					// A 0..0 range is what the other methods read as nothing to scroll through
					// their Max > 0 tests.
					oVerticalScrollBar.Range = new Range(new __Usual[] { 0, 0 });
                    if (nStyle == ScrollBarHelperStyle.AutoHideScrollBars) 
                    {
                        oVerticalScrollBar.Hide(new __Usual[0]);
                    }
                    else
                    {
                        oVerticalScrollBar.Disable(new __Usual[0]);
                    }
				}
			}


			if (!RT.Empty(oHorizontalScrollBar))
			{
				if (lShowHorizontalScrollBar)
                {
					oHorizontalScrollBar.Range = new Range(new __Usual[] { 0, nHorizontalScrollBarMaxRange });
					// The horizontal bar is shown or hidden regardless of style.
					oHorizontalScrollBar.Show(new __Usual[0]);
				}
				else
                {
					oHorizontalScrollBar.Range = new Range(new __Usual[] { 0, 0 });
					oHorizontalScrollBar.Hide(new __Usual[0]);
				}


			}


		}

	}
