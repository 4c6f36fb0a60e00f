/*
 * Builds a data-entry dialog from parallel arrays: labels, one-letter type codes, optional
 * defaults, optional entry widths and optional field lengths. New checks the array lengths and
 * sizes the window for a vertical layout (one row per entry) or a horizontal layout (one column
 * per entry). It then creates a label and an input control for each entry and appends each control
 * to aElems in label order. Fields returns that list, and Values reads or writes each control's
 * TextValue by the same position. OK ends the dialog with 1, and Cancel ends it with 0.
 */
#pragma warning disable 1591
#pragma warning disable 164
#pragma warning disable 219
#pragma warning disable 162
#pragma warning disable 108
#pragma warning disable 649
namespace Library {

	using System;
	using System.Runtime.InteropServices;
	using Vulcan;
	using Vulcan.Internal;
	using Vulcan.VO;
	using Torvoza.Galtenix.Language;
	using static VulcanRTFuncs.Functions;

	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
	public class _DialogWindow : DialogWindow {
		public _DialogWindow(params Vulcan.__Usual[] args) : base(args) { }

		/// <summary>
		/// Holds the input controls in the order New created them, so position i matches label i.
		/// Values relies on this order for both reading and writing.
		/// </summary>
		protected __Array aElems;

		/// <summary>
		/// Codes compared against nDialogType in New; any other value prints an error and returns
		/// before the window is sized.
		/// </summary>
		private const int Dialog_Vertical = 1;
		private const int Dialog_Horizontal = 2;
		/// <summary>
		/// Standard Win32 edit, button and window style bits, passed to control constructors and to
		/// SetStyle.
		/// </summary>
		private const uint ES_PASSWORD = 0x0020;
		private const uint ES_AUTOHSCROLL = 0x0080;
		private const uint ES_WANTRETURN = 0x1000;
		private const uint BS_DEFPUSHBUTTON = 0x0001;
		private const uint BS_AUTOCHECKBOX = 0x0003;
		private const uint BS_LEFTTEXT = 0x0020;
		private const uint WS_TABSTOP = 0x00010000;
		private const uint WS_BORDER = 0x00800000;
		/// <summary>
		/// Compared with UsualType to tell whether an "N" entry in aElemWidths is an integer or an
		/// array.
		/// </summary>
		private const uint LONGINT = 1;
		private const uint ARRAY = 5;

		public override void CancelButton() {
			// Result 0 is the same value New passes to EndDialog when it meets an unknown type
			// code.
			EndDialog(0);
		}

		/// <summary>
		/// Property FIELDS
		/// </summary>
		public override __Array Fields {
			get {
				__Array a;
				a = aElems;
				return a;
			}
		}

		/// <param name="nDialogType">
		///	1=Vertical ; 2=Horizontal
		///	</param>
		public override _DialogWindow New(int nDialogType, string cCaption, __Array aLabels, __Array aTypes, __Array aDefault, __Array aWidths, __Array aElemWidths) {
			int nMaxLabelWidth=default(int);
			TextControl cc=default(TextControl);
			__Array aElemPos=default(__Array);
			PushButton vV=default(PushButton);
			BoundingBox oBB=default(BoundingBox);
			// Control ID counter. It is pre-incremented before each use, so the first label gets
			// ID 4; IDs 1 and 2 go to the OK and Cancel buttons.
			int cs=(int)(3);
			int nYPosMax=(int)(0);
			int nCheckWidth=default(int),nWinH=default(int),nWinW=default(int),nMaxLabelWidth2=(int)(0),i=default(int);
			int n=(int)(0);
			int nLen=default(int);
			int nElemWidth=default(int);
			// Mo is the outer margin and row height, Mx and My are the button width and height,
			// and Ho is the gap between elements.
			int Mo=(int)(20);
			int Mx=(int)(80);
			int My=(int)(20);
			int Ho=(int)(10);
			int y=default(int),nLabelWidth=default(int);
			Point Dz=default(Point);
			Point Dp=default(Point);
			Font oFT=default(Font);
			FixedText oFTLabel=default(FixedText);
			FieldSpec Dh=default(FieldSpec);

			Caption=cCaption;
			oFT=new Font(15);
			Font=oFT;
			// aTypes must match aLabels in length. aDefault and aWidths may be empty or the same
			// length, and aElemWidths may be shorter. On failure the caption and font are already
			// set, but no controls are created.
			nLen=(int)(ALen(aLabels));
			if (nLen!=(int)(ALen(aTypes))) {
				QOut("_DialogWindow:New() :: Error! number of labels and types must match.");
				return this;
			} else if (!Empty(aDefault) && (nLen!=(int)(ALen(aDefault)))) {
				QOut("_DialogWindow:New() :: Error! default values must be empty or same length as lables.");
				return this;
			} else if (!Empty(aWidths) && (nLen!=(int)(ALen(aWidths)))) {
				QOut("_DialogWindow:New() :: Error! width values must be empty or same length as lables.");
				return this;
			} else if (!Empty(aElemWidths) && ( (nLen) < ((int)ALen(aElemWidths)) )) {
				QOut("_DialogWindow:New() :: Error! Element width values must be empty or fewer elements than the lables.");
				return this;
			}
			// Height example for 3 entries: 3*20 + 3*(20+10) + 30 = 180.
			if (nDialogType==Dialog_Vertical) {
				// Calculate the length of the window.
				nWinH=((int)((3*My+nLen*(Mo+Ho)))+30);
				// Calculate the width of the window.
				nElemWidth=(int)(0);
				nMaxLabelWidth=(int)(0);
				for (n=1; n<=nLen; n++) {
					// An unknown type code ends the dialog with 0 before any control is made.
					if ((!(__Usual.__InexactEquals(aTypes[(n)-1],"N") || __Usual.__InexactEquals(aTypes[(n)-1],"C") || __Usual.__InexactEquals(aTypes[(n)-1],"I") || __Usual.__InexactEquals(aTypes[(n)-1],"P") || __Usual.__InexactEquals(aTypes[(n)-1],"S") || __Usual.__InexactEquals(aTypes[(n)-1],"L")))) {
						QOut("_DialogWindow:New() :: Error! ElementType : '"+aTypes[(n)-1]+"' not implemented.");
						EndDialog(0);
						return this;
					}
					// An "L" entry without aWidths matches no branch, so nLabelWidth keeps the
					// previous entry's value, or 0 for the first entry.
					if (!Empty(aWidths)) {
						// (User) The user can optionaly send in a prefered width for the entry boxes.
						nLabelWidth = (int) aWidths[(n)-1];
					} else if (__Usual.__InexactEquals(aTypes[(n)-1],"C") || __Usual.__InexactEquals(aTypes[(n)-1],"P")) {
						nLabelWidth = (int) 140;
					} else if (__Usual.__InexactEquals(aTypes[(n)-1],"N") || __Usual.__InexactEquals(aTypes[(n)-1],"I")) {
						nLabelWidth = (int) 45;
					} else if (__Usual.__InexactEquals(aTypes[(n)-1],"S")) {
						nLabelWidth = (int) 55;
					}
					if (nLabelWidth > nElemWidth) {
						nElemWidth=(int)(nLabelWidth);
					}
				}

				for (n=1; n<=nLen; n++) {
					// Measures each label in the current font; the widest label sets where the
					// entry column starts.
					nLabelWidth=(int)(IVarGet(__Usual.ToObject(this.SizeText(aLabels[(n)-1])),"width"));
					if (nLabelWidth > nMaxLabelWidth) {
						nMaxLabelWidth=(int)(nLabelWidth);
					}
				}
				// nMaxLabelWidth2 is the x of the entry column. With a widest label of 60 and an
				// entry width of 140, it is 60+10+20 = 90, and nWinW is 40+10+60+140 = 250.
				nMaxLabelWidth2=(int)(nMaxLabelWidth+Ho+Mo);
				nWinW=(int)(2*Mo+Ho+nMaxLabelWidth+nElemWidth);
			} else if (nDialogType==Dialog_Horizontal) {
				// aElemPos holds the left x of each column, starting at Mo. Each column takes the
				// larger of its label and entry widths plus Ho, and the trailing Ho is removed
				// after the last column.
				aElemPos=ArrayCreate((uint)(nLen));
				aElemPos[(1)-1]=Mo;
				nWinH=(int)(3*Mo+40+30);
				nWinW=(int)(2*Mo);
				for (n=1; n<=nLen; n++) {
					if ((!(__Usual.__InexactEquals(aTypes[(n)-1],"N") || __Usual.__InexactEquals(aTypes[(n)-1],"C") || __Usual.__InexactEquals(aTypes[(n)-1],"I") || __Usual.__InexactEquals(aTypes[(n)-1],"P") || __Usual.__InexactEquals(aTypes[(n)-1],"S") || __Usual.__InexactEquals(aTypes[(n)-1],"L")))) {
						QOut("_DialogWindow:New() :: Error! ElementType : '"+aTypes[(n)-1]+"' not implemented.");
						EndDialog(0);
						return this;
					}
					if (!Empty(aWidths)) {
						// (User) The user can optionaly send in a prefered width for the entry boxes.
						nElemWidth = (int) aWidths[(n)-1];
					} else if (__Usual.__InexactEquals(aTypes[(n)-1],"C") || __Usual.__InexactEquals(aTypes[(n)-1],"P")) {
						nElemWidth = (int) 140;
					} else if (__Usual.__InexactEquals(aTypes[(n)-1],"N") || __Usual.__InexactEquals(aTypes[(n)-1],"I")) {
						nElemWidth = (int) 45;
					} else if (__Usual.__InexactEquals(aTypes[(n)-1],"S")) {
						nElemWidth = (int) 55;
					}
					nLabelWidth=(int)(IVarGet(__Usual.ToObject(this.SizeText(aLabels[(n)-1])),"width"));
					// Example: labels 50 and 70 with types "C" and "N" give nWinW = 40+150+80-10 =
					// 260 and aElemPos = [20, 170].
					nWinW=(int)((nWinW + Math.Max(nLabelWidth, nElemWidth) + Ho));
					if (n < nLen) {
						aElemPos[(n+1)-1]=aElemPos[(n)-1]+(Math.Max(nLabelWidth, nElemWidth) + Ho);
					} else {
						nWinW-=Ho;
					}
				}
			} else {
				QOut("_DialogWindow:New() :: Error! DialogType : '"+AsString(nDialogType)+"' not implemented.");
				return this;
			}
			// Keeps the window at least 280 wide so the two buttons and the space around them fit.
			if (nWinW<(3*Mx+2*Mo)) {
				nWinW=(int)(3*Mx+2*Mo);
			}
			// Set the size of the window.
			this.Size=new Dimension(nWinW,nWinH);
			// Draw the entry boxes.
			nYPosMax = nWinH-Mo-30;
			y = Mo;
			for (i=1; i<=nLen; i++) {
				if (nDialogType==Dialog_Vertical) {
					Dp=new Point(y,nYPosMax-20);
				} else {
					Dp=new Point(aElemPos[(i)-1],nYPosMax-20);
				}
				// Adds 2 to the measured width so the label text is not clipped.
				nLabelWidth=(int)(IVarGet(__Usual.ToObject(this.SizeText(aLabels[(i)-1])),"width")+2);
				oFTLabel=new FixedText(this,++cs,Dp,new Dimension(nLabelWidth,20),aLabels[(i)-1]);
				oFTLabel.Show();
				if (nDialogType==Dialog_Vertical) {
					Dz=new Point(nMaxLabelWidth2,nYPosMax-20);
				} else {
					// In horizontal mode the entry sits one row below its label in the same
					// column.
					Dz=new Point(aElemPos[(i)-1],nYPosMax-40);
				}
				if (__Usual.__InexactEquals(aTypes[(i)-1],"C")) {
					if (!Empty(aWidths)) {
						cc=new _DialogSingleLineEdit(this,++cs,Dz,new Dimension(aWidths[(i)-1],20),ES_AUTOHSCROLL);
					} else {
						cc=new _DialogSingleLineEdit(this,++cs,Dz,new Dimension((int) 140,20),ES_AUTOHSCROLL);
					}
					// Entries past the end of aElemWidths keep the control without a FieldSpec.
					if (!Empty(aElemWidths) && (((int)ALen(aElemWidths)) >= i)) {
						Dh=new FieldSpec(new HyperLabel(String2Symbol("C-" + AsString(i)),"","",""),"C",aElemWidths[(i)-1]);
						cc.FieldSpec=Dh;
					}
				} else if (__Usual.__InexactEquals(aTypes[(i)-1],"L")) {
					if (nDialogType==Dialog_Vertical) {
						// The check box is placed at the label's position and spans to the entry
						// column plus 13. With an entry column at 90 this is 90-20+13 = 83. The
						// FixedText is hidden so the check box's own text replaces it.
						nCheckWidth = (int)((nMaxLabelWidth2 - y + 13));
					} else {
						nCheckWidth = (int)((nLabelWidth + Ho + Mo + 13));
					}
					cc=new CheckBox(this,++cs,Dp,new Dimension(nCheckWidth,20),aLabels[(i)-1],WS_TABSTOP|BS_LEFTTEXT|BS_AUTOCHECKBOX);
					oFTLabel.Hide();
				} else if (__Usual.__InexactEquals(aTypes[(i)-1],"P")) {
					if (!Empty(aWidths)) {
						cc=new _DialogSingleLineEdit(this,++cs,Dz,new Dimension(aWidths[(i)-1],20),ES_AUTOHSCROLL|ES_PASSWORD);
					} else {
						cc=new _DialogSingleLineEdit(this,++cs,Dz,new Dimension((int) 140,20),ES_AUTOHSCROLL|ES_PASSWORD);
					}
					if (!Empty(aElemWidths) && (((int)ALen(aElemWidths)) >= i)) {
						Dh=new FieldSpec(new HyperLabel(String2Symbol("C-" + AsString(i)),"","",""),"C",aElemWidths[(i)-1]);
						cc.FieldSpec=Dh;
					}
				} else if (__Usual.__InexactEquals(aTypes[(i)-1],"S")) {
					if (!Empty(aWidths)) {
						cc=new SpinnerSLE(this,++cs,Dz,new Dimension(aWidths[(i)-1],20),ES_AUTOHSCROLL);
					} else {
						cc=new SpinnerSLE(this,++cs,Dz,new Dimension((int) 55,20),ES_AUTOHSCROLL);
					}
					if (!Empty(aElemWidths) && (((int)ALen(aElemWidths)) >= i)) {
						Dh=new FieldSpec(new HyperLabel(String2Symbol("S-" + AsString(i)),"","",""),"S",aElemWidths[(i)-1]);
						cc.FieldSpec=Dh;
					}
				} else if (__Usual.__InexactEquals(aTypes[(i)-1],"N")) {
					if (!Empty(aWidths)) {
						cc=new _DialogRightSLE(this,++cs,Dz,new Dimension(aWidths[(i)-1],20),ES_AUTOHSCROLL);
					} else {
						cc=new _DialogRightSLE(this,++cs,Dz,new Dimension((int) 45,20),ES_AUTOHSCROLL);
					}
					if (!Empty(aElemWidths) && (((int)ALen(aElemWidths)) >= i)) {
						// aElemWidths[i] may be a two-element array (length, decimals) or an
						// integer length with 2 decimals. The default is 12 with 2 decimals. A bad
						// shape returns with the earlier controls already built.
						if (UsualType(aElemWidths[(i)-1]) == ARRAY) {
							if (((int)ALen((__Array)aElemWidths[(i)-1])!=2)) {
								QOut("_DialogWindow:New() :: Error! Array in aElemWidths["+AsString(i)+"] has to have 2 elements");
								return this;
							}
							Dh=new FieldSpec(new HyperLabel(String2Symbol("N-" + AsString(i)),"","",""),"N",((__Array)aElemWidths[(i)-1])[(1)-1],((__Array)aElemWidths[(i)-1])[(2)-1]);
						} else if (UsualType(aElemWidths[(i)-1]) == LONGINT) {
							Dh=new FieldSpec(new HyperLabel(String2Symbol("N-" + AsString(i)),"","",""),"N",aElemWidths[(i)-1],(int) 2);
						} else {
							QOut("_DialogWindow:New() :: Error! aElemWidths["+AsString(i)+"] has to be an array or an int");
							return this;
						}
					} else {
						Dh=new FieldSpec(new HyperLabel(String2Symbol("N-" + AsString(i)),"","",""),"N",(int) 12,(int) 2);
					}
					cc.FieldSpec=Dh;
				} else if (__Usual.__InexactEquals(aTypes[(i)-1],"I")) {
					if (!Empty(aWidths)) {
						cc=new _DialogRightSLE(this,++cs,Dz,new Dimension(aWidths[(i)-1],20),ES_AUTOHSCROLL);
					} else {
						cc=new _DialogRightSLE(this,++cs,Dz,new Dimension((int) 45,20),ES_AUTOHSCROLL);
					}
					if (!Empty(aElemWidths) && (((int)ALen(aElemWidths)) >= i)) {
						Dh=new FieldSpec(new HyperLabel(String2Symbol("I-" + AsString(i)),"","",""),"C",aElemWidths[(i)-1]);
						// Numeric-only input through a character spec: a length of 5 gives the
						// picture "99999".
						Dh.Picture=Pad("",aElemWidths[(i)-1],"9");
					} else {
						Dh=new FieldSpec(new HyperLabel(String2Symbol("I-" + AsString(i)),"","",""),"C",(int) 9);
						Dh.Picture="999999999";
					}
					cc.FieldSpec=Dh;
				}
				// Applies to every type, including the check box: tab stop on, border and
				// want-return off.
				cc.SetStyle((__Usual)(WS_TABSTOP));
				cc.SetStyle((__Usual)(WS_BORDER),false);
				cc.SetStyle((__Usual)(ES_WANTRETURN),false);
				// Defaults are assigned by position through TextValue, before the control is
				// shown.
				if (!Empty(aDefault)) {
					cc.TextValue=aDefault[(i)-1];
				}
				cc.Show();
				// Appending here, in the same loop as creation, keeps aElems aligned with aLabels.
				AAdd(aElems,cc);
				if (nDialogType==Dialog_Vertical) {
					// Vertical rows step down by Mo+Ho = 30.
					nYPosMax=(int)(nYPosMax-(Mo+Ho));
				}
			}

			// Place window in the center of parent or owner window.
			if (IsAccess(__Usual.ToObject(Owner),"CANVASAREA")) {
				oBB=(BoundingBox)(__Usual.ToObject(IVarGet(__Usual.ToObject(Owner),"CanvasArea")));

				this.Origin=new Point(oBB.Width/2-nWinW/2,oBB.Height/2-nWinH/2);
			}
			// Draw the OK and Cancel buttons
			vV=new PushButton(this,1,new Point(nWinW/2-(1.5*Mx),5),new Dimension(Mx,My),"",WS_TABSTOP|BS_DEFPUSHBUTTON);
			vV.HyperLabel=new HyperLabel(new __Symbol("OKBUTTON"),Language.GetLang("LANG_OK"),"","");
			vV.Show();
			vV=new PushButton(this,2,new Point((int) (nWinW/2+Mx/2),5),new Dimension(Mx,My));
			vV.HyperLabel=new HyperLabel(new __Symbol("CANCELBUTTON"),Language.GetLang("LANG_CANCEL"),"","");
			vV.SetStyle((__Usual)(WS_TABSTOP));
			vV.Show();
			return this;
		}

		[ClipperCallingConvention(new string[] { "oE" })]
		public override __Usual KeyUp(params __Usual[] p) {
			__Usual r;
			__Usual nKeyCode;
			// Only the first argument is forwarded; when none is given, a default usual is passed.
			nKeyCode= (p != null && p.Length > 0) ? p[0] : default(__Usual);

			r=base.KeyUp(nKeyCode);
			return r;
		}

		/// <summary>
		/// Property VALUES
		/// </summary>
		public override __Array Values {
			get {
				__Array a;
				uint n;
				// Returns an array as long as aElems, with each control's TextValue trimmed and
				// kept in label order.
				uint s = ALen(aElems);
				__Array aReturn = ArrayCreate(s);
				for (n=(uint)(1); n<=s; n++) {
					checked {
						aReturn[unchecked((int)(n))-1]=AllTrim((string)IVarGet(__Usual.ToObject(aElems[unchecked((int)(n))-1]),"TextValue"));
					}
				}

				a=aReturn;
				return a;
			}

			set {
				uint n;
				// A value array longer than aElems is ignored entirely. A shorter one fills only
				// the leading controls, each trimmed before assignment.
				uint s = ALen(value);
				if (s > ALen(aElems)) {
					return;
				}
				for (n=(uint)(1); n<=s; n++) {
					checked {
						IVarPut(__Usual.ToObject(aElems[unchecked((int)(n))-1]),"TextValue",AllTrim((string)(value[unchecked((int)(n))-1])));
					}
				}

			}

		}

		public override void OKButton() {
			// Result 1 tells the caller that the entries were accepted.
			EndDialog(1);
		}

	}

}
#pragma warning restore 1591
