/*
 * Hosts a WPF rich text editor in a Windows Forms ElementHost and makes the host a child window of
 * this custom control. Text, mark colour, tool tip and enabled state are mapped onto the editor.
 * _DrawRichControl builds the host and the editor and hooks the change handler, so it has to run
 * before any member that uses oRtfControl or oElementHost. Each editor change goes to the owner as
 * an EN_CHANGE command event. It is then checked for a new scrollable height, which goes to the
 * GUIElementMultiLine set through GUIElement when NotifyOnHeightChange is on. Destroy undoes the
 * hookup.
 */
#pragma warning disable 1591

namespace Vo.ProjectLibrary
{
	using System.Runtime.InteropServices;
	using Vulcan;
	using Vulcan.Internal;
	using Vulcan.VO;
	using RT = VulcanRTFuncs.Functions;
	using Win32 = VulcanVOWin32APILibrary.Functions;

	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public partial class _MultiLineRichEdit : CustomControl
	{
		public _MultiLineRichEdit(params Vulcan.__Usual[] args) : base(args) { }
		/// <summary>
		/// Message numbers used to build a native-style edit-change command for the owner and to
		/// catch painting.
		/// </summary>
		private const uint WM_COMMAND = 273u;
		private const uint WM_PAINT = 15u;
		private const ushort EN_CHANGE = 768;

		protected System.Windows.Forms.Integration.ElementHost oElementHost;
		protected Frontend.Controls.WPF.RichTextControl.RichTextControl oRtfControl;
		protected bool lNotifyOnHeightChange;
		/// <summary>
		/// The last scrollable height reported, which stays 0 until the first report.
		/// </summary>
		protected int nPrevTotalSize;
		protected GUIElementMultiLine oMLE;
		private Frontend.Controls.WPF.RichTextControl.RichTextControl.RichTextEditorEventHandler oEventHandler;

		[ClipperCallingConvention(new string[] { })]
		public override __Usual Destroy(params __Usual[] args)
		{
			__Usual result;
			// Off the UI thread, Destroy does nothing and returns NIL, leaving the host and the
			// base window in place.
			if (!Frontend.WPF.Utils.ThreadUtil.IsCurrentThreadMainUiThread)
			{
				return __Usual._NIL;
			}

			// The handler is removed before the host is detached and disposed.
			oRtfControl.TextValueChanged -= oEventHandler;
			oEventHandler = null;
			if (oElementHost.Child != null)
			{
				oElementHost.Child = null;
			}
			if (oElementHost.Parent != null)
			{
				oElementHost.Parent = null;
			}
			oElementHost.Dispose();
			oElementHost = null;
			result = base.Destroy(new __Usual[0]);
			return result;
		}

		[ClipperCallingConvention(new string[] { "oResizeEvent" })]
		public override __Usual Resize(params __Usual[] args)
		{
			__Usual result;
			__Usual uResizeEvent = default(__Usual);
			if (args != null && args.Length > 0)
			{
				uResizeEvent = args[0];
			}
			ResizeEvent oResizeEvent = (ResizeEvent)__Usual.ToObject(uResizeEvent);
			// The host takes the new size before the base handles the event.
			oElementHost.Size = new System.Drawing.Size(oResizeEvent.Width, oResizeEvent.Height);
			result = base.Resize(new __Usual[] { uResizeEvent });
			return result;
		}

		private unsafe void _DrawRichControl()
		{
			oRtfControl = new Frontend.Controls.WPF.RichTextControl.RichTextControl();
			oElementHost = new System.Windows.Forms.Integration.ElementHost();
			oElementHost.Child = oRtfControl;
			// The host takes the control's current size, and SetParent makes it a child of this
			// control's window.
			oElementHost.Size = new System.Drawing.Size((int)RT.IVarGet(__Usual.ToObject(this.Size), "Width"), (int)RT.IVarGet(__Usual.ToObject(this.Size), "Height"));
			oElementHost.Show();
			Win32.SetParent((void*)oElementHost.Handle, this.Handle(new __Usual[0]));

			oEventHandler = new Frontend.Controls.WPF.RichTextControl.RichTextControl.RichTextEditorEventHandler(RichTextChanged);
			oRtfControl.TextValueChanged += oEventHandler;
		}

		private unsafe void RichTextChanged(string cMsg)
		{
			if (!RT.Empty(this.Owner) && RT.IsMethod(__Usual.ToObject(this.Owner), "EDITCHANGE"))
			{
				// The event takes the shape of a native WM_COMMAND: the owner's handle, the
				// message, a wParam made of the control ID and EN_CHANGE, and this control's
				// handle as lParam.
				ControlEvent oEvent = new ControlEvent(new __Usual[]
				{
					RT.__InternalSend(this.Owner, "Handle", new __Usual[0]),
					WM_COMMAND,
					Win32.MAKEWPARAM((ushort)this.ControlID, EN_CHANGE),
					(int)(System.IntPtr)this.Handle(new __Usual[0])
				});
				RT.__InternalSend(this.Owner, "EditChange", new __Usual[] { oEvent });
			}

			// The height is checked after every change, whether or not the owner was notified.
			this._CheckControlHeight();
		}

		public virtual bool NotifyOnHeightChange
		{
			set
			{
				lNotifyOnHeightChange = value;
			}
		}

		private void _CheckControlHeight()
		{
			if (lNotifyOnHeightChange)
			{
				int nNewTotalSize = oRtfControl.TotalScrollableHeight;
				// While nPrevTotalSize is 0, every check reports, even when the height has not
				// changed. After that, only a different height is passed on to ControlSizeChanged.
				if (RT.Empty(nPrevTotalSize) || nPrevTotalSize != nNewTotalSize)
				{
					nPrevTotalSize = nNewTotalSize;
					oMLE.ControlSizeChanged(nNewTotalSize);
				}
			}
		}

		public override __Usual ReadOnly
		{
			set
			{
				oRtfControl.ReadOnly = (bool)value;
			}
		}

		public override __Usual TextValue
		{
			get
			{
				// Content is exchanged as Html, so Value, TextValue and HasChanged work on markup,
				// not on plain text.
				return __Usual.op_Implicit(oRtfControl.Html);
			}
			set
			{
				oRtfControl.Html = __Usual.ToObject(value);
				// New content can change the scrollable height, so the height is checked again.
				this._CheckControlHeight();
			}
		}

		public virtual GUIElementMultiLine GUIElement
		{
			set
			{
				oMLE = value;
			}
		}

		[ClipperCallingConvention(new string[] { "oEvent" })]
		public override __Usual Dispatch(params __Usual[] args)
		{
			__Usual result;
			__Usual oEvent = default(__Usual);
			if (args != null && args.Length > 0)
			{
				oEvent = args[0];
			}
			// On a paint message the host is refreshed as well, before the base dispatches as
			// usual.
			if (RT.IVarGet(__Usual.ToObject(oEvent), "Message") == (__Usual)WM_PAINT)
			{
				oElementHost.Refresh();
			}
			result = base.Dispatch(new __Usual[] { oEvent });
			return result;
		}

		public override __Usual ToolTipText
		{
			set
			{
				base.ToolTipText = value;
				// An empty value gives the editor's tool tip the object form of NIL, not the empty
				// value itself.
				if (RT.Empty(value))
				{
					((System.Windows.FrameworkElement)oRtfControl).ToolTip = __Usual.ToObject(__Usual._NIL);
				}
				else
				{
					((System.Windows.FrameworkElement)oRtfControl).ToolTip = __Usual.ToObject(value);
				}
			}
		}

		public virtual void SetBackgroundColorRGB(byte nR, byte nG, byte nB)
		{
			// A new brush is built on every call, and the editor shows the mark colour through
			// MarkBrush.
			System.Windows.Media.SolidColorBrush oSolidColorBrush = new System.Windows.Media.SolidColorBrush();
			oSolidColorBrush.Color = System.Windows.Media.Color.FromRgb(nR, nG, nB);
			oRtfControl.MarkBrush = oSolidColorBrush;
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual void ClearBackgroundColor(params __Usual[] args)
		{
			oRtfControl.MarkBrush = System.Windows.Media.Brushes.White;
		}

		public override __Usual Background
		{
			set
			{
				// Only an empty value has an effect, resetting the colour to white; other values
				// are ignored.
				if (RT.Empty(value))
				{
					this.ClearBackgroundColor(new __Usual[0]);
				}
			}
		}

		public override __Usual Value
		{
			get
			{
				// Value is an alias of TextValue, so setting it also checks the height again.
				return this.TextValue;
			}
			set
			{
				this.TextValue = value;
			}
		}

		public virtual string PlainTextValue
		{
			get
			{
				return oRtfControl.Text;
			}
		}

		[ClipperCallingConvention(new string[] { })]
		public override __Usual Disable(params __Usual[] args)
		{
			// The editor's enabled state is kept in step with the native control's.
			oRtfControl.IsEnabled = false;
			return base.Disable(new __Usual[0]);
		}

		[ClipperCallingConvention(new string[] { })]
		public override __Usual Enable(params __Usual[] args)
		{
			oRtfControl.IsEnabled = true;
			return base.Enable(new __Usual[0]);
		}
	}
}
