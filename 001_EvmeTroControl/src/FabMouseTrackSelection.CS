[ System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto) ]
public class FabMouseTrackSelection {
   protected unsafe void * hWnd;
   protected unsafe void * hDC;
   protected unsafe Vulcan.VO._winRECT * rcClip;
   protected bool lShowCoords;
   protected bool lLineMode;
   [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {})]
   public virtual unsafe object __DrawSelect(params Vulcan.__Usual[] args) {
      if ((*rcClip).left != (*rcClip).right || (*rcClip).top != (*rcClip).bottom) {
         if (!LineMode) {
            VulcanVOWin32APILibrary.Functions.PatBlt(hDC, (*rcClip).left, (*rcClip).top, checked((*rcClip).right - (*rcClip).left), 1, (uint)5570569);
            VulcanVOWin32APILibrary.Functions.PatBlt(hDC, (*rcClip).left, (*rcClip).bottom, 1, (int)(Vulcan.__Usual)(-checked((*rcClip).bottom - (*rcClip).top)), (uint)5570569);
            VulcanVOWin32APILibrary.Functions.PatBlt(hDC, checked((*rcClip).right - 1), (*rcClip).top, 1, checked((*rcClip).bottom - (*rcClip).top), (uint)5570569);
            VulcanVOWin32APILibrary.Functions.PatBlt(hDC, (*rcClip).right, checked((*rcClip).bottom - 1), (int)(Vulcan.__Usual)(-checked((*rcClip).right - (*rcClip).left)), 1, (uint)5570569);
         }
         else {
            VulcanVOWin32APILibrary.Functions.SetROP2(hDC, 10);
            VulcanVOWin32APILibrary.Functions.MoveToEx(hDC, (*rcClip).left, (*rcClip).top, null);
            VulcanVOWin32APILibrary.Functions.LineTo(hDC, (*rcClip).right, (*rcClip).bottom);
         }
      }
      return this;
   }
   public virtual bool LineMode {
      get {
         return lLineMode;
      }
      set {
         lLineMode = value;
      }
   }
   [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {})]
   public virtual unsafe object __NormalizeRect(params Vulcan.__Usual[] args) {
      int iTemp;
      if ((*rcClip).right < (*rcClip).left) {
         iTemp = (*rcClip).right;
         (*rcClip).right = (*rcClip).left;
         (*rcClip).left = iTemp;
      }
      if ((*rcClip).bottom < (*rcClip).top) {
         iTemp = (*rcClip).bottom;
         (*rcClip).bottom = (*rcClip).top;
         (*rcClip).top = iTemp;
      }
      return this;
   }
   [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {})]
   public virtual unsafe Vulcan.__Usual Destroy(params Vulcan.__Usual[] args) {
      VulcanRTFuncs.Functions.MemFree(rcClip);
      VulcanVOWin32APILibrary.Functions.DeleteDC(hDC);
      rcClip = (Vulcan.VO._winRECT *)(nuint)0U;
      hDC = (void *)(nuint)0U;
      VulcanRTFuncs.Functions.UnregisterAxit(this);
      return (Vulcan.__Usual)(object)this;
   }
   ~FabMouseTrackSelection() {
      Destroy(new Vulcan.__Usual[0]);
      return;
   }
   public virtual bool ShowCoords {
      get {
         return lShowCoords;
      }
      set {
         lShowCoords = value;
      }
   }
}
