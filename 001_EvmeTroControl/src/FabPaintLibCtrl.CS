using FabPaintLib = EvmeTro.FabPaintLib;
namespace EvmeTro.Controls {
[ System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto) ]
public class FabPaintLibCtrl
: Vulcan.VO.CustomControl {
   protected FabPaintLib oImg;
   protected bool lFit;
   protected double r8Zoom;
   protected int liVertMax;
   protected int liHorzMax;
   protected int liHorzPos;
   protected int liVertPos;
   protected int liPrevVertPos;
   protected int liPrevHorzPos;
   protected bool lWantScrollBar;
   protected bool lHasHorzScroll;
   protected bool lHasVertScroll;
   protected bool lTrackSelection;
   protected Vulcan.VO.Pointer oPointer;
   protected bool lForceRedraw;
   public FabPaintLibCtrl(params Vulcan.__Usual[] args) : base(args) { }
   protected virtual unsafe void __ValidateScrolling(bool lHorz) {
      if (lHorz) {
         if (liHorzPos < 0) {
            liHorzPos = 0;
         }
         else if (liHorzPos > liHorzMax) {
            liHorzPos = liHorzMax;
         }
         VulcanVOWin32APILibrary.Functions.SetScrollPos(this.Handle(), 0, liHorzPos, true);
         this.Invalidate();
      }
      else {
         if (liVertPos < 0) {
            liVertPos = 0;
         }
         else if (liVertPos > liVertMax) {
            liVertPos = liVertMax;
         }
         VulcanVOWin32APILibrary.Functions.SetScrollPos(this.Handle(), 1, liVertPos, true);
         this.Invalidate();
      }
      return;
   }
   protected virtual double __RealZoom {
      get {
         double result;
         if (r8Zoom == 0) {
            result = 1;
         }
         else if (r8Zoom >= 0) {
            result = r8Zoom;
         }
         else {
            result = (double)(1 / VulcanRTFuncs.Functions.Abs(r8Zoom));
         }
         return result;
      }
   }
   [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {})]
   protected virtual unsafe void __ValidateScrollBars(params Vulcan.__Usual[] args) {
      int iWidth = this.ImageWidth;
      int iHeight = this.ImageHeight;
      liHorzPos = 0;
      liVertPos = 0;
      liHorzMax = 0;
      liVertMax = 0;
      if (VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(this.Size), "width") < iWidth && !this.ImageFit) {
         lHasHorzScroll = true;
      }
      else {
         lHasHorzScroll = false;
      }
      if (VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(this.Size), "Height") < iHeight && !this.ImageFit) {
         lHasVertScroll = true;
      }
      else {
         lHasVertScroll = false;
      }
      if (lHasHorzScroll && !this.ImageFit) {
         if (lHasVertScroll) {
            liHorzMax = checked((int)(iWidth - VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(this.Size), "width") + VulcanVOWin32APILibrary.Functions.GetSystemMetrics(21) + VulcanVOWin32APILibrary.Functions.GetSystemMetrics(45) * 2));
         }
         else {
            liHorzMax = checked((int)(iWidth - VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(this.Size), "width") + VulcanVOWin32APILibrary.Functions.GetSystemMetrics(45) * 2));
         }
         VulcanVOWin32APILibrary.Functions.ShowScrollBar(this.Handle(), 0, true);
         VulcanVOWin32APILibrary.Functions.SetScrollRange(this.Handle(), 0, 1, liHorzMax, true);
         VulcanVOWin32APILibrary.Functions.SetScrollPos(this.Handle(), 0, 1, true);
      }
      else {
         VulcanVOWin32APILibrary.Functions.ShowScrollBar(this.Handle(), 0, false);
      }
      if (lHasVertScroll && !this.ImageFit) {
         if (lHasHorzScroll) {
            liVertMax = checked((int)(iHeight - VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(this.Size), "height") + VulcanVOWin32APILibrary.Functions.GetSystemMetrics(20) + VulcanVOWin32APILibrary.Functions.GetSystemMetrics(46) * 2));
         }
         else {
            liVertMax = checked((int)(iHeight - VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(this.Size), "height") + VulcanVOWin32APILibrary.Functions.GetSystemMetrics(46) * 2));
         }
         VulcanVOWin32APILibrary.Functions.ShowScrollBar(this.Handle(), 1, true);
         VulcanVOWin32APILibrary.Functions.SetScrollRange(this.Handle(), 1, 1, liVertMax, true);
         VulcanVOWin32APILibrary.Functions.SetScrollPos(this.Handle(), 1, 1, true);
      }
      else {
         VulcanVOWin32APILibrary.Functions.ShowScrollBar(this.Handle(), 1, false);
      }
      this.Invalidate();
      return;
   }
   [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {"oE"})]
   public override unsafe Vulcan.__Usual KeyDown(params Vulcan.__Usual[] args) {
      Vulcan.__Usual oE = default(Vulcan.__Usual);
      if (args != null && args.Length > 0) {
         oE = args[0];
      }
      if (this.IsValid) {
         Vulcan.VO.KeyEvent oKeyEvent = (Vulcan.VO.KeyEvent)Vulcan.__Usual.ToObject(oE);
         if (oKeyEvent.wParam == 40U) {
            VulcanVOWin32APILibrary.Functions.PostMessage(this.Handle(), 277, (uint)VulcanRTFuncs.Functions.MakeLong(1, 0), 0);
         }
         else if (oKeyEvent.wParam == 38U) {
            VulcanVOWin32APILibrary.Functions.PostMessage(this.Handle(), 277, (uint)VulcanRTFuncs.Functions.MakeLong(0, 0), 0);
         }
         else if (oKeyEvent.wParam == 37U) {
            VulcanVOWin32APILibrary.Functions.PostMessage(this.Handle(), 276, (uint)VulcanRTFuncs.Functions.MakeLong(0, 0), 0);
         }
         else if (oKeyEvent.wParam == 39U) {
            VulcanVOWin32APILibrary.Functions.PostMessage(this.Handle(), 276, (uint)VulcanRTFuncs.Functions.MakeLong(1, 0), 0);
         }
         else if (oKeyEvent.wParam == 34U) {
            if (VulcanVOWin32APILibrary.Functions.GetKeyState(16) < 0) {
               VulcanVOWin32APILibrary.Functions.PostMessage(this.Handle(), 276, (uint)VulcanRTFuncs.Functions.MakeLong(3, 0), 0);
            }
            else {
               VulcanVOWin32APILibrary.Functions.PostMessage(this.Handle(), 277, (uint)VulcanRTFuncs.Functions.MakeLong(3, 0), 0);
            }
         }
         else if (oKeyEvent.wParam == 33U) {
            if (VulcanVOWin32APILibrary.Functions.GetKeyState(16) < 0) {
               VulcanVOWin32APILibrary.Functions.PostMessage(this.Handle(), 276, (uint)VulcanRTFuncs.Functions.MakeLong(2, 0), 0);
            }
            else {
               VulcanVOWin32APILibrary.Functions.PostMessage(this.Handle(), 277, (uint)VulcanRTFuncs.Functions.MakeLong(2, 0), 0);
            }
         }
      }
      return (Vulcan.__Usual)(object)this;
   }
   [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {})]
   public override Vulcan.__Usual Destroy(params Vulcan.__Usual[] args) {
      if (oImg != null) {
         oImg.Destroy();
      }
      base.Destroy();
      return (Vulcan.__Usual)(object)this;
   }
   [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {"oEvent"})]
   public override unsafe Vulcan.__Usual Dispatch(params Vulcan.__Usual[] args) {
      Vulcan.__Usual oEvent = default(Vulcan.__Usual);
      if (args != null && args.Length > 0) {
         oEvent = args[0];
      }
      Vulcan.__Usual result;
      if (VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oEvent), "Message") == 20U) {
         EventReturnValue = 1;
         result = 1;
      }
      else if (!this.IsValid) {
         result = base.Dispatch(new Vulcan.__Usual[] {oEvent});
      }
      else if (VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oEvent), "message") == 135U) {
         EventReturnValue = 1;
         result = 1;
      }
      else if (VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oEvent), "message") == 32U && (lHasVertScroll || lHasHorzScroll) && VulcanVOWin32APILibrary.Functions.GetCapture() == this.Handle()) {
         VulcanVOWin32APILibrary.Functions.SetCursor(oPointer.Handle());
         EventReturnValue = 1;
         result = 1;
      }
      else {
         result = base.Dispatch(new Vulcan.__Usual[] {oEvent});
      }
      return result;
   }
   [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {"oE"})]
   public override unsafe Vulcan.__Usual MouseButtonUp(params Vulcan.__Usual[] args) {
      Vulcan.__Usual oE = default(Vulcan.__Usual);
      if (args != null && args.Length > 0) {
         oE = args[0];
      }
      if (this.IsValid) {
         Vulcan.VO.MouseEvent oMouseEvent = (Vulcan.VO.MouseEvent)Vulcan.__Usual.ToObject(oE);
         if (oMouseEvent.IsLeftButton && (lHasVertScroll || lHasHorzScroll)) {
            VulcanVOWin32APILibrary.Functions.ReleaseCapture();
            VulcanVOWin32APILibrary.Functions.PostMessage(this.Handle(), 32, 0, 0);
         }
      }
      return (Vulcan.__Usual)(object)this;
   }
   [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {})]
   public virtual Vulcan.__Usual ForceDrawBackground(params Vulcan.__Usual[] args) {
      lForceRedraw = true;
      return (Vulcan.__Usual)(object)this;
   }
   public virtual bool ImageFit {
      get {
         return lFit;
      }
      set {
         lFit = value;
         this.ForceDrawBackground();
         if (this.WantScrollBar) {
            this.__ValidateScrollBars();
         }
         this.Invalidate();
      }
   }
   public virtual Vulcan.__Usual IsValid {
      get {
         bool lValid = false;
         if (oImg != null) {
            lValid = oImg.IsValid;
         }
         return lValid;
      }
   }
   [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {"oE"})]
   public virtual Vulcan.__Usual HorizontalScroll(params Vulcan.__Usual[] args) {
      Vulcan.__Usual oE = default(Vulcan.__Usual);
      if (args != null && args.Length > 0) {
         oE = args[0];
      }
      if (this.IsValid) {
         Vulcan.VO.ScrollEvent oScrollEvent = (Vulcan.VO.ScrollEvent)Vulcan.__Usual.ToObject(oE);
         ushort wCode = VulcanRTFuncs.Functions.LoWord(oScrollEvent.wParam);
         if (wCode == 3) {
            liHorzPos = checked(liHorzPos + 20);
         }
         else if (wCode == 2) {
            liHorzPos = checked(liHorzPos - 20);
         }
         else if (wCode == 1) {
            liHorzPos = checked(liHorzPos + 4);
         }
         else if (wCode == 0) {
            liHorzPos = checked(liHorzPos - 4);
         }
         else if (wCode == 5) {
            liHorzPos = VulcanRTFuncs.Functions.HiWord(oScrollEvent.wParam);
         }
         this.__ValidateScrolling(true);
      }
      return (Vulcan.__Usual)(object)this;
   }
   public virtual FabPaintLib Image {
      get {
         return oImg;
      }
      set {
         bool lIsImage;
         if (value != null) {
            lIsImage = VulcanRTFuncs.Functions.IsInstanceOfUsual((Vulcan.__Usual)(object)value, "FABPAINTLIB");
         }
         else {
            lIsImage = false;
         }
         if (lIsImage && value.IsValid) {
            if (oImg != null) {
               oImg.Destroy();
            }
            oImg = value;
            this.ForceDrawBackground();
            if (this.WantScrollBar) {
               this.__ValidateScrollBars();
            }
            this.Invalidate();
         }
      }
   }
   public virtual bool WantScrollBar {
      get {
         return lWantScrollBar;
      }
      set {
         lWantScrollBar = value;
         if (value) {
            r8Zoom = 0;
            this.__ValidateScrollBars();
         }
      }
   }
   public virtual int ImageHeight {
      get {
         double rZoom = this.__RealZoom;
         return System.Convert.ToInt32((double)oImg.Height * rZoom);
      }
   }
   public virtual int ImageWidth {
      get {
         double rZoom = this.__RealZoom;
         return System.Convert.ToInt32((double)oImg.Width * rZoom);
      }
   }
   [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {})]
   public virtual unsafe Vulcan.__Usual Invalidate(params Vulcan.__Usual[] args) {
      VulcanVOWin32APILibrary.Functions.InvalidateRect(this.Handle(0), null, true);
      return (Vulcan.__Usual)(object)this;
   }
   [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {"oE"})]
   public override unsafe Vulcan.__Usual MouseButtonDown(params Vulcan.__Usual[] args) {
      Vulcan.__Usual oE = default(Vulcan.__Usual);
      if (args != null && args.Length > 0) {
         oE = args[0];
      }
      if (this.IsValid) {
         Vulcan.VO.MouseEvent oMouseEvent = (Vulcan.VO.MouseEvent)Vulcan.__Usual.ToObject(oE);
         if (oMouseEvent.IsLeftButton) {
            if (this.TrackSelection && oMouseEvent.IsShiftButton) {
               if (VulcanRTFuncs.Functions.IsMethod(Vulcan.__Usual.ToObject(this.Owner), "ONTRACKSELECTION")) {
                  Vulcan.__Usual[] aSendArgs = new Vulcan.__Usual[2];
                  aSendArgs[0] = this.Owner;
                  aSendArgs[1] = new Vulcan.__Symbol("ONTRACKSELECTION");
                  VulcanRTFuncs.Functions.Send(aSendArgs);
               }
            }
            else if (lHasVertScroll || lHasHorzScroll) {
               VulcanVOWin32APILibrary.Functions.SetCapture(this.Handle());
               VulcanVOWin32APILibrary.Functions.PostMessage(this.Handle(), 32, 0, 0);
               int iX = VulcanRTFuncs.Functions.LoWord(checked((uint)oMouseEvent.lParam));
               int iY = VulcanRTFuncs.Functions.HiWord(checked((uint)oMouseEvent.lParam));
               if (iY >= 0 && (Vulcan.__Usual)iY <= VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(this.Size), "height")) {
                  liPrevVertPos = iY;
               }
               if (iX >= 0 && (Vulcan.__Usual)iX <= VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(this.Size), "width")) {
                  liPrevHorzPos = iX;
               }
            }
         }
      }
      return (Vulcan.__Usual)(object)this;
   }
   [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {"oFabPaintLib", "symEvent"})]
   public virtual Vulcan.__Usual OnFabPaintLib(params Vulcan.__Usual[] args) {
      Vulcan.__Usual oFabPaintLib, symEvent = default(Vulcan.__Usual);
      if (args != null && args.Length > 0) {
         oFabPaintLib = args[0];
         if (args.Length > 1) {
            symEvent = args[1];
         }
      }
      if (VulcanRTFuncs.Functions.IsMethod(Vulcan.__Usual.ToObject(this.Owner), "ONFABPAINTLIB")) {
         Vulcan.__Usual[] aSendArgs = new Vulcan.__Usual[4];
         aSendArgs[0] = this.Owner;
         aSendArgs[1] = new Vulcan.__Symbol("ONFABPAINTLIB");
         aSendArgs[2] = (Vulcan.__Usual)(object)this;
         aSendArgs[3] = symEvent;
         VulcanRTFuncs.Functions.Send(aSendArgs);
      }
      return (Vulcan.__Usual)(object)this;
   }
   public virtual bool TrackSelection {
      get {
         return lTrackSelection;
      }
      set {
         lTrackSelection = value;
      }
   }
   [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {"oE"})]
   public virtual Vulcan.__Usual VerticalScroll(params Vulcan.__Usual[] args) {
      Vulcan.__Usual oE = default(Vulcan.__Usual);
      if (args != null && args.Length > 0) {
         oE = args[0];
      }
      if (this.IsValid) {
         Vulcan.VO.ScrollEvent oScrollEvent = (Vulcan.VO.ScrollEvent)Vulcan.__Usual.ToObject(oE);
         ushort wCode = VulcanRTFuncs.Functions.LoWord(oScrollEvent.wParam);
         if (wCode == 3) {
            liVertPos = checked(liVertPos + 20);
         }
         else if (wCode == 2) {
            liVertPos = checked(liVertPos - 20);
         }
         else if (wCode == 1) {
            liVertPos = checked(liVertPos + 4);
         }
         else if (wCode == 0) {
            liVertPos = checked(liVertPos - 4);
         }
         else if (wCode == 5) {
            liVertPos = VulcanRTFuncs.Functions.HiWord(oScrollEvent.wParam);
         }
         this.__ValidateScrolling(false);
      }
      return (Vulcan.__Usual)(object)this;
   }
   public virtual Vulcan.__Usual Zoom {
      get {
         return r8Zoom;
      }
      set {
         r8Zoom = (double)value;
         if (value != 0 && lWantScrollBar) {
            this.__ValidateScrollBars();
         }
         this.Invalidate();
      }
   }
}
}
