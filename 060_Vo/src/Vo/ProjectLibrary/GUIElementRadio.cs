using Torvoza.Galtenix.Classes;
using System.Linq;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using static Library.Functions;
using static Languages.Language;
using Functions = VulcanRTFuncs.Functions;
using VO = Vulcan.VO;
using static VulcanVOWin32APILibrary.Constants;

namespace Vo.ProjectLibrary
{

	/// <summary>
	/// Gruppe von Radio Buttons und ein ‰hnliche Button zum deaktivieren aller Buttons.
	/// </summary>
	public class GUIElementRadio : GUIElement
	{
		#region Variablen

		/// <summary>
		/// Created only by Draw when lDeselect is set, so every other member checks it for empty
		/// before use.
		/// </summary>
		protected PushButton oRemoveSelectedButton;
		
		/// <summary>
		/// TYPE_RADIO=1, TYPE_INLINE=2, TYPE_GROUPLABEL_INLINE = 3.
		/// </summary>
		protected int nType;
		protected const int TYPE_RADIO = 1, TYPE_INLINE = 2, TYPE_GROUPLABEL_INLINE = 3;
		
		/// <summary>
		/// Die Liste der Radio Buttons.
		/// </summary>
		protected __Array aRadio;
		
		/// <summary>
		/// Group Label. Wird bei nType= TYPE_INLINE ignoriert.
		/// </summary>
		protected string cGroupLabel = "";
		
		/// <summary>
		/// Der Text des Buttons zum deaktivieren aller Radio Buttons.
		/// </summary>
		protected string cButtonLabel = "";
		
		/// <summary>
		/// Button zum deaktivieren aller Radio Buttons einblenden?
		/// </summary>
		protected bool lDeselect;
		
		/// <summary>
		/// Breite f¸r den Kreis eines Radio Buttons in Pixel.
		/// </summary>
		protected int nRadioWidth = 20;
		
		/// <summary>
		/// Abstand unter der Gruppe, wenn der Button <see cref="oRemoveSelectedButton"/> angezeigt wird.
		/// </summary>
		protected int nButtonPadding = 3;
		
		/// <summary>
		/// Leerraum links und rechts vom Text des Buttons <see cref="oRemoveSelectedButton"/>.
		/// </summary>
		protected int nButtonTextPadding = 10;
		#endregion Variablen

		#region Methoden

		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public override void Disable( params __Usual[] args )
		{
			oCon.Disable( );
			if (!Functions.Empty(__Usual.op_Implicit(oRemoveSelectedButton)))
			{
				oRemoveSelectedButton.Disable( );
			}
			lEnabled = false;
		}

		/// <summary>
		/// Wurde diese Komponente ge‰ndert?
		/// </summary>
		public override bool HasChanged
		{
			get
			{
				// Compares the selected value as a string against cOrgValue, so a cleared group
				// (empty string) counts as changed when the original value was not empty.
				return lDeleted || lForceChanged || !global::Library.Functions.StrEqualsNulls(Functions.AsString(Value), cOrgValue);
			}
		}

		
		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public override void _DoSetReadOnly( params __Usual[] args )
		{
			// Only acts while enabled, so a disabled element keeps its deselect button disabled
			// regardless of the read-only flag.
			if (lEnabled)
			{
				if (lIsReadOnly)
				{
					if (!Functions.Empty(__Usual.op_Implicit(oRemoveSelectedButton)))
					{
						oRemoveSelectedButton.Disable( );
					}
				}
				else
				{
					if (!Functions.Empty(__Usual.op_Implicit(oRemoveSelectedButton)))
					{
						oRemoveSelectedButton.Enable( );
					}
				}
			}
		}

		/// <summary>
		/// Berechnet die Grˆﬂe der Gruppe mit allen Radiobuttons in Pixel.
		/// </summary>
		/// <param name="oWin"></param>
		public virtual void CalculateSize(VO.Window oWin)
		{
			uint nIndex;
			uint nALen;
			int nTextLen;
			string cText="";
			int nWidth = 0;
			int nRadioWidthExtra = 0;
			// Only the framed TYPE_RADIO layout adds 16 pixels, matching the 8 pixels of left
			// padding that Draw applies on each side.
			if (nType == TYPE_RADIO)
			{
				nRadioWidthExtra = 16;
			}
			nALen = Functions.ALen(aRadio);
			nWidth = 0;
			for (nIndex = 1; nIndex <= nALen; nIndex += 1)
			{
				// An entry is either a plain text or an array whose first element is the text, so
				// both forms are measured by their label.
				if (Functions.IsArray(aRadio.__GetElement((int)nIndex - 1)))
				{
					cText = (string) aRadio.__GetElement(new[] { (int)nIndex - 1, 0 });
				}
				else
				{
					cText = (string) aRadio.__GetElement((int)nIndex - 1);
				}
				nTextLen = _TextWidth( oWin, cText ) + nRadioWidth;
				// Inline radios sit side by side, so their widths add up; otherwise the widest
				// radio decides.
				if (nType == TYPE_GROUPLABEL_INLINE)
				{
					// Example: two labels of 40 and 60 pixels with nRadioWidth 20 give 60 + 80 =
					// 140.
					nWidth = nWidth + nTextLen;
				}
				else
				{
					nWidth = (int)Functions.Max(nWidth, nTextLen);
				}
			}
			if (nType != TYPE_GROUPLABEL_INLINE)
			{
				nWidth = (int)Functions.Max(nWidth, _TextWidth(oWin, cGroupLabel));
			}
			if (lDeselect)
			{
				int nLen;
				// The deselect button needs its text width plus padding on both sides, e.g. 50 + 2
				// * 10 = 70.
				nLen = _TextWidth(oWin, cButtonLabel) + 2 * nButtonTextPadding;
				nWidth = (int) Functions.Max(nWidth, nLen);
			}
			// Only the width is computed here; the height stays as set by the constructor.
			oSize = new Dimension(nRadioWidthExtra + nWidth, nHeight);
		}

		
		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public override void Clear( params __Usual[] args )
		{
			oCon.Value = "";
			this.ResetDefaultValues( );
		}

		public override bool ContainsControl( Control oCon )
		{
			// The deselect button only belongs to this element when lDeselect is set.
			if (lDeselect && (object)oCon == oRemoveSelectedButton)
			{
				return true;
			}
			else
			{
				uint nIndex;
				VO.RadioButtonGroup oThis = (VO.RadioButtonGroup)(object)this.oCon;
				// Button() is called with one-based indexes, matching the order of aRadio.
				for (nIndex = 1; nIndex <= Functions.ALen(aRadio); nIndex += (uint) 1)
				{
					if (__Usual.op_Implicit(oCon) == oThis.Button(nIndex))
					{
						return true;
					}
					
				}
				return false;
			}
		}

		public override bool Click( Control oCon )
		{
			if ((object)oCon == oRemoveSelectedButton)
			{
				// Clicking the deselect button clears the selection even when the element is
				// read-only.
				this.oCon.Value = "";
				this.oCon.Value = "";
				return true;
			}
			// A click that is not allowed puts the original value back so the visible selection
			// does not change.
			if (lIsReadOnly || !lEnabled)
			{
				this.oCon.Value = cOrgValue;
				return false;
			}
			return true;
		}

		public override void Draw( VO.Window oOwner, VO.Point oPoint )
		{
			__Array aLocalRadio;
			RadioButton oRadio;
			RadioButtonGroup oRadioGroup;
			uint nIndex;
			uint nAlen;
			int nTextLen;
			int nX;
			int nY;
			int nLabelWidth;
			int nHoriPadding=0;
			string cLocalRadio="";
			__Usual uRadioValue;
			nX = oPoint.X;
			nY = oPoint.Y;
			nLabelWidth = 0;
			// Aussenpadding
			if (nType == TYPE_RADIO)
			{
				nX = nX + 8;
				// Moves the first radio below the group box caption: 7 + 8 = 15 pixels.
				nY = nY - (7 + (int)Functions.Max(8, 8));
				nHoriPadding = 16;
			}
			// Radio Buttons erzeugen
			nAlen = Functions.ALen(aRadio);
			aLocalRadio = Functions.ArrayCreate(nAlen);
			for (nIndex = 1; nIndex <= nAlen; nIndex += (uint) 1)
			{
				if (Functions.IsArray(aRadio.__GetElement((int)nIndex - 1)))
				{
					cLocalRadio = (string) aRadio.__GetElement(new[] { (int)nIndex - 1, 0 });
					uRadioValue = aRadio.__GetElement(new[] { (int)nIndex - 1, 1 });
				}
				else
				{
					cLocalRadio = (string) aRadio.__GetElement((int)nIndex - 1);
					// For a plain text entry the text itself is also the stored value.
					uRadioValue = aRadio.__GetElement((int)nIndex - 1);
				}
				nTextLen = _TextWidth( oOwner, cLocalRadio ) + nRadioWidth;

				oRadio = new _RadioButton( oOwner, -1
				, new Point(nX, nY - 20)
				, new Dimension(nTextLen, 20), cLocalRadio);
				oRadio.Background = oOwner.Background;
				oRadio.SetStyle(WS_CLIPSIBLINGS);
				oRadio.OwnerAlignment = OwnerAlignment;

				// FillUsing expects pairs of {radio button, value}, so each entry becomes a
				// two-element array.
				aLocalRadio.__SetElement((__Usual) Functions.ArrayCreate(2u), (int)nIndex - 1);
				aLocalRadio.__SetElement(__Usual.op_Implicit(oRadio), new[] { (int)nIndex - 1, 0 });
				aLocalRadio.__SetElement(uRadioValue, new[] { (int)nIndex - 1, 1 });

				// Radios untereinander
				if (nType != TYPE_GROUPLABEL_INLINE)
				{
					nY -= 20;
				}
				else
				{
					// Inline layout moves right by the real button width instead of down by one
					// row.
					nX = (int)((__Usual) nX + Functions.IVarGet(__Usual.ToObject(oRadio.Size), "Width"));
				}
				if (nType != TYPE_GROUPLABEL_INLINE)
				{
					nLabelWidth = (int)Functions.Max(nLabelWidth, nTextLen);
				}
				else
				{
					// For inline radios the label width is the distance covered so far from the
					// start point.
					nLabelWidth = (int)Functions.Max(nLabelWidth, (nX - oPoint.X));
				}
			}
			nLabelWidth = (int)Functions.Max(nLabelWidth, _TextWidth(oOwner, cGroupLabel));

			if (lDeselect)
			{
				nY -= nButtonPadding;
				int nLen;
				nLen = _TextWidth(oOwner, cButtonLabel) + 2 * nButtonTextPadding;
				nLabelWidth = (int) Functions.Max(nLabelWidth, nLen);
				// Centred horizontally on the label width below the last radio.
				oRemoveSelectedButton = new PushButton(oOwner, - 1
				, new Point(nX + nLabelWidth / 2 - nLen / 2, nY - 20) , new Dimension(nLen, 20)
				, cButtonLabel, WS_TABSTOP);
				oRemoveSelectedButton.Show( );
			}

			
			oSize = new Dimension(nHoriPadding + nLabelWidth, nHeight);

			// The group box is placed so that oPoint is its top edge: the y axis counts upward and
			// nHeight was computed in the constructor.
			oRadioGroup = new _RadioButtonGroup( oOwner, -1, new Point(oPoint.X, oPoint.Y - nHeight)
			, oSize, cGroupLabel);

			oRadioGroup.FillUsing(aLocalRadio);
			oRadioGroup.SetExStyle(WS_EX_TRANSPARENT, true);
			oRadioGroup.SetStyle(WS_TABSTOP | WS_CLIPSIBLINGS);
			oCon = oRadioGroup;
			oCon.ToolTipText = cToolTipText;
			oCon.Show( );
			if (nType==TYPE_INLINE || nType==TYPE_GROUPLABEL_INLINE )
			{
				// Inline types keep the group logic but hide the frame by giving the box zero
				// size.
				oCon.Size = new Dimension(0, 0);	//disable visibilty of the groupbox so it only included the radio buttons or the size dynamic
			}
			
			this.PostDraw( );
		}

		/// <summary>
		/// Get the total height of the element.
		/// for groups etc this include subelement height
		/// </summary>
		public override int ElementHeight
		{
			get
			{
				return nHeight;
			}
		}
		
		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public override void Enable( params __Usual[] args )
		{
			if (!Functions.Empty(__Usual.op_Implicit(oRemoveSelectedButton)))
			{
				oRemoveSelectedButton.Enable( );
			}
			base.Enable( );
		}

		public virtual Dimension GetDimension
		{
			get
			{
				return (Dimension) __Usual.ToObject(oCon.Size);
			}
		}
		/// <summary>
		/// radioaElems= a complex array of radio buttons to display, every item represent a line or a block.
		/// you can display more than one item per line by adding 1 subitem. just give any radio text to the item.length<br/>
		/// </summary>
		/// <param name="aRadioElems">an array of radio buttons to show on one line//e.g.{{{"Radio1"},{"Radio2"}},{{"Radio3"},{"Radio4"}}}
		/// or groups: e.g. {{{"Radio1","Rd1.txt"},{"Radio2","Rd2.txt"}},{{"Radio3","Rd3.txt"},{"Radio4","Rd4.txt"}}} or a simple array; ex.: {"TEXT":"TESt"}</param>
		/// <param name="cGroupLabel">the GroupBox title	</param>
		/// <param name="lDeselectButton">Button for deselecting all other (radio) buttons</param>
		/// <param name="cButtonLabel">Label for deselecting button (default is <L>LANG_REMOVE_SELECTED,"Remove selection")</param>
		/// <param name="nType">TYPE_RADIO=1, TYPE_INLINE=2, TYPE_GROUPLABEL_INLINE =3 (GroupLabel and Radios are on the same line)</param>
		/// <param name="cToolTipText">the tooltip used with this element</param><returns>void</returns>
		[Vulcan.Internal.ClipperCallingConvention(new string[] { "aRadioElems", "cGroupLabel", "lDeselectButton", "cButtonLabel", "nType", "cToolTipText" })]
		public GUIElementRadio( params __Usual[] args ) : 
				base( )
		{
			__Usual aRadioElems = args != null && args.Length > 0 ? args[0] : default;
			__Usual cGroupLabel = args != null && args.Length > 1 ? args[1] : default;
			__Usual lDeselectButton = args != null && args.Length > 2 ? args[2] : default;
			__Usual cButtonLabel = args != null && args.Length > 3 ? args[3] : default;
			__Usual nType = args != null && args.Length > 4 ? args[4] : default;
			__Usual cToolTipText = args != null && args.Length > 5 ? args[5] : default;
			Functions.Default(ref nType, 1);
			Functions.Default(ref lDeselectButton, false);
			cToolTipText = !Functions.Empty(cToolTipText) ? cToolTipText : (__Usual) string.Empty;
			cGroupLabel = !Functions.Empty(cGroupLabel) ? cGroupLabel : (__Usual) string.Empty;
			cButtonLabel = !Functions.Empty(cButtonLabel) ? cButtonLabel : (__Usual) string.Empty;
			Functions.Default(ref aRadioElems, new __Array(new __Usual[0]));
			// The literal "NIL" is also treated as a missing label, so the default language text
			// is used instead.
			if ((bool) lDeselectButton && (Functions.Empty(cButtonLabel) || cButtonLabel == "NIL"))
			{
				cButtonLabel = (__Usual) GetLang("LANG_REMOVE_SELECTED");
			}
			this.cToolTipText = (string) cToolTipText;
			this.aRadio = (__Array) aRadioElems;
			this.cGroupLabel = (string) cGroupLabel;
			this.lDeselect = (bool) lDeselectButton;
			this.cButtonLabel = (string) cButtonLabel;
			this.nType = (int) nType;
			// Height is 15 pixels of frame padding for TYPE_RADIO, plus 23 for a deselect button
			// when the layout is not inline, plus 20 per radio (one row of 20 for inline).
			// Example: TYPE_RADIO, 3 radios, with deselect: 15 + 23 + 60 = 98.
			var nHelperHeight = ((nType == TYPE_RADIO ? (__Usual) (8 + 7 + (int) Functions.Max(8, 8)) : (__Usual) 0) + (lDeselect && nType != TYPE_GROUPLABEL_INLINE ? (__Usual) (int) (nButtonPadding + 20) : (__Usual) 0) + (nType != TYPE_GROUPLABEL_INLINE ? (Functions.ALen(aRadio) * 20) : (__Usual) 20));
			this.nHeight = (int) nHelperHeight;
			return;
		}

		public override void Load( DynamicFieldData OFD )
		{
			oCon.Value = OFD.Value;
			this.PostLoad( OFD );
		}

		/// <summary>
		/// Get the name of the radio group.
		/// </summary>
		public virtual string RadioGroupLabel
		{
			get
			{
				return cGroupLabel;
			}
		}

		/// <summary>
		/// Get the type of this component
		/// </summary>
		public virtual int Type
		{
			get
			{
				return nType;
			}
		}

		public override __Usual Value
		{
			get
			{
				// An empty selection is reported as an empty string so that HasChanged and stored
				// values compare as text.
				return !Functions.Empty(oCon.Value) ? (__Usual)Functions.AsString(oCon.Value) : (__Usual) "";
			}
		}
		
		#endregion Methoden

	}
}
