/*
 * Split window that holds a picture window and a document list window, exposes them through
 * PictureWin and DocumentWin, and relays Notify calls with their event and extra value to the
 * owner.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Functions = VulcanRTFuncs.Functions;

namespace Torvoza.Galtenix.ProjectLibrary
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)] 	public class PictureAndDocumentsSplitWindow : FixedSplitWindow
	{
		protected PictureWindow oPictureWin;
		protected FileRecordListWindow oDocumentWin;
		public override FileRecordListWindow DocumentWin
		{
			get
			{
				FileRecordListWindow retval;
				retval = oDocumentWin;
				return retval;
			}
		}
		public override __Usual Notify(params __Usual[] args)
		{
			__Usual retval;
			__Usual sEvent = default;
			__Usual uExtra = default;
			if (args != null && args.Length > 0)
			{
				sEvent = args[0];
				if (args.Length > 1)
				{
					uExtra = args[1];
				}
			}
			// The owner is checked for a NOTIFY method first, so an owner without one receives
			// nothing and the call still returns NIL.
			if (Functions.IsMethod(__Usual.ToObject(this.Owner),"NOTIFY"))
			{
				Functions.Send(this.Owner, (__Usual)new __Symbol("NOTIFY"), sEvent, uExtra);
			}
			retval = __Usual._NIL;
			return retval;
		}

		public override PictureWindow PictureWin
		{
			get
			{
				PictureWindow retval;
				retval = oPictureWin;
				return retval;
			}
		}

	}
}
