using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Languages;
using RTFuncs = VulcanRTFuncs.Functions;

namespace Vo.Library
{
	/// <summary>
	/// Zeichnet eine Save-Schaltfläche und eine Close-Schaltfläche im Vollbildfenster. Dabei wird das erste Argument, 
	/// das beim Aufruf der Klasse übergeben wird, immer verwendet als Fenster, an dem die Buttons ausgerichtet
	/// werden sollen.
	/// Beispiel:<code>
	/// this.oBtnSaveClose = new ButtonDrawer(this);
	/// </code>
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class ButtonDrawer
	{
		protected PushButton oSaveButton;
		protected PushButton oCloseButton;

		public virtual void HideCloseButton()
		{
			oCloseButton.Hide();
		}

		public virtual void ShowSaveButton()
		{
			oSaveButton.Show();
		}

		public virtual void HideSaveButton()
		{
			oSaveButton.Hide();
		}

		[ClipperCallingConvention(new string[] { "oOwner" })]
		public ButtonDrawer(params __Usual[] args)
		{
			// Stays NIL when no argument is passed, so the CanvasArea lookup below then has no
			// window to read from.
			__Usual oOwner = default(__Usual);
			if (args != null && args.Length > 0)
			{
				oOwner = args[0];
			}
			// Close-Button erstellen
			this.oCloseButton = new PushButton(oOwner, (__Usual)(-1),
				new Point(RTFuncs.IVarGet(__Usual.ToObject(RTFuncs.IVarGet(__Usual.ToObject(oOwner), "CanvasArea")), "Width") - (__Usual)120, (__Usual)9),
				new Dimension((__Usual)100, (__Usual)20));
			// The symbol ENDWINDOW is what the owner window receives as the command name when the
			// button is pressed.
			this.oCloseButton.HyperLabel = new HyperLabel((__Usual)new __Symbol("ENDWINDOW"), (__Usual)Language.GetLang("LANG_CLOSE"));
			this.oCloseButton.OwnerAlignment = (__Usual)20608u;
			// Close sits 120 pixels from the right edge and Save 240, so both 100-pixel buttons
			// keep a 20-pixel gap on a canvas of any width.
			oCloseButton.Show();
			// Save-Button erstellen
			this.oSaveButton = new PushButton(oOwner, (__Usual)(-1),
				new Point(RTFuncs.IVarGet(__Usual.ToObject(RTFuncs.IVarGet(__Usual.ToObject(oOwner), "CanvasArea")), "Width") - (__Usual)240, (__Usual)9),
				new Dimension((__Usual)100, (__Usual)20));
			this.oSaveButton.HyperLabel = new HyperLabel((__Usual)new __Symbol("SAVE"), (__Usual)Language.GetLang("LANG_SAVE"));
			// Same alignment value as the Close button, so both move together when the owner is
			// resized.
			this.oSaveButton.OwnerAlignment = (__Usual)20608u;
			oSaveButton.Show();
		}
	}
}
