using Library;
using System.Runtime.CompilerServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using VulcanRTFuncs;
using Functions = VulcanRTFuncs.Functions;

namespace Vo.ProjectLibrary
{
	/// <summary>
	/// Search box that sends Enter to a separately stored owner object instead of the control's own
	/// Owner.
	/// </summary>
	public class OneBandSearchSLE : SearchSingleLineEdit
	{
		protected object oOwnerWindow;

		protected uint dwLastMessage;

		/// <summary>
		/// VO's Init(oOwnerWindow, oOwner, nId, oPoint, oDimension), as ListAndTabWindow._AddSearchBanner makes it: the
		/// control sits in the tool bar band (its owner), and Enter searches in the window given first.
		/// </summary>
		public OneBandSearchSLE(params __Usual[] args) : base(System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Skip(args, 1)))
		{
			this.oOwnerWindow = __Usual.ToObject(args[0]);
		}

		[ClipperCallingConvention(new string[] { })]
		public override int ProcessEnter(params __Usual[] a)
		{
			// Nothing is sent when that object has no SEARCH method; 1 is returned either way.
			if (Functions.IsMethod(this.oOwnerWindow, "SEARCH"))
			{
				Functions.Send(new __Usual[] { __Usual.op_Implicit(this.oOwnerWindow), (__Usual)(new __Symbol("SEARCH")), this.TextValue });
			}
			return 1;
		}
	}
}
