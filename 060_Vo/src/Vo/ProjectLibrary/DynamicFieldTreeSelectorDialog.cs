/*
 * A resizable dialog that lets the user pick a field cache from a field tree. Each tree selection
 * change re-reads the selected item. A FieldCache node is stored and enables OK; anything else
 * clears the stored field and disables OK. Cancel ends the dialog with result 0 and no field, and
 * OK ends it with 1. InitTree must run before any selection event, because the handler reads the
 * tree and the button drawer that InitTree sets.
 */
using Domain.DynGui;

using Vulcan;
using Vulcan.VO;

using Vo.Library;

using RT = VulcanRTFuncs.Functions;

namespace Vo.ProjectLibrary
{
	public class DynamicFieldTreeSelectorDialog : ResizableDialog
	{
		public DynamicFieldTreeSelectorDialog(params Vulcan.__Usual[] args) : base(args) { }

		protected FieldTreeWindow oFieldTreeWindow;
		protected FieldCache oSelectedFieldCache;
		protected OKCancelButtonDrawer oButtonDrawer;

		/// <summary>Shows the tree above the OK/Cancel row, OK disabled until a field is selected.</summary>
		protected void InitTree(FieldTreeWindow oTree)
		{
			this.oFieldTreeWindow = oTree;
			this.oFieldTreeWindow.Show();
			this.oButtonDrawer = new OKCancelButtonDrawer(this);
			this.oButtonDrawer.DisableOKButton();
		}

		/// <summary>The field tree's size: the canvas above the 40-pixel OK/Cancel row (the tree stands at (0, 40)).</summary>
		protected Dimension TreeSize()
		{
			int nWidth = (int)RT.IVarGet(__Usual.ToObject(this.CanvasArea), "Width");
			int nHeight = (int)RT.IVarGet(__Usual.ToObject(this.CanvasArea), "Height");
			// For example, a canvas 300 pixels wide and 500 high gives a tree of 300 by 460.
			return new Dimension(nWidth, nHeight - 40);
		}

		public virtual void Cancel(params __Usual[] a)
		{
			this.oSelectedFieldCache = null;
			this.EndDialog(0);
		}

		public virtual void ChooseField1(params __Usual[] a)
		{
			// Acts like OK only while a field cache is stored; otherwise the call is ignored.
			if (this.oSelectedFieldCache != null)
			{
				this.OK();
			}
		}

		public virtual void OK(params __Usual[] a)
		{
			this.EndDialog(1);
		}

		public virtual FieldCache SelectedFieldCache
		{
			get { return this.oSelectedFieldCache; }
		}

		public override __Usual TreeViewSelectionChanged(params __Usual[] a)
		{
			__Usual oE = (a != null && a.Length > 0) ? a[0] : default(__Usual);
			base.TreeViewSelectionChanged(oE);
			TreeViewItem oItem = this.oFieldTreeWindow.GetSelectedItem();
			if (oItem != null && RT.IsInstanceOfUsual(oItem.Value, "FIELDCACHE"))
			{
				this.oSelectedFieldCache = (FieldCache)__Usual.ToObject(oItem.Value);
				this.oButtonDrawer.EnableOKButton();
			}
			else
			{
				this.oSelectedFieldCache = null;
				this.oButtonDrawer.DisableOKButton();
			}

			return __Usual._NIL;
		}
	}
}
