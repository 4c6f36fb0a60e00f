using Domain.DynGui;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using static VulcanVOWin32APILibrary.Constants;
using Functions = VulcanRTFuncs.Functions;
using VO = Vulcan.VO;

namespace Vo.ProjectLibrary
{
	/// <summary>
	/// Eine Text-Eingabe des Benutzers.
	/// </summary>
	public class GUIElementText : GUIElementAbstractText
	{
		/// <summary>
		/// Soll der Text rechtsbuendig ausgegeben werden?
		/// </summary>
		protected bool lRightAlign;

		/// <summary>
		/// A single line edit of the given size (none: the drawer assigns it).
		/// </summary>
		public GUIElementText(params __Usual[] a) : base()
		{
			if (a != null && a.Length > 0 && !Functions.Empty(a[0]))
			{
				oSize = (VO.Dimension)__Usual.ToObject(a[0]);
			}
		}
		public override void Draw( VO.Window oOwner, VO.Point oPoint )
		{
			uint nStyle;
			nStyle = WS_TABSTOP | ES_AUTOHSCROLL;
			if (lRightAlign)
			{
				// Right alignment only takes effect if it is set before Draw, because the edit
				// style is fixed when the control is created.
				nStyle = nStyle | ES_RIGHT;
			}
			oCon = new SingleLineEdit(oOwner, -1
			, new Point(oPoint.X, oPoint.Y - oSize.Height ), oSize,nStyle);
			// Removes the border that the style would otherwise give the control.
			oCon.SetStyle(WS_BORDER, false);
			if (!Functions.Empty(__Usual.op_Implicit(oFieldSpec)))
			{
				oCon.FieldSpec = __Usual.op_Implicit(oFieldSpec);
			}
			oCon.ToolTipText = cToolTipText;
			oCon.Show( );
			this.PostDraw( );
		}

		/// <summary>
		/// Welche Ausgerichtung hat der Text? false = linksbuendig, true = rechtsbuendig.
		/// </summary>
		public virtual bool RightAlign
		{
			set
			{
				lRightAlign = value;
			}
		}
		
	}
}
