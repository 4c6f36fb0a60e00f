/*
 * Exposes the native selection delegates statically, resolving each one from the DI container on
 * every access.
 */
using Torvoza.Galtenix.ArchiCAD.Native.Methods;
using Frontend.Infrastructure.DI;

namespace Torvoza.Galtenix.ArchiCAD
{
	public static class NativeCodeProxy
	{
		public static SelectObjectsDelegate SelectObjects => Container.Instance.Get<SelectObjectsDelegate>();

		public static GetObjectsInRoomDelegate GetObjectsInRoom => Container.Instance.Get<GetObjectsInRoomDelegate>();
	}
}
