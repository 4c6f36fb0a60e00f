/*
 * Child window that hosts a WPF UserControl inside a WpfWindowsForm and keeps the hosted form the
 * same size as its canvas area. When shown under a SHELLWINDOW owner, it restores its position and
 * size from the registry under cWindowKey and fits them inside the owner's canvas. On close it
 * writes the current geometry back to the same key. Closing first runs an optional callback and an
 * optional command. The same command's CanExecute also decides whether QueryClose allows the
 * window to close.
 */
using System;
using System.Drawing;
using System.Linq;
using Frontend.Infrastructure.Commands;
using Vo.Library;
using Vulcan;
using System.Windows.Forms.Integration;
using System.Windows.Forms;
using System.Windows;
using System.Windows.Controls;
using VulcanRTFuncs;
namespace Torvoza.Galtenix.Desktop
{
    public class WpfChildWindow : ChildWinForm
    {
    	public WpfChildWindow(params Vulcan.__Usual[] args) : base(args) { }
        private Action oCloseAction;

        private DelegateCommand oCloseCommand;

        private EventHandler oWindowCloseEventHandler;

        /// <summary>
        /// Registry subkey name, shared by Show when reading geometry and by Close when writing it.
        /// </summary>
        private string cWindowKey;

        /// <summary>
        /// When true, Show skips restoring geometry from the registry and clamping it to the
        /// canvas.
        /// </summary>
        protected bool lIgnoreRegistry;

        public virtual Action CloseAction
        {
            set
            {
                this.oCloseAction = value;
            }
        }

        /// <summary>
        /// Signature fits an EventHandler, so it can be wired to a control event to end the window.
        /// </summary>
        public virtual void CloseWindow(object oSender, EventArgs oArgs)
        {
            this.EndWindow();
        }

        public virtual EventHandler WindowCloseEventHandler
        {
            get
            {
                EventHandler oEventHandler = this.oWindowCloseEventHandler;
                
                return oEventHandler;
            }
        }

        public virtual DelegateCommand CloseCommand
        {
            set
            {
                this.oCloseCommand = value;
            }
        }

        public virtual System.Windows.Controls.UserControl WpfUserControl
        {
            get
            {
                System.Windows.Controls.UserControl userControl;
                // Assumes WinForm is a WpfWindowsForm. The control returned is the host's Child.
                WpfWindowsForm item = (WpfWindowsForm)base.WinForm;
                userControl = (System.Windows.Controls.UserControl)item.oHost.Child;
                return userControl;
            }
        }

        public override unsafe __Usual Close(params __Usual[] args)
        {
            __Usual nEvent = args.Length > 0 ? args[0] : __Usual._NIL;

            // The callback runs before the command, and both run before any geometry is saved.
            if (this.oCloseAction != null)
            {
                this.oCloseAction();
            }
            if (this.oCloseCommand != null)
            {
                this.oCloseCommand.Execute(new EventArgs());
            }
            // Geometry is saved only under a SHELLWINDOW owner, for a window that is neither
            // maximized nor minimized and is not an IMAGEWINDOW, and only when width and height
            // are both positive. This keeps restore sizes from being overwritten by unusable
            // values.
            if (Functions.IsInstanceOf(__Usual.ToObject(this.Owner), "SHELLWINDOW") && !this.IsZoomed() && !this.IsIconic() && !Functions.IsInstanceOf(this, "IMAGEWINDOW") && Functions.IVarGet(__Usual.ToObject(this.Size), "Width") > (__Usual)0 && Functions.IVarGet(__Usual.ToObject(this.Size), "Height") > (__Usual)0)
            {
                FabRegistry oReg = new FabRegistry("Software\\\\galteNix\\\\", (void*)2147483649u);
                oReg.WriteInt(this.cWindowKey, "OriginX", (int)Functions.IVarGet(__Usual.ToObject(this.Origin), "X"));
                oReg.WriteInt(this.cWindowKey, "OriginY", (int)Functions.IVarGet(__Usual.ToObject(this.Origin), "Y"));
                oReg.WriteInt(this.cWindowKey, "Width", (int)Functions.IVarGet(__Usual.ToObject(this.Size), "Width"));
                oReg.WriteInt(this.cWindowKey, "Height", (int)Functions.IVarGet(__Usual.ToObject(this.Size), "Height"));
            }
            return base.Close(nEvent);
        }

        public override __Usual QueryClose(params __Usual[] args)
        {
            __Usual result;
            __Usual nEvent = args.Length > 0 ? args[0] : __Usual._NIL;

            bool canClose = true;
            
            // Without a close command the window may always close. Otherwise the command decides,
            // asked with a null parameter.
            if (this.oCloseCommand != null)
            {
                canClose = oCloseCommand.CanExecute(null);
            }
            result = (__Usual)canClose;
            return result;
        }

        public override unsafe __Usual Show(params __Usual[] args)
        {
            __Usual result;
            __Usual kShowState = args.Length > 0 ? args[0] : __Usual._NIL;
        
            // Geometry handling applies only to non-image windows owned by a SHELLWINDOW that do
            // not ignore the registry. All other windows go straight to the base Show.
            if (!Functions.IsInstanceOf(this, "IMAGEWINDOW") && (Functions.IsInstanceOf(__Usual.ToObject(this.Owner), "SHELLWINDOW") && this.lIgnoreRegistry == false))
            {

                FabRegistry oReg = new FabRegistry("Software\\\\galteNix\\\\", (void*)2147483649u);
                int nX;
                int nY;
                int nWidth;
                int nHeight;
                // Saved values are used when the key exists, and a missing value reads as 0.
                // Otherwise the window's current origin and size are the starting point.
                if ((bool)((__Usual)__Usual.ToLogic(oReg.KeyExist(this.cWindowKey))))
                {
                    nX = oReg.GetInt(this.cWindowKey, "OriginX", 0);
                    nY = oReg.GetInt(this.cWindowKey, "OriginY", 0);
                    nWidth = oReg.GetInt(this.cWindowKey, "Width", 0);
                    nHeight = oReg.GetInt(this.cWindowKey, "Height", 0);
                }
                else
                {
                    nX = (int)Functions.IVarGet(__Usual.ToObject(this.Origin), "x");
                    nY = (int)Functions.IVarGet(__Usual.ToObject(this.Origin), "y");
                    nWidth = (int)Functions.IVarGet(__Usual.ToObject(this.Size), "width");
                    nHeight = (int)Functions.IVarGet(__Usual.ToObject(this.Size), "height");
                }
                int nMaxWidth = (int)Functions.IVarGet(__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(this.Owner), "CanvasArea")), "width");
                int nMaxHeight = (int)Functions.IVarGet(__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(this.Owner), "CanvasArea")), "height");
                // Position is floored at 0 and size at 50, before the values are fitted to the
                // owner's canvas area.
                nY = (int)__Usual.ToInt(Functions.Max((__Usual)nY, (__Usual)0));
                nX = (int)__Usual.ToInt(Functions.Max((__Usual)nX, (__Usual)0));
                nWidth = (int)__Usual.ToInt(Functions.Max((__Usual)nWidth, (__Usual)50));
                nHeight = (int)__Usual.ToInt(Functions.Max((__Usual)nHeight, (__Usual)50));

                // Kontroll för att fönstret ska fylla ut hela skärmen som mest och inte flytta med utanför denna
                if (nX + nWidth > nMaxWidth)
                {
                    // A window that fits is shifted left until its right edge meets the canvas
                    // edge: with a maximum of 800, X 600 and width 300, X becomes 500. A wider
                    // window is placed at 0 and given the canvas width, so a width of 1000 becomes
                    // 800.
                    if (nWidth <= nMaxWidth)
                    {
                        nX = nX - (nX + nWidth - nMaxWidth);
                    }
                    else
                    {
                        nX = 0;
                        nWidth = nMaxWidth;
                    }
                }

                if (nY + nHeight > nMaxHeight)
                {
                    // Same rule as for the horizontal axis: shift up if the window fits, otherwise
                    // place it at 0 and use the canvas height.
                    if (nHeight <= nMaxHeight)
                    {
                        nY = nY - (nY + nHeight - nMaxHeight);
                    }
                    else
                    {
                        nY = 0;
                        nHeight = nMaxHeight;
                    }
                }


                this.Origin = new Vulcan.VO.Point(nX, nY);
                this.Size = new Vulcan.VO.Dimension(nWidth, nHeight);

                // The hosted form is sized to the canvas area and not to the outer window size,
                // and the host is refreshed so that the WPF content redraws.
                WinForm.Size = new System.Drawing.Size((int)Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Width"), (int)Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Height")); 
                ((WpfWindowsForm)WinForm).oHost.Refresh();
            }
            result = base.Show(kShowState);
            return result;
        }

        public override __Usual Resize(params __Usual[] args)
        {
            __Usual result;
            __Usual oResizeEvent = args.Length > 0 ? args[0] : __Usual._NIL;

            __Usual res1 = base.Resize(oResizeEvent);
            // The form is resized only when it exists and differs from the canvas area in either
            // dimension.
            if ((!(bool)((__Usual)__Usual.ToLogic(Functions.Empty(__Usual.op_Implicit(WinForm))))) && ((__Usual)WinForm.Size.Width != Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Width") || (__Usual)WinForm.Size.Height != Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Height"))) 
            {
                WinForm.Size = new System.Drawing.Size((int)Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Width"), (int)Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Height"));

            }
            result = res1;
            return result;
        }

        public override __Usual Dispatch(params __Usual[] args)
        {
            __Usual result;
            __Usual oE = args.Length > 0 ? args[0] : __Usual._NIL;

            Vulcan.VO.Event oEvent = (Vulcan.VO.Event)__Usual.ToObject(oE);
            // For message 3, the host is refreshed before the base class dispatches the event.
            if (oEvent.Message == 3u && !Functions.Empty(__Usual.op_Implicit(WinForm))) 
            {
                ((WpfWindowsForm)WinForm).oHost.Refresh();
            }
            result = base.Dispatch(oEvent);
            return result;
        }
    }
}
