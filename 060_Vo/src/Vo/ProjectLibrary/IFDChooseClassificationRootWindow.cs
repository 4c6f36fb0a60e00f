using System;
using System.Windows;
using Vo;
using Vo.Library;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using static VulcanRTFuncs.Functions;
using Point = Vulcan.VO.Point;
using Usual = Vulcan.__Usual;
using Array = Vulcan.__Array;
namespace Vo.ProjectLibrary
{
    public class IFDChooseClassificationRootWindow : DialogWindow
    {
        public IFDChooseClassificationRootWindow(params Vulcan.__Usual[] args) : base(args) { }

        protected ComboBox oRootsCB;
        protected IFDChooseTreeWindow oOwnerTreeWindow;
        public virtual Torvoza.Galtenix.Ifd.IfdConcept CurrentRootConcept => Empty(oRootsCB) || Empty(oRootsCB.Value) ? null : (Torvoza.Galtenix.Ifd.IfdConcept)Usual.ToObject(oRootsCB.Value);

        #region Methods and Functions
        public override Usual ListBoxSelect(params Usual[] a)
        {
            Usual RetVal = Usual._NIL;
            Usual oControlEvent = Usual._NIL;
            if (a != null && a.Length > 0)
            {
                oControlEvent = a[0];
            }
            Control oControl = (Control)((Usual.ToObject(oControlEvent) == null) ? null : Usual.ToObject(IVarGet(Usual.ToObject(oControlEvent), "Control")));
            base.ListBoxSelect(oControlEvent);
            // The tree is rebuilt only when the selection came from the roots combo box and it
            // holds a value, so events from other list controls are passed on without a rebuild.
            if ((oControl == oRootsCB) && !Empty(oRootsCB.Value))
            {
                Torvoza.Galtenix.Ifd.IfdConcept curRootConcept = (Torvoza.Galtenix.Ifd.IfdConcept)Usual.ToObject(oRootsCB.Value);

                oOwnerTreeWindow.RebuildTree(curRootConcept.guid);
            }
            return RetVal;
        }
        public override Usual Resize(params Usual[] a)
        {
            Usual RetVal = Usual._NIL;
            Usual oRE = Usual._NIL;
            if (a != null && a.Length > 0)
            {
                oRE = a[0];
            }
            base.Resize(oRE);
            // The owner's pane keeps a height of 24 and follows the owner's canvas width each time
            // this window is resized.
            Send(Owner, "SetPaneSize", new Dimension(IVarGet(Usual.ToObject(IVarGet(Usual.ToObject(Owner), "CanvasArea")), "Width"), 24), 1);

            return RetVal;
        }

        #endregion
    }

}
