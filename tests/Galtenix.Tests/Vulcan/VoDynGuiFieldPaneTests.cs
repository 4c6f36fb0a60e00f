using Domain.DynGui;
using Infrastructure;
using Vo.ProjectLibrary;
using Xunit;
using RT = VulcanRTFuncs.Functions;

namespace Galtenix.Tests.Vulcan
{
	// Job D38 (the DynGui editor) and the IFD lookup (D40): selecting a field or group in DynamicTabWindowEditor fills
	// its property pane with the cache as a CacheAsDBRecord; the pane's container (FieldPropDrawer's, and the group
	// and number panes' rows) reads each bound property by name on Load and writes it on Save. The panes hold a
	// Project (a WPF-bound type Mono can't load) and their number rows can't be drawn here (GUIElementNumeric asks
	// Win32's GetSystemMetrics), so this reads and writes the record by the names the panes bind, as the container does.
	public class VoDynGuiFieldPaneTests
	{
		[Fact]
		public void The_panes_read_and_write_the_cache_through_the_record_by_the_names_they_bind()
		{
			var group = new GroupCache(null, "01", false, "", "Group", 1, 1, "");
			var element = new GroupElementCache(group, "01", "Element", "", 1, "", 0);
			var field = new FieldCache(element) { Type = FieldDataType.Number };
			var record = new CacheAsDBRecord(field);

			// The type row shows and takes the type's stored code (the editor's panes switch on the type).
			Assert.Equal("N", (string)RT.IVarGet(record, "TYPE"));
			RT.IVarPut(record, "TYPE", "D");
			Assert.Equal(FieldDataType.MultiLineText, field.Type);
		}
	}
}
