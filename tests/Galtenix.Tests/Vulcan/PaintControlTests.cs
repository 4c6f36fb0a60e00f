using System.Reflection;
using System.Runtime.InteropServices;
using EvmeTro.Controls;
using Xunit;

namespace Galtenix.Tests.Vulcan
{
	// The picture control (001) that 060's picture windows show images in: its zoom rule.
	public class PaintControlTests
	{
		private sealed class Probe : FabPaintLibCtrl
		{
			public double RealZoomFor(double zoom) { r8Zoom = zoom; return __RealZoom; }
		}

		[Fact]
		public void Zoom_zero_is_full_size_and_a_negative_zoom_divides()
		{
			var c = new Probe();
			Assert.Equal(1.0, c.RealZoomFor(0));
			Assert.Equal(2.0, c.RealZoomFor(2));
			Assert.Equal(0.25, c.RealZoomFor(-4));
		}

		// The paint library's (030) five-argument JPEG save must reach its own export: the
		// three-argument one would ignore the two extra values and leave the stack unbalanced.
		[Fact]
		public void The_five_argument_jpeg_save_binds_its_own_export()
		{
			var import = typeof(EvmeTro.Functions).GetMethod("DIBSaveAsJPEGEx2").GetCustomAttribute<DllImportAttribute>();
			Assert.Equal("FabDIBSaveAsJPEGEx2", import.EntryPoint);
		}
	}
}
