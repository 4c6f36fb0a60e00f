/*
 * Converts a native function pointer into a LinkZoneToRoomId delegate and invokes it late-bound
 * with a fixed room id string.
 */
using System;
using System.Runtime.InteropServices;

namespace Torvoza.Galtenix.ArchiCAD
{
	public class RoomProvider : IRoomProvider
	{
		public void SelectRoomToLink(IntPtr callBackPtr)
		{
			//Hardcoded for test
			var roomGuid = "01.001";

			var callBackMethod = Marshal.GetDelegateForFunctionPointer(callBackPtr, typeof(LinkZoneToRoomId));

			callBackMethod.DynamicInvoke(roomGuid);
		}
	}
}
