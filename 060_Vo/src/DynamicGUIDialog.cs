/*
 * Builds a form dialog from parallel arrays of labels, type codes, defaults and widths, then draws
 * it, collects the entered values and closes with a result code. _GetDrawerFromArraySpec turns the
 * arrays into a DynamicGUIDrawer but does not store it in the oDrawer field, which DrawControls
 * and the DrawerProperties setter read. Show runs DrawControls once, which sizes the window around
 * the drawer's layout, adds the buttons and records the drawn data elements in aGUIElements.
 * OKButton copies those elements' values into aValues and ends the dialog with 1, and CancelButton
 * ends it with 0. Read-only and alignment settings are only stored until DrawControls applies
 * them.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Language;
using static VulcanRTFuncs.Functions;


[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class DynamicGUIDialog : ResizableDialog
{
	public DynamicGUIDialog(params Vulcan.__Usual[] args) : base(args) { }

/// <summary>
/// Data elements taken from the drawer after drawing; OKButton reads values from them in this
/// order.
/// </summary>
protected __Array aGUIElements;
/// <summary>
/// Sized to the label count by _GetDrawerFromArraySpec, then replaced by OKButton with the entered
/// values.
/// </summary>
protected __Array aValues;
protected __Array aElementAlignment;
protected DynamicGUIDrawer oDrawer;
protected Boolean lReadOnly;
protected Boolean lDefaultEnableOkButton;
protected PushButton oOKPB;
/// <summary>
/// Set by DrawControls so that Show draws only once.
/// </summary>
protected Boolean lControlsDrawn;
protected Boolean lShowCancelButton;

/// <summary>
/// Returns null and prints a message when the array lengths disagree or an element spec is
/// malformed. Defaults, widths and character widths may be shorter than the labels, and missing
/// entries fall back per type.
/// </summary>
public override DynamicGUIDrawer _GetDrawerFromArraySpec(int nDialogType,__Array aLabels,__Array aTypes,__Array aDefault,__Array aWidths,__Array aCharacterWidths)
{GUIElement oElement=null;DynamicGUIDrawer oRetrurn;uint i,ni,nw,ncw,nElements;FieldSpec oFieldSpec;
// This local hides the oDrawer field, so the field is not changed here.
DynamicGUIDrawer oDrawer;__Array aPwElement=new __Array(new __Usual[0]);
Dimension oElementDim=null;
string cType="";

{
nElements = ALen(aLabels); ni = ALen(aDefault);nw= ALen(aWidths); ncw= ALen(aCharacterWidths);
// Runs before validation, so aValues is reset even when null is returned.
aValues=ArrayCreate(nElements);
if (nElements!=ALen(aTypes)){
		QOut("DynamicGUIDialog:_GetDrawerFromArraySpec() :: Error! number of labels and types must match.");
		oRetrurn=null;
}
else if(ni>nElements){
		QOut("DynamicGUIDialog:_GetDrawerFromArraySpec() :: Error! default values must be empty or fewer elements than the lables.");
		oRetrurn=null;
		}
else if(nw>nElements){
		QOut("DynamicGUIDialog:_GetDrawerFromArraySpec() :: Error! width values must be empty or fewer elements than the lables.");
		oRetrurn=null;
		}
else if(ncw>nElements){
		QOut("DynamicGUIDialog:_GetDrawerFromArraySpec() :: Error! Element character width values must be empty or fewer elements than the lables.");
		oRetrurn=null;
		}
else{

		
		oDrawer=new DynamicGUIDrawer();

		for (i=1;i<=nElements;i++)
		{
			cType=(string)aTypes.__GetElement((int)i-1);
			// Types other than 'd' and 'D' get a width from aWidths with a fixed height of 20; 'd'
			// and 'D' read their size as an array further down.
			if (cType!="D" && cType!="d")
			{
				if (nw>=i && !Empty(aWidths.__GetElement((int)i-1)))
				{
					oElementDim=new Dimension(aWidths.__GetElement((int)i-1),20);
				}
				else
				{
					oElementDim=null;
				}
			}
			
			bool lLabelAsCaption=true;
			bool lLabel=true;
			bool lReadOnlyElement=false;
			if (cType=="C" || cType=="PW"){
				if (cType=="C")
					oElement=new GUIElementText(__Usual.op_Implicit((object)oElementDim));
				else
					oElement=new GUIElementPassword(__Usual.op_Implicit((object)oElementDim));
				
				// A character width builds a FieldSpec of type "C" with that length.
				if (ncw>=i && !Empty(aCharacterWidths.__GetElement((int)i-1))){
					__Usual[] oFieldSpecArray = new __Usual[] { __Usual.op_Implicit((object)new HyperLabel(new __Symbol("TEXTFIELD"),"","","")), "C" ,aCharacterWidths.__GetElement((int)i-1) };
					oElement.FieldSpec=new FieldSpec(oFieldSpecArray);
				}
				lReadOnlyElement=true;
			}
			else if (cType=="l"|| cType=="L")
			{
				oElement=new GUIElementLogical();
			}
			else if (cType=="N")
			{
				if (ncw>=i)
				{
					// UsualType 5 is an array of {length, decimals}, and 1 is an integer length
					// with 2 decimals. For example, {8,3} gives length 8 with 3 decimals, and 10
					// gives length 10 with 2.
					if (UsualType(aCharacterWidths.__GetElement((int)i-1))==5u)
					{
						if (ALen((__Array)aCharacterWidths.__GetElement((int)i-1))!=2)
						{
							QOut("DynamicGUIDialog:_GetDrawerFromArraySpec() :: Error! Array in aCharacterWidths["+AsString((__Usual)i)+"] has to have 2 elements");
							oRetrurn=null;
							return oRetrurn;

						}
						else
						{
							oFieldSpec=new FieldSpec( __Usual.op_Implicit((object)new HyperLabel(String2Symbol("N-"+AsString((__Usual)i)),"","","")),"N",aCharacterWidths.__GetElement(new int[] { (int)i-1, 0 }),aCharacterWidths.__GetElement(new int[] { (int)i-1, 1 }) );
						
						}
					
					}
					else if (UsualType(aCharacterWidths.__GetElement((int)i-1))==1u)
					{
						oFieldSpec=new FieldSpec( __Usual.op_Implicit((object)new HyperLabel(String2Symbol("N-"+AsString((__Usual)i)),"","","")),"N",aCharacterWidths.__GetElement((int)i-1),2 );
					
					}
					else
					{
						QOut("DynamicGUIDialog:_GetDrawerFromArraySpec() :: Error! aCharacterWidths["+AsString((__Usual)i)+"] has to be an array or an int");
						oRetrurn=null;
						return oRetrurn;
					}
					
				}
				else
				{
					// With no character width, numbers get length 12 and 2 decimals.
					oFieldSpec=new FieldSpec( __Usual.op_Implicit((object)new HyperLabel(String2Symbol("N-"+AsString((__Usual)i)),"","","")),"N",12,2 );
				}
				
				oElement=new GUIElementNumeric(__Usual._NIL,__Usual._NIL,__Usual.op_Implicit((object)oFieldSpec),__Usual.op_Implicit((object)oElementDim));
			}
			else if (cType=="I")
			{
				// Integer fields with no width get a 45x20 box.
				if (Empty(__Usual.op_Implicit((object)oElementDim)))
				{
					oElementDim=new Dimension(45,20);
				}
				
				oElement=new GUIElementNumeric(9,0,__Usual.op_Implicit((object)null),__Usual.op_Implicit((object)oElementDim),"");
			}
			else if (cType=="P")
			{
				oElement=new GUIElementDateTimePicker();
			}
			else if (cType=="d")
			{
				// Type 'd' shows the label itself as fixed text, so no separate caption is added
				// for it.
				if (nw>=i){
					if (!Empty(aWidths.__GetElement((int)i-1))){
						if (!IsArray(aWidths.__GetElement((int)i-1))){
							QOut("DynamicGUIDialog:_GetDrawerFromArraySpec() :: Error! If size spesified for type 'd' or 'D' an array must be used");
							oRetrurn=null;
							return oRetrurn;
						}
					}
					if (!Empty(aWidths.__GetElement((int)i-1))) {
						oElementDim=new Dimension( aWidths.__GetElement(new int[] { (int)i-1, 0 }),aWidths.__GetElement(new int[] { (int)i-1, 1 }) );
					}
				}else{
					oElementDim=null;
				}
				
				oElement=new GUIElementFixedText(aLabels.__GetElement((int)i-1),__Usual.op_Implicit((object)oElementDim));
				lLabelAsCaption=false;
			}
			else if (cType=="CB")
			{
				// For 'CB' the default entry is the list of items, so it is required, and lLabel
				// stops it from also being set as DefaultVal.
				if (ni<i || !IsArray(aDefault.__GetElement((int)i-1)))
				{
					QOut("DynamicGUIDialog:_GetDrawerFromArraySpec() :: Error - default value to type 'CB' bust be given and be of type array");
					oRetrurn=null;
					return oRetrurn;
				}
				
				oElement=new GUIElementComboBox(aDefault.__GetElement((int)i-1),4,__Usual.op_Implicit((object)oElementDim));
				lLabel=false;
				lReadOnlyElement=true;
			}
			else if(cType=="D")
			{
				//// HENTE SIZE FRA aWidths.
				
				if (nw >= i)
				{
					if(!Empty(aWidths.__GetElement((int)i-1)))
					{
						if (!IsArray(aWidths.__GetElement((int)i-1)))
						{
							QOut("DynamicGUIDialog:_GetDrawerFromArraySpec() :: Error! If size spesified for type 'd' or 'D' an array must be used");
							oRetrurn=null;
							return oRetrurn;
						}
					}
					
					
					// aWidths is not empty once nw >= i, so the width entry, possibly empty, is
					// passed straight to the multi-line element.
					if (!Empty((__Usual)aWidths))
					{
						oElement=new GUIElementMultiLine(aWidths.__GetElement((int)i-1),2);
						
					}
				}
				else
				{
					oElement=new GUIElementMultiLine(__Usual._NIL,2);
				}	
			}
			else
			{
				// Unknown type codes are skipped, so that label gets no element.
				Library.Functions.DebugOutput("ERROR: Type not supported");
    			continue;
    		}
			
			// A default entry is applied only when one exists at this position.
			if (lLabel && ni >= i) {
				oElement.DefaultVal=aDefault.__GetElement((int)i-1);
			}
			
			// Dialog type 1 adds each element to the drawer as it is built, with its label as
			// caption unless lLabelAsCaption is false. Any other type collects fixed-text labels
			// and elements into aPwElement instead.
			if(nDialogType==1)
			{
				if (lReadOnlyElement)
				{
					oElement.OwnerAlignment=1152u;
				}
				
				if(lLabelAsCaption)
					oDrawer.Add(aLabels.__GetElement((int)i-1),__Usual.op_Implicit((object)oElement));
				else
					oDrawer.Add(__Usual.op_Implicit((object)oElement));
			}
			else
			{
				if(lLabelAsCaption)
					AAdd(aPwElement,__Usual.op_Implicit((object)new GUIElementFixedText(aLabels.__GetElement((int)i-1))));
				AAdd(aPwElement,__Usual.op_Implicit((object)oElement));
			}
	
		}
		
		// The collected list reaches the drawer only for type 2, so other non-1 types return a
		// drawer with no elements.
		if(nDialogType==2)
			oDrawer.Add((__Usual)aPwElement);
		oRetrurn=oDrawer;
	}	
	return oRetrurn;
}
}


/// <summary>
/// aGUIElements is filled by DrawControls, so the values come from the drawn data elements in
/// drawing order.
/// </summary>
public override __Usual OKButton(params __Usual[] Args)
{
	__Usual uRet=__Usual._NIL;

	__Array aValues=new __Array(new __Usual[0]);
	uint ni,nLen;
    nLen = ALen(aGUIElements);
    
    for (ni=1;ni<=nLen;ni++)
    {
		GUIElement oElement;
		oElement=(GUIElement)__Usual.ToObject(aGUIElements.__GetElement((int)ni-1));
		
		AAdd(aValues,oElement.Value);
	}
	
	this.aValues=aValues;

	// Result 1 tells the caller the input was accepted; CancelButton uses 0.
	this.EndDialog(1);

	return uRet;
}


public override __Usual CancelButton(params __Usual[] Args)
{
    this.EndDialog(0);
	return __Usual._NIL;
}

/// <summary>
/// Forwards to the drawer, so oDrawer must be set first.
/// </summary>
public override DrawerProperties DrawerProperties { set { oDrawer.DrawerProperties=value; } }

public override void DrawControls(params __Usual[] Args)
{
int xOffset;
xOffset=15;


// Without a drawer only the message is printed, lControlsDrawn stays false, and Show will try
// again next time.
if(Empty(__Usual.op_Implicit((object)this.oDrawer)))
	QOut("DynamicGUIDialog:Show() Drawer empty - unable to draw");
else
{
	this.lControlsDrawn=true;
	
	// A known 100x100 size lets the frame margins be measured as window size minus canvas size.
	this.Size=__Usual.op_Implicit((object)new Dimension(100,100));
	
	PushButton oCancelPB;
	
	int lWidthMargin;
	int lHeightMargin;
	
	lWidthMargin=(int)(IVarGet(__Usual.ToObject(this.Size),"Width") - IVarGet(__Usual.ToObject(this.CanvasArea),"Width"));
	lHeightMargin=(int)(IVarGet(__Usual.ToObject(this.Size),"Height") - IVarGet(__Usual.ToObject(this.CanvasArea),"Height"));
	
	BoundingBox oBB;
	
	// DRAW THE ELEMENTS
	
	uint nWidth;
	int nStaticWidth;
	nWidth=oDrawer.GetCalculatedWidth(this);
	
	// Width is at least 180 plus 15 on each side plus the frame. For example, a calculated width
	// of 150 with a 16 margin gives 180+30+16 = 226.
	nStaticWidth=(int)Max(nWidth,180);
	nStaticWidth=nStaticWidth+(2*xOffset+lWidthMargin); // x-titler som skal med
	this.Size=__Usual.op_Implicit((object)new Dimension(nStaticWidth,IVarGet(__Usual.ToObject(this.Size),"Height")));
	// Drawing starts 15 in from the left and 15 from the canvas top; the returned box places the
	// buttons and sets the final height.
	oBB=oDrawer.Draw(__Usual.op_Implicit((object)this),__Usual.op_Implicit((object)new Point(xOffset,IVarGet(__Usual.ToObject(this.CanvasArea),"Top") - xOffset)),1,aElementAlignment);
	// 'Height' slutten på statiske kontrollene
	aGUIElements=oDrawer.DataGUIElements;
	
	int nXOK;

	// The rightmost 80-wide button sits 15 from the right edge. When Cancel takes that slot, OK
	// moves 100 left, which is its width plus a 20 gap.
	nXOK=(int)(IVarGet(__Usual.ToObject(this.CanvasArea),"Width")-80-xOffset);
	
	// add CancelButton
	if(this.lShowCancelButton)
	{
		oCancelPB=new PushButton(__Usual.op_Implicit((object)this),2,__Usual.op_Implicit((object)new Point(nXOK,oBB.Bottom-20-xOffset)),__Usual.op_Implicit((object)new Dimension(80,20)),"",65536u);
		((Control)oCancelPB).HyperLabel=__Usual.op_Implicit((object)new HyperLabel(new __Symbol("CANCELBUTTON"),Language.GetLang("LANG_CANCEL"),"",""));
		((Control)oCancelPB).OwnerAlignment=16512u;
		((Control)oCancelPB).Show();
		nXOK=nXOK-100;
	}
	
		// add OK button
	this.oOKPB=new PushButton(__Usual.op_Implicit((object)this),1,__Usual.op_Implicit((object)new Point(nXOK,oBB.Bottom-20-xOffset)),__Usual.op_Implicit((object)new Dimension(80,20)),"",65537);
	
	((Control)this.oOKPB).HyperLabel=__Usual.op_Implicit((object)new HyperLabel(new __Symbol("OKBUTTON"),Language.GetLang("LANG_OK"),"",""));
	((Control)this.oOKPB).OwnerAlignment=16512u;
	if(this.lReadOnly || !this.lDefaultEnableOkButton) // always readonly if ReadOnly is true
		((Control)this.oOKPB).Disable();
	((Control)this.oOKPB).Show();
	
	// Height is the layout height plus 30 for offsets, 30 for the button row and the frame. For
	// example, 200 + 30 + 30 + 40 = 300.
	this.Size=__Usual.op_Implicit((object)new Dimension(nStaticWidth,oBB.Height+2*xOffset+30+lHeightMargin));   // høyre total - høyden
	
	// lastly, position the cursor at the first editable element
	uint ni,nElements;
	nElements=ALen(aGUIElements);
	GUIElement oElement;
	// The loop stops at the first element that is not read-only and has a control, so SetReadOnly
	// reaches only the elements up to that one.
	for (ni=1;ni<=nElements;ni++)
	{
		oElement=(GUIElement)__Usual.ToObject(aGUIElements.__GetElement((int)ni-1));
		oElement.SetReadOnly(lReadOnly);
		if(!oElement.IsReadOnly)
		{
			Control oControl;
			oControl=oElement.Control;
			if (!Empty(__Usual.op_Implicit((object)oControl)))
			{
				oControl.SetFocus();
				break;
			}
		}
	}
}

}

/// <summary>
/// The first argument, if any, is the show state; an empty state becomes 3 before it is passed to
/// the base Show.
/// </summary>
public override __Usual Show(params __Usual[] Args)
{
__Usual daShowState=default(__Usual);
if (Args != null && Args.Length > 0)
	daShowState=Args[0];

if (! this.lControlsDrawn)
	this.DrawControls();

if (Empty(daShowState))
	daShowState=3;


__Usual uRet=base.Show(daShowState);
return uRet;
}

/// <summary>
/// Stored for oDrawer.Draw, so it must be set before the first Show.
/// </summary>
public override __Array ElementAlignment
{
	set
	{
		this.aElementAlignment=value;
	}
}
	
	
/// <summary>
/// Only records the flag; DrawControls applies it to the elements and the OK button, so it must be
/// called before the first Show.
/// </summary>
public override void SetReadOnly(bool l)
{
	this.lReadOnly=l;
}

/// <summary>
/// Holds entered values only after OK; before that it holds the empty array from
/// _GetDrawerFromArraySpec.
/// </summary>
public override __Array Values
{
	get
	{
		return aValues;
	}
}

}
