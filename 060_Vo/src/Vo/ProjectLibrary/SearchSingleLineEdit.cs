/*
 * A single-line edit that, when Enter is processed, sends its text to the owner's SEARCH method.
 * Dispatch checks each event for the message and key pair, calls ProcessEnter on a match, and
 * still passes every event on to the base class.
 */
using Library;
using System.Runtime.CompilerServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using VulcanRTFuncs;
using Functions = VulcanRTFuncs.Functions;

namespace Vo.ProjectLibrary
{
	public class SearchSingleLineEdit : rightSLE
	{
		public SearchSingleLineEdit(params __Usual[] args) : base(args) { }

		[ClipperCallingConvention(new string[] { })]
		public override int ProcessEnter(params __Usual[] a)
		{
			// Owners without a SEARCH method are skipped, so the control also works in windows
			// that cannot search.
			if (Functions.IsMethod(__Usual.ToObject(this.Owner), "SEARCH"))
			{
				Functions.Send(new __Usual[] { this.Owner, (__Usual)(new __Symbol("SEARCH")), this.TextValue });
			}
			return 1;
		}

		[ClipperCallingConvention(new string[] { "oEvent" })]
		public override __Usual Dispatch(params __Usual[] a)
		{
			__Usual oEvent = default(__Usual);
			if (a != null && a.Length > 0)
			{
				oEvent = a[0];
			}
			// On a match, ProcessEnter runs first and the event still reaches base.Dispatch.
			if (Functions.IVarGet(__Usual.ToObject(oEvent), "Message") == (__Usual)257u && Functions.IVarGet(__Usual.ToObject(oEvent), "wParam") == (__Usual)13u)
			{
				this.ProcessEnter(new __Usual[0]);
			}
			return base.Dispatch(new __Usual[] { oEvent });
		}
	}
}
