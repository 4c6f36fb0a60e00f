/*
 * Handles files dropped onto the list window. Each dropped file is tried as an image; the ones
 * that load go to the picture window as one batch, and the rest are passed to New together.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Functions = VulcanRTFuncs.Functions;
using FabPaintLib = EvmeTro.FabPaintLib;

namespace Torvoza.Galtenix.ProjectLibrary
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)] 	public class FileInPictureSplitWindow : FileRecordListWindow
	{
		public FileInPictureSplitWindow(params Vulcan.__Usual[] args) : base(args) { }

		protected PictureWindow oPictureWindow;
		public override __Usual Drop(params __Usual[] args)
		{
			__Usual retval;
			__Usual oDragEvent = default;
			if (args != null && args.Length > 0)
			{
				oDragEvent = args[0];
			}
			__Array aSuccess = new __Array(new __Usual[] {});
			__Array aFail = new __Array(new __Usual[] {});
			if (Functions.Empty(oDragEvent))
			{
				retval = __Usual._NIL;
			}
			else
			{
				// An empty event or a FileCount of 0 returns NIL with no work; otherwise files are
				// fetched by FileName using indexes 1 to nCount.
				int nCount = (int)Functions.IVarGet(__Usual.ToObject(oDragEvent),"FileCount");
				if (nCount == 0)
				{
					retval = __Usual._NIL;
				}
				else
				{
					for (int nI = 1; nI <= nCount; nI += 1)
					{
						FabPaintLib oPaintLib= new FabPaintLib(Functions.__InternalSend(oDragEvent,"FileName",(__Usual)nI) ,__Usual.op_Implicit((object)this));
						// A file counts as an image only when the FabPaintLib object exists and
						// reports IsValid; if three files are dropped and the second fails,
						// aSuccess holds files 1 and 3 and aFail holds file 2.
						if (!(Functions.Empty(__Usual.op_Implicit((object)oPaintLib))) ? oPaintLib.IsValid : false)
						{
							Functions.AAdd(aSuccess , Functions.__InternalSend(oDragEvent,"FileName",(__Usual)nI) );
						}
						else
						{
							Functions.AAdd(aFail , Functions.__InternalSend(oDragEvent,"FileName",(__Usual)nI) );
						}
					}
					// Each list is passed on only when it is non-empty, so a drop made up only of
					// images never calls New.
					if (Functions.ALen(aSuccess) != 0)
					{
						this.oPictureWindow._AddImages((__Usual) aSuccess );
					}
					if (Functions.ALen(aFail) != 0)
					{
						this.New((__Usual) aFail );
					}
					retval = __Usual._NIL;
				}
			}
			return retval;
		}

	}
}
