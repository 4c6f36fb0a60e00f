using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Languages;
using RTFuncs = VulcanRTFuncs.Functions;

namespace Vo.Library
{
	/// <summary>
	/// Zeichnet eine OK- und eine Abbrechen-Schaltfläche am unteren Fensterrand. Dabei wird das Fenster, 
	/// das beim Aufruf der Klasse übergeben wird, immer verwendet als Objekt, an dem die Buttons ausgerichtet
	/// werden sollen.
	/// Beispiel:<code>
	/// this.oBtnOKCancel = new OKCancelButtonDrawer(this);
	/// </code>
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class OKCancelButtonDrawer
	{
		protected PushButton oOKButton;
		protected PushButton oCancelButton;

		public virtual void DisableCancelButton()
		{
			oCancelButton.Disable();
		}

		public virtual void DisableOKButton()
		{
			oOKButton.Disable();
		}

		private void DrawButtons(Window oOwner, int nOwnerAlignment, int nWindowWidth, int nY)
		{
			int nOKCancelButtonStyle;
			int nOKBtnX, nCancelBtnX;
			// Dialog windows get fixed control IDs 1 and 2 and a different button style; other
			// windows use -1 for both IDs.
			if (RTFuncs.IsInstanceOfUsual(oOwner, "DIALOGWINDOW"))
			{
				nOKCancelButtonStyle = 65537;
				nOKBtnX = 1;
				nCancelBtnX = 2;
			}
			else
			{
				nOKCancelButtonStyle = 65536;
				nOKBtnX = -1;
				nCancelBtnX = -1;
			}

			// OK starts 190 pixels from the right edge and Cancel 100, so two 80-pixel buttons
			// leave a 10-pixel gap; with a width of 600, OK is at 410 and Cancel at 500.
			this.oOKButton = new PushButton(oOwner, (__Usual)nOKBtnX, new Point((__Usual)(nWindowWidth - 190), (__Usual)nY), new Dimension((__Usual)80, (__Usual)20), (__Usual)"", (__Usual)nOKCancelButtonStyle);
			this.oOKButton.HyperLabel = new HyperLabel((__Usual)new __Symbol("OK"), (__Usual)Language.GetLang("LANG_OK"));
			this.oOKButton.OwnerAlignment = (__Usual)nOwnerAlignment;
			oOKButton.Show();

			// Cancel always uses style 65536, whatever the owner type, so only the OK button gets
			// the dialog-specific style.
			this.oCancelButton = new PushButton(oOwner, (__Usual)nCancelBtnX, new Point((__Usual)(nWindowWidth - 100), (__Usual)nY), new Dimension((__Usual)80, (__Usual)20), (__Usual)"", (__Usual)65536u);
			this.oCancelButton.HyperLabel = new HyperLabel((__Usual)new __Symbol("CANCEL"), (__Usual)Language.GetLang("LANG_CANCEL"));
			this.oCancelButton.OwnerAlignment = (__Usual)nOwnerAlignment;
			oCancelButton.Show();
		}

		public virtual void EnableOKButton()
		{
			oOKButton.Enable();
		}

		/// <summary>
		/// Constructor der Klasse - wird normal die SELF-Reference des Fensters übergeben, in das die beiden Buttons eingefügt werden sollen
		/// </summary>
		public OKCancelButtonDrawer(Window oOwner)
		{
			// Default placement: alignment 20608, the owner's full canvas width, and a vertical
			// position of 9.
			this.DrawButtons(oOwner, 20608, (int)RTFuncs.IVarGet(__Usual.ToObject(oOwner.CanvasArea), "Width"), 9);
		}

		/// <summary>
		/// Constructor der Klasse - wird von anderen Klassen zum Einfügen der Buttons genutzt, bei denen die Objektausrichtung, die Fensterbreite oder die Posion 
		/// der Buttons vom Standard abweicht
		/// </summary>
		public OKCancelButtonDrawer(Window oOwner, int nOwnerAlignment, int nWindowWidth, int nY)
		{
			this.DrawButtons(oOwner, nOwnerAlignment, nWindowWidth, nY);
		}
	}

}
