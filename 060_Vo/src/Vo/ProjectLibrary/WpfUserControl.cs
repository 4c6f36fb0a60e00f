/*
 * Wraps a WPF element in a WinForms ElementHost placed inside this VO control. The first
 * constructor argument is the view, and the remaining arguments go to the base class. Resize sizes
 * the host to the new width and height. Dispatch refreshes the host after the base class has
 * handled either of the two message codes it checks. Destroy detaches the WPF child on the main UI
 * thread before the base destroy runs.
 */
using Frontend.WPF.Utils;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms.Integration;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using VulcanRTFuncs;

namespace Vo.ProjectLibrary
{
	public class WpfUserControl : CustomControl
	{
		/// <summary>
		/// VO's Init(oView, oOwner, nId, oPoint, oDimension) as the WPF panes make it: the control itself on its owner,
		/// and the ElementHost holding the view, placed in the control (Resize sizes it, Dispatch redraws it).
		/// </summary>
		public unsafe WpfUserControl(params Vulcan.__Usual[] args) : base(args.Length > 1 ? System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Skip(args, 1)) : args)
		{
			this.oHost = new ElementHost();
			// An argument that is not a UIElement leaves the host without a child.
			this.oHost.Child = args.Length > 0 ? __Usual.ToObject(args[0]) as System.Windows.UIElement : null;
			// Makes the host's window a child of this control's window, so it moves and clips with
			// the control.
			VulcanVOWin32APILibrary.Functions.SetParent((void*)this.oHost.Handle, this.Handle());
		}
		private ElementHost oHost;

		[ClipperCallingConvention(new string[] { })]
		public override __Usual Destroy(params __Usual[] a)
		{
			try
			{
				// Any exception in this check is swallowed, so base.Destroy always runs.
				bool hasHost = (!Functions.Empty(__Usual.op_Implicit(this.oHost)) ? true : false);
				bool hasHostChild = (!hasHost ? false : !Functions.Empty(__Usual.op_Implicit(this.oHost.Child)));
				// The child is cleared only on the main UI thread; on other threads it stays
				// attached.
				if ((!hasHostChild ? false : ThreadUtil.IsCurrentThreadMainUiThread))
				{
					this.oHost.Child = null;
				}
			}
			catch
			{
			}
			return base.Destroy(new __Usual[0]);
		}

		[ClipperCallingConvention(new string[] { "oE" })]
		public override __Usual Dispatch(params __Usual[] a)
		{
			__Usual uEvent = default(__Usual);
			if (a != null && a.Length > 0)
			{
				uEvent = a[0];
			}
			Event @event = (Event)__Usual.ToObject(uEvent);
			__Usual uResult = base.Dispatch(new __Usual[] { @event });
			// The refresh runs after the base dispatch, so the host redraws on top of whatever the
			// base class painted.
			if ((@event.Message == 15u || @event.Message == 20u ? !Functions.Empty(__Usual.op_Implicit(this.oHost)) : false))
			{
				this.oHost.Refresh();
			}
			return uResult;
		}

		[ClipperCallingConvention(new string[] { "oResizeEvent" })]
		public override __Usual Resize(params __Usual[] a)
		{
			__Usual oResizeEvent = default(__Usual);
			if (a != null && a.Length > 0)
			{
				oResizeEvent = a[0];
			}
			__Usual uResult = base.Resize(new __Usual[] { oResizeEvent });
			ResizeEvent resizeEvent = (ResizeEvent)__Usual.ToObject(oResizeEvent);
			// Fits the host to the control's new client size, for example 300 by 200 after
			// resizing to 300x200.
			this.oHost.Size = new System.Drawing.Size(resizeEvent.Width, resizeEvent.Height);
			this.oHost.Refresh();
			return uResult;
		}
	}
}
