/*
 * Hosts a WPF rich text control inside a custom control through a WinForms ElementHost reparented
 * into this control's window. Text is read and written as HTML. Edits are forwarded to the owner's
 * EditChange as a built EN_CHANGE event, and scrollable-height changes go to a GUIElementMultiLine
 * when NotifyOnHeightChange is on. Resize, paint, enabled state, read-only, tooltip and background
 * are passed on to the hosted control. Most members use the fields that _DrawRichControl sets, so
 * it has to have run first.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms.Integration;
using Vulcan;
using Vulcan.VO;
using RT = VulcanRTFuncs.Functions;
using Win32 = VulcanVOWin32APILibrary.Functions;

namespace ProjectLibrary
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class _MultiLineRichEdit : Vulcan.VO.CustomControl
	{
		public _MultiLineRichEdit(params Vulcan.__Usual[] args) : base(args) { }
		private const uint WM_PAINT = 0x000F;
		private const uint WM_COMMAND = 0x0111;
		private const ushort EN_CHANGE = 0x0300;

		protected ElementHost oElementHost;
		protected Torvoza.Wpf.Controls.RichTextControl.RichTextControl oRtfControl;
		protected bool lNotifyOnHeightChange;
		protected int nPrevTotalSize;
		protected GUIElementMultiLine oMLE;
		private Torvoza.Wpf.Controls.RichTextControl.RichTextControl.RichTextEditorEventHandler oEventHandler;

		/// <summary>
		/// Builds the control and sizes the host to this control's current size. SetParent makes
		/// the host a child window of this control.
		/// </summary>
		private unsafe void _DrawRichControl()
		{
			oRtfControl = new Torvoza.Wpf.Controls.RichTextControl.RichTextControl();
			oElementHost = new ElementHost();
			oElementHost.Child = oRtfControl;
			oElementHost.Size = new System.Drawing.Size((int)RT.IVarGet(__Usual.ToObject(this.Size), "Width"), (int)RT.IVarGet(__Usual.ToObject(this.Size), "Height"));
			oElementHost.Show();
			Win32.SetParent((void*)oElementHost.Handle, this.Handle());

			// The delegate is kept in a field so that Destroy can unsubscribe the same instance.
			oEventHandler = new Torvoza.Wpf.Controls.RichTextControl.RichTextControl.RichTextEditorEventHandler(RichTextChanged);

			oRtfControl.TextValueChanged += oEventHandler;
		}

		public override __Usual Destroy(params __Usual[] a)
		{
			// Unsubscribing first stops change callbacks during teardown. The child is detached
			// before the host is disposed.
			oRtfControl.TextValueChanged -= oEventHandler;

			oEventHandler = null;

			oElementHost.Child = null;
			oElementHost.Dispose();
			oElementHost.Parent = null;

			oElementHost = null;

			return base.Destroy();
		}

		public override __Usual Resize(params __Usual[] a)
		{
			__Usual oResizeEvent = default(__Usual);
			if (a != null && a.Length > 0)
			{
				oResizeEvent = a[0];
			}
			ResizeEvent oRE;
			oRE = (ResizeEvent)__Usual.ToObject(oResizeEvent);
			// The argument must be a ResizeEvent; the host takes its new width and height.
			oElementHost.Size = new System.Drawing.Size(oRE.Width, oRE.Height);
			return base.Resize(oResizeEvent);
		}

		public virtual bool NotifyOnHeightChange
		{
			set { lNotifyOnHeightChange = value; }
		}

		public virtual GUIElementMultiLine GUIElement
		{
			set { oMLE = value; }
		}

		private unsafe void RichTextChanged(string cMsg)
		{
			// The event copies a WM_COMMAND message: the owner's handle, the control ID in the low
			// word with EN_CHANGE in the high word, and this handle. The owner's EditChange then
			// handles it like a native edit change. The height check runs whether or not an owner
			// exists.
			if (!RT.Empty(this.Owner) && RT.IsMethod(__Usual.ToObject(this.Owner), "EDITCHANGE"))
			{
				ControlEvent oEvent = new ControlEvent(
					RT.__InternalSend(this.Owner, "Handle", new __Usual[0]),
					WM_COMMAND,
					Win32.MAKEWPARAM((ushort)this.ControlID, EN_CHANGE),
					(int)(IntPtr)this.Handle());
				RT.__InternalSend(this.Owner, "EditChange", new __Usual[] { oEvent });
			}
			this._CheckControlHeight();
		}

		public override __Usual Enable(params __Usual[] a)
		{
			// Enable and Disable also set the WPF IsEnabled, so the hosted control follows the
			// native state.
			oRtfControl.IsEnabled = true;
			return base.Enable();
		}

		public override __Usual ToolTipText
		{
			set
			{
				base.ToolTipText = value;
				// An empty value clears the WPF tooltip to NIL's object.
				if (RT.Empty(value))
				{
					oRtfControl.ToolTip = __Usual.ToObject(__Usual._NIL);
				}
				else
				{
					oRtfControl.ToolTip = __Usual.ToObject(value);
				}
			}
		}

		private void _CheckControlHeight()
		{
			if (lNotifyOnHeightChange)
			{
				int nScrollableHeight;
				nScrollableHeight = oRtfControl.TotalScrollableHeight;
				// As with the line count, a stored 0 counts as empty and is always reported. For
				// example, moving from 120 to 150 stores 150 and calls ControlSizeChanged(150).
				if (RT.Empty(nPrevTotalSize) || nPrevTotalSize != nScrollableHeight)
				{
					nPrevTotalSize = nScrollableHeight;
					oMLE.ControlSizeChanged(nScrollableHeight);
				}
			}
		}

		public override __Usual Value
		{
			get { return this.TextValue; }
			set { this.TextValue = value; }
		}

		public override __Usual Dispatch(params __Usual[] a)
		{
			__Usual oEvent = default(__Usual);
			if (a != null && a.Length > 0)
			{
				oEvent = a[0];
			}
			// On WM_PAINT the host is refreshed so that the WPF content repaints with the native
			// window; the base still handles the message.
			if (RT.IVarGet(__Usual.ToObject(oEvent), "Message") == (__Usual)WM_PAINT)
			{
				oElementHost.Refresh();
			}

			return base.Dispatch(oEvent);
		}

		public override __Usual ReadOnly
		{
			set { oRtfControl.ReadOnly = (bool)value; }
		}

		/// <summary>
		/// The colour is applied through the control's MarkBrush; ClearBackgroundColor sets that
		/// brush to white.
		/// </summary>
		public virtual void SetBackgroundColorRGB(byte nR, byte nG, byte nB)
		{
			System.Windows.Media.SolidColorBrush oSolidColor;
			oSolidColor = new System.Windows.Media.SolidColorBrush();
			oSolidColor.Color = System.Windows.Media.Color.FromRgb(nR, nG, nB);
			oRtfControl.MarkBrush = oSolidColor;
		}

		public virtual void ClearBackgroundColor(params __Usual[] a)
		{
			oRtfControl.MarkBrush = System.Windows.Media.Brushes.White;
		}

		public override __Usual Background
		{
			set
			{
				// Only an empty value acts here, and it clears the colour. Other colours go
				// through SetBackgroundColorRGB.
				if (RT.Empty(value))
				{
					this.ClearBackgroundColor();
				}
			}
		}

		/// <summary>
		/// The value is HTML; PlainTextValue gives the text without markup. Each assignment
		/// rechecks the scrollable height.
		/// </summary>
		public override __Usual TextValue
		{
			get { return (__Usual)oRtfControl.Html; }
			set
			{
				oRtfControl.Html = (string)value;
				this._CheckControlHeight();
			}
		}

		public virtual string PlainTextValue
		{
			get { return oRtfControl.Text; }
		}

		public override __Usual Disable(params __Usual[] a)
		{
			oRtfControl.IsEnabled = false;
			return base.Disable();
		}
	}
}
