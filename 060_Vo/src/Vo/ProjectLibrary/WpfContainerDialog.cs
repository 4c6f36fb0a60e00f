/*
 * An abstract dialog that hosts a WpfUserControl; subclasses supply HasChanged and QueryClose.
 * Resize wraps the base resize in LockWindowUpdate on the owner's handle, so the owner is not
 * redrawn while its children move, and unlocks it with null afterwards.
 */
using Library;
using System.Runtime.CompilerServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using VulcanRTFuncs;
using VulcanVOWin32APILibrary;

namespace Vo.ProjectLibrary
{
	public abstract class WpfContainerDialog : DialogWindow
	{
		public WpfContainerDialog(params Vulcan.__Usual[] args) : base(args) { }
		public virtual WpfUserControl UserControl
		{
			set
			{
				// The setter only sets the alignment and shows the control; it stores no
				// reference, so there is no getter.
				value.OwnerAlignment = 10;
				((Control)value).Show(new __Usual[0]);
			}
		}

		public abstract bool HasChanged
		{
			get;
		}

		[ClipperCallingConvention(new string[] { "oE" })]
		public abstract override __Usual QueryClose(params __Usual[] p0);

		[ClipperCallingConvention(new string[] { "oResizeEvent" })]
		public override unsafe __Usual Resize(params __Usual[] a)
		{
			__Usual oResizeEvent = default(__Usual);
			if (a != null && a.Length > 0)
			{
				oResizeEvent = a[0];
			}
			// The lock targets the owner window's handle, not the dialog's own handle.
			VulcanVOWin32APILibrary.Functions.LockWindowUpdate((void*)VulcanRTFuncs.Functions.__InternalSend(this.Owner, "Handle", new __Usual[0]));
			__Usual uResult = base.Resize(new __Usual[] { oResizeEvent });
			VulcanVOWin32APILibrary.Functions.LockWindowUpdate(null);
			return uResult;
		}
	}
}
