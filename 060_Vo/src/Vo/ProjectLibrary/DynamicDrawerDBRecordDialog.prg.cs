/*
 * Opens a dialog that shows one DBRecord through the fields a DynamicGUIDrawer draws onto it. The
 * constructor draws the fields, optionally locks them, hands the record to a
 * GUIElementDBItemContainer, sizes the window to the drawn box and adds the buttons. Show focuses
 * the first editable field before showing. OKButton saves through the container and ends with 1,
 * leaving DBRecord null if the save failed; CancelButton and CloseButton end with 0.
 */
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using System.Windows.Forms;
using System.Windows;
using Torvoza.Galtenix.Classes;

namespace Vo.ProjectLibrary
{
	/// <summary>
	/// Dies ist de Klasse "DynamicDrawerDBRecordDialog".
	/// Diese Klasse zeichnet alle DBRecord 
	/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class DynamicDrawerDBRecordDialog : DialogWindow
{
	/// <summary>
	/// VO's Init(oOwner, oDrawer, oContainer, oItem, cCaption [, lModal, lOnlyRead]) as the list
	/// and tree windows open a record: the drawer's fields drawn and filled from the record
	/// through the container's bindings; OK saves them, Cancel leaves; read-only, the fields are
	/// locked and only Close is offered. A subclass that sets itself up passes other arguments.
	/// </summary>
	public DynamicDrawerDBRecordDialog(params Vulcan.__Usual[] args)
		: base(args.Length < 4 ? args : new __Usual[] { args[0], __Usual._NIL, !(args.Length > 5 && VulcanRTFuncs.Functions.IsLogic(args[5])) || (bool)args[5] })
	{
		// By here the base has received the owner, NIL and a modal flag that is true unless
		// args[5] is a logic value. With fewer than four arguments, or no drawer as the second,
		// every field stays null and Show later returns without showing.
		if (args.Length < 4 || !VulcanRTFuncs.Functions.IsInstanceOfUsual(args[1], "DYNAMICGUIDRAWER"))
		{
			return;
		}
		this.oDrawer = (DynamicGUIDrawer)__Usual.ToObject(args[1]);
		this.oContainer = (GUIElementDBItemContainer)__Usual.ToObject(args[2]);
		this.oItem = (Torvoza.Galtenix.Classes.DBRecord)__Usual.ToObject(args[3]);
		this.Caption = args.Length > 4 && VulcanRTFuncs.Functions.IsString(args[4]) ? (string)args[4] : "";
		this.lOnlyRead = args.Length > 6 && VulcanRTFuncs.Functions.IsLogic(args[6]) && (bool)args[6];
		// Fields start at (15, 45), below the button row placed at y 10.
		BoundingBox oBox = this.oDrawer.Draw(__Usual.op_Implicit(this), __Usual.op_Implicit(new Vulcan.VO.Point(15, 45)));
		if (this.lOnlyRead)
		{
			__Array aElements = this.oDrawer.DataGUIElements;
			for (int i = 0; i < (int)VulcanRTFuncs.Functions.ALen(aElements); i++)
			{
				((GUIElement)__Usual.ToObject(aElements.__GetElement(i))).SetReadOnly(true);
			}
		}
		// OKButton later saves through this same container.
		this.oContainer.Item = this.oItem;
		// Width is the drawn width plus 30, at least 200: a 120-wide box gives 150, so 200. Height
		// adds 90; a null box gives 200 by 90.
		int nWidth = System.Math.Max(oBox == null ? 0 : oBox.Width + 30, 200);
		this.Size = new Dimension(nWidth, (oBox == null ? 0 : oBox.Height) + 90);
		if (this.lOnlyRead)
		{
			// Buttons sit 100 and 190 pixels left of the right edge; their symbols match the
			// button methods below, and id 2 serves both Close and Cancel.
			this.oCloseButton = this._Button(2, nWidth - 100, Languages.Language.GetLang("LANG_CLOSE"), "CLOSEBUTTON");
		}
		else
		{
			this.oOKButton = this._Button(1, nWidth - 190, Languages.Language.GetLang("LANG_OK"), "OKBUTTON");
			this._Button(2, nWidth - 100, Languages.Language.GetLang("LANG_CANCEL"), "CANCELBUTTON");
		}
	}

	/// <summary>
	/// Builds an 80 by 20 button at (nX, 10) whose HyperLabel carries cMethod as its name and
	/// cCaption as its text, then shows it.
	/// </summary>
	private PushButton _Button(int nId, int nX, string cCaption, string cMethod)
	{
		PushButton oButton = new PushButton(this, nId, new Vulcan.VO.Point(nX, 10), new Dimension(80, 20));
		oButton.HyperLabel = new HyperLabel(new __Symbol(cMethod), cCaption);
		oButton.Show();
		return oButton;
	}
    protected DynamicGUIDrawer oDrawer;
    protected GUIElementDBItemContainer oContainer;
    protected Torvoza.Galtenix.Classes.DBRecord oItem;
    protected bool lOnlyRead;
    
    protected PushButton oOKButton;
    
    
    protected PushButton oCloseButton;
    
    
    

    [ClipperCallingConvention(new string[] { })]
	public virtual __Usual CancelButton(params __Usual[] args) 
	{
		EndDialog((__Usual)0);
		return __Usual._NIL;
	}





    [ClipperCallingConvention(new string[] { })]
	public virtual __Usual CloseButton(params __Usual[] args) 
	{
		EndDialog((__Usual)0);
		return __Usual._NIL;
	}


        public virtual Torvoza.Galtenix.Classes.DBRecord DBRecord
        {
            get
            {
                return this.oItem;
            }
        }



    [ClipperCallingConvention(new string[] { })]
	public virtual __Usual OKButton(params __Usual[] args) 
	{
		// A failed save clears oItem, so a caller reading DBRecord afterwards gets null; the
		// dialog still ends with 1.
		if ( ! oContainer.Save() )
        {
            oItem = null;
        }

		EndDialog((__Usual)1);
		return __Usual._NIL;
	}
 



        [ClipperCallingConvention(new string[] { "kShowState" })]
	public override __Usual Show(params __Usual[] parms)
	{
		__Usual kShowState = parms != null && parms.Length > 0 ? parms[0] : __Usual._NIL;

        // Show state 3 applies when none is passed.
        VulcanRTFuncs.Functions.Default(ref kShowState, (__Usual)3);

		if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)this.oDrawer)))
        {
			global::Library.Functions.DebugOutput(new __Usual[]{(__Usual)"DynamicDrawerDBRecordDialog:Show() Drawer empty - unable to draw"});
			return __Usual._NIL;
        }

        // Workaround um das erste GUIElement anzuzeigen
		uint upperBound = VulcanRTFuncs.Functions.ALen(this.oDrawer.DataGUIElements);
		// i counts from 1 but reads index i - 1. The first element that is not read-only and has a
		// control gets focus; in read-only mode none qualifies.
		for (uint i = 1; i <= upperBound; i++)
		{
			GUIElement oX = (GUIElement)__Usual.ToObject(this.oDrawer.DataGUIElements.__GetElement((int)i - 1));

			if (oX.IsReadOnly == false)
			{
				Vulcan.VO.Control oXControl = oX.Control;

				if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oXControl)))
				{
					oXControl.SetFocus();
					break;
				}
			}
		}

		return base.Show(kShowState);
	}
}




}
