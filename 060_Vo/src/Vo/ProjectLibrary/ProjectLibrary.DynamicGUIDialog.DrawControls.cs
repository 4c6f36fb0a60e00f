/*
 * Lays out the dialog once. It sizes the window around the drawer's content, draws the elements,
 * and adds Cancel and OK buttons beneath them. It then applies the read-only flag and focuses the
 * first editable control.
 */
using Vulcan;
using Vulcan.VO;
using static VulcanVOWin32APILibrary.Functions;
using Vo.Library;
using Languages;
using Functions = VulcanRTFuncs.Functions;
namespace Vo.ProjectLibrary
{
	#pragma warning disable 219
	
	#region defines
	
	#endregion

	#region Structures
	
	#endregion

	public partial class DynamicGUIDialog
	{
		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public virtual void DrawControls(params Vulcan.__Usual[] a)
		{
			int nGuiElementX = 15;
			// With no drawer, nothing is drawn and lControlsDrawn stays false, so Show runs this
			// again on every call.
			if (Functions.Empty(__Usual.op_Implicit((object)oDrawer)))
			{
				Functions.QOut(@"DynamicGUIDialog:Show() Drawer empty - unable to draw");
			}
			else
			{
				lControlsDrawn = true;
				// Setting a known size first lets Size minus CanvasArea give the frame overhead,
				// which is added back below so that the canvas, not the window, fits the content.
				Size = new Vulcan.VO.Dimension(100,100);
				var  lWindowSizeCorrectionWidth = (int)(Functions.IVarGet(Vulcan.__Usual.ToObject(Size), "Width") - Functions.IVarGet(Vulcan.__Usual.ToObject(CanvasArea), "Width"));
				var  lWindowSizeCorrectionHeight = (int)(Functions.IVarGet(Vulcan.__Usual.ToObject(Size), "Height") - Functions.IVarGet(Vulcan.__Usual.ToObject(CanvasArea), "Height"));
				var  lWindowWidth = (int)oDrawer.GetCalculatedWidth(this);
				// Content width is at least 180. For example, a drawer width of 150 becomes 180,
				// then 180 plus 30 of margin plus the frame overhead.
				lWindowWidth = (int)Functions.Max(lWindowWidth,180);
				lWindowWidth = lWindowWidth + (2 * nGuiElementX + lWindowSizeCorrectionWidth);
				this.Size = new Vulcan.VO.Dimension(lWindowWidth, Functions.IVarGet(Vulcan.__Usual.ToObject(Size), "Height"));

				Vulcan.VO.BoundingBox oDrawerBBox = oDrawer.Draw(this,
					new Vulcan.VO.Point(nGuiElementX,Functions.IVarGet(Vulcan.__Usual.ToObject(CanvasArea), "Top")-nGuiElementX),1,
					aElementAlignment
				);

				// OKButton reads element values from this array, so it depends on this method
				// having run.
				aGUIElements = oDrawer.DataGUIElements;
				// Buttons are 80 wide with a 15 margin on the right. Cancel takes this rightmost
				// slot and moves OK 100 further left.
				var lButtonX = (int)(Functions.IVarGet(Vulcan.__Usual.ToObject(CanvasArea), "Width") -80-nGuiElementX);

				if (lShowCancelButton)
				{
					var oGUICancelButton = new Vulcan.VO.PushButton(__Usual.op_Implicit(this),2,new Vulcan.VO.Point(lButtonX,oDrawerBBox.Bottom-20-nGuiElementX) ,new Vulcan.VO.Dimension(80,20) ,"",65536u);
					oGUICancelButton.HyperLabel = new Vulcan.VO.HyperLabel(new Vulcan.__Symbol("CANCELBUTTON"),Language.GetLang("LANG_CANCEL"),"","");
					oGUICancelButton.OwnerAlignment = 16512u;
					oGUICancelButton.Show();
					lButtonX = lButtonX - 100;
				}
				oOKPB = new Vulcan.VO.PushButton(__Usual.op_Implicit(this),1,new Vulcan.VO.Point(lButtonX,oDrawerBBox.Bottom-20-nGuiElementX) ,new Vulcan.VO.Dimension(80,20) ,"",65537);
				this.oOKPB.HyperLabel = new Vulcan.VO.HyperLabel(new Vulcan.__Symbol("OKBUTTON"),Language.GetLang("LANG_OK"),"","");
				this.oOKPB.OwnerAlignment = 16512u;
				if (lReadOnly||!lDefaultEnableOkButton)
				{
					this.oOKPB.Disable();
				}
				this.oOKPB.Show();
				// Final height is the drawn content plus both margins, 30 for the button row, and
				// the frame overhead.
				this.Size = new Vulcan.VO.Dimension(lWindowWidth,oDrawerBBox.Height+2*nGuiElementX+30+lWindowSizeCorrectionHeight) ;
				var n = Functions.ALen(aGUIElements);
				// Walks the elements in order, passing the dialog's read-only flag, and stops
				// after focusing the first element that stays editable and has a control.
				for( uint Element = 1; Element<=n; Element++ ) 
				{
					var gui = (GUIElement)Vulcan.__Usual.ToObject(aGUIElements[(int)Element-1]);
					gui.SetReadOnly(lReadOnly);
					if (gui.IsReadOnly!=true)
					{
						Vulcan.VO.Control oHyperControl = gui.Control;
						if (!Functions.Empty(oHyperControl))
						{
							oHyperControl.SetFocus();
							break;
						}
					}
				}
			}
		}
	}
}
